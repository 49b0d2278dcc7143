// Replaces the NEXTAS host's test-plan model: an item, its steps (objects) and their properties.
using System.Collections.Generic;
using System.Threading;

namespace NEXTAS
{
    public enum EnumTestplanItemClassType
    {
        TESTPLAN_OBJECT_ALGO = 1
    }

    public class testplanItem
    {
        public long id { get; set; }
        public string text { get; set; }
        public bool enable { get; set; }
        public testplanItemProperty property { get; set; }
        public List<testplanItem> objects { get; set; }
    }

    public class testplanItemProperty
    {
        public EnumTestplanItemClassType classType { get; set; }
        public string name { get; set; }
        // section -> key -> text value
        public Dictionary<string, Dictionary<string, string>> config { get; set; } = new Dictionary<string, Dictionary<string, string>>();
    }

    public static class TestplanInfo
    {
        private static long lastId;

        public static long GlobalOnlyId()
        {
            return Interlocked.Increment(ref lastId);
        }
    }
}
