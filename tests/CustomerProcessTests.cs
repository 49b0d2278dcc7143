/*
 * xUnit tests that load the CALRERA plug-in through MEF from the assembly holding
 * NTS_CustomerProcess and drive it through ICustomerProcess. They check what it leaves behind: the
 * rows in ResultCtrl and the command log of each AACtrl machine. Both are static and shared, so
 * the constructor resets them before each test. Step and Item build test-plan items in code
 * instead of reading JSON.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using CALRERA;
using Common.Model;
using IPlug;
using NEXTAS;
using ResultStatistics;
using SystemComm;
using Xunit;

public class CustomerProcessTests
{
    private readonly ICustomerProcess plugin;

    /// <summary>
    /// xUnit creates a new instance for each Fact, so this reset runs before every test; without
    /// it, rows and log lines from an earlier test would break the Single and Empty checks.
    /// </summary>
    public CustomerProcessTests()
    {
        ResultCtrl.Items.Clear();
        ResultCtrl.Algos.Clear();
        foreach (var aa in AACtrl.AA) aa.Log.Clear();
        // Single throws unless the assembly exports exactly one ICustomerProcess, so a missing or
        // duplicated export fails every test here.
        plugin = Load().Single().Value;
    }

    /// <summary>
    /// Each call builds a new container, so the metadata check and the fixture do not share one
    /// composition.
    /// </summary>
    private static IEnumerable<System.Lazy<ICustomerProcess, IDictionary<string, object>>> Load()
    {
        var container = new CompositionContainer(new AssemblyCatalog(typeof(NTS_CustomerProcess).Assembly));
        return container.GetExports<ICustomerProcess, IDictionary<string, object>>();
    }

    /// <summary>
    /// Builds one ALGO-class step with at most one config entry; for example,
    /// Step(MC_CMD.M_ZOFFSET, "OPTION", "ZOffset", "0.25") gives config["OPTION"]["ZOffset"] =
    /// "0.25".
    /// </summary>
    private static testplanItem Step(string name, string section = null, string key = null, string value = null, bool enable = true)
    {
        var property = new testplanItemProperty { classType = EnumTestplanItemClassType.TESTPLAN_OBJECT_ALGO, name = name };
        if (section != null) property.config[section] = new Dictionary<string, string> { [key] = value };
        return new testplanItem { enable = enable, property = property };
    }

    /// <summary>
    /// The fixed id 12 and text "AA" are what reappear as the arguments of logged commands such as
    /// "M_UV AA 12".
    /// </summary>
    private static testplanItem Item(params testplanItem[] steps)
    {
        return new testplanItem { id = 12, text = "AA", objects = steps.ToList() };
    }

    [Fact]
    public void HostPicksThePluginByDepict()
    {
        Assert.Equal("CALRERA", Load().Single().Metadata["Depict"]);
    }

    [Fact]
    public void TestItemRunsEachEnabledStepOnTheSocketsMachine()
    {
        // The lowercase "m_preaa" is expected to run as M_PREAA while its algo row keeps the name
        // as written. The disabled M_FINALCHECK step must produce neither a log line nor a row.
        var item = Item(Step("m_preaa"), Step(MC_CMD.M_ZOFFSET, "OPTION", "ZOffset", "0.25"), Step(MC_CMD.M_LIGHTPANEL, "config", "action", "true"),
            Step(MC_CMD.M_UV), Step(MC_CMD.M_FINALCHECK, enable: false));
        long itemId = 0;

        // Socket Id 1 selects AACtrl.AA[1], which is why AA[0] must stay empty.
        Assert.True(plugin.TestItem(0, new SocketInfo { Id = 1 }, item, ref itemId));

        // The logged forms come from the stub's invariant Convert.ToString: "0.25" parses and
        // prints back as 0.25, and true prints as "True".
        Assert.Equal(new[] { "M_PREAA", "M_ZOFFSET 0.25", "M_LIGHTPANEL True", "M_UV AA 12" }, AACtrl.AA[1].Log);
        Assert.Empty(AACtrl.AA[0].Log);
        var row = Assert.Single(ResultCtrl.Items);
        // itemId is filled in by the plug-in through ref, and the item row and every algo row must
        // carry that same id.
        Assert.Equal((itemId, "AA", 0), (row.ItemId, row.Name, row.Result));
        Assert.Equal(new[] { "m_preaa", "M_ZOFFSET", "M_LIGHTPANEL", "M_UV" }, ResultCtrl.Algos.Select(algo => algo.Name));
        Assert.All(ResultCtrl.Algos, algo => Assert.Equal((itemId, 0), (algo.ItemId, algo.Result)));
    }

    [Fact]
    public void TestItemErrors()
    {
        var soc = new SocketInfo { Id = 1 };
        long itemId = 0;

        // A null item fails without recording an item row.
        Assert.False(plugin.TestItem(0, soc, null, ref itemId));
        Assert.Empty(ResultCtrl.Items);

        // An empty step list is reported as LIST_NULL. notAlgo leaves classType at its default 0,
        // not TESTPLAN_OBJECT_ALGO, so it gives CLASSTYPE_INVALID. Because the run stops there,
        // M_POSTAA never reaches the log.
        Assert.False(plugin.TestItem(0, soc, Item(), ref itemId));
        var notAlgo = new testplanItem { enable = true, property = new testplanItemProperty { name = MC_CMD.M_PRETEST } };
        Assert.False(plugin.TestItem(0, soc, Item(Step(MC_CMD.M_PREAA), notAlgo, Step(MC_CMD.M_POSTAA)), ref itemId));
        Assert.Equal(new[] { "M_PREAA" }, AACtrl.AA[1].Log);
        Assert.Equal(new[] { EnumErrorCode.ERROR_CmnTestplanItem_LIST_NULL, EnumErrorCode.ERROR_CmnTestplanItem_CLASSTYPE_INVALID },
            ResultCtrl.Items.Select(row => (EnumErrorCode)row.Result));
        Assert.Equal(new[] { "ERROR_CmnTestplanItem_LIST_NULL", "ERROR_CmnTestplanItem_CLASSTYPE_INVALID" }, ResultCtrl.Items.Select(row => row.Message));

        ResultCtrl.Items.Clear();
        ResultCtrl.Algos.Clear();
        // With NtsId 1 the run succeeds, yet the test expects no item or algo rows at all.
        Assert.True(plugin.TestItem(0, new SocketInfo { Id = 1, NtsId = 1 }, Item(Step(MC_CMD.M_PREAA)), ref itemId));
        Assert.Empty(ResultCtrl.Items);
        Assert.Empty(ResultCtrl.Algos);
    }

    [Fact]
    public void TestAlgoErrors()
    {
        // Socket Id 5 lies past the two-machine AA array. The test expects the exception to be
        // caught and reported as -9, with the exception's message stored in the row.
        Assert.False(plugin.TestAlgo(0, new SocketInfo { Id = 5 }, Step(MC_CMD.M_RETRY), 12, 1, out int result));

        Assert.Equal(-9, result);
        var row = Assert.Single(ResultCtrl.Algos);
        Assert.Equal((-9, "Index was outside the bounds of the array."), (row.Result, row.Message));

        // "M_PREA" matches no command, so no call reaches AA[1]. The row is at index 1 because the
        // first call already added row 0.
        Assert.False(plugin.TestAlgo(0, new SocketInfo { Id = 1 }, Step("M_PREA"), 12, 1, out result));
        Assert.Equal((int)EnumErrorCode.ERROR_USER_INVLID, result);
        Assert.Equal(("M_PREA", "ERROR_USER_INVLID"), (ResultCtrl.Algos[1].Name, ResultCtrl.Algos[1].Message));
        Assert.Empty(AACtrl.AA[1].Log);
    }
}
