// Replaces the NEXTAS host's ResultStatistics assembly: keeps each recorded row in memory.
using System.Collections.Generic;
using Common.Model;
using NEXTAS;

namespace ResultStatistics
{
    public record ResultRow(SocketInfo Socket, long ItemId, string Name, int Result, string Message, int TryTimes, int Milliseconds, byte[] Extend);

    public static class ResultCtrl
    {
        public static readonly List<ResultRow> Items = new List<ResultRow>();
        public static readonly List<ResultRow> Algos = new List<ResultRow>();

        public static void AddTestItem(SocketInfo soc, long itemId, testplanItem item, int result, string message, int tryTimes, int milliseconds)
        {
            Items.Add(new ResultRow(soc, itemId, item.text, result, message, tryTimes, milliseconds, null));
        }

        public static void AddTestAlgo(SocketInfo soc, long itemId, testplanItem algo, int result, string message, int tryTimes, int milliseconds, byte[] extend)
        {
            Algos.Add(new ResultRow(soc, itemId, algo.property.name, result, message, tryTimes, milliseconds, extend));
        }
    }
}
