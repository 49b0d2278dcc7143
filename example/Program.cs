// Does the NEXTAS host's part: loads the CALRERA plug-in by MEF and runs one test-plan item through it.
// Usage: dotnet run --project example -- PLAN.json [SOCKET_ID] [NTS_ID]
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Common.Model;
using IPlug;
using NEXTAS;
using ResultStatistics;
using SystemComm;

// The catalog takes every assembly in the output folder, so the plug-in must be built into it.
var container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory));
// Single throws if no export, or more than one, has Depict "CALRERA".
var plugin = container.GetExports<ICustomerProcess, IDictionary<string, object>>()
    .Single(export => (string)export.Metadata["Depict"] == "CALRERA").Value;

// Lets the plan file give enum values such as classType by name as well as by number.
var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
var item = JsonSerializer.Deserialize<testplanItem>(File.ReadAllText(args[0]), options);
// Missing arguments give socket 0 and NTS id 0; a non-numeric argument makes int.Parse throw.
var soc = new SocketInfo
{
    Id = args.Length > 1 ? int.Parse(args[1]) : 0,
    NtsId = args.Length > 2 ? int.Parse(args[2]) : 0
};

long itemId = 0;
Console.WriteLine(plugin.TestItem(0, soc, item, ref itemId));
// Prints all item rows first, then all step rows.
foreach (var row in ResultCtrl.Items.Concat(ResultCtrl.Algos))
{
    Console.WriteLine($"item {row.ItemId} {row.Name}: {row.Result} {row.Message} ({row.Milliseconds} ms)");
}
// AA has a fixed number of entries, so a socket id outside it would throw here.
if (soc.Id >= 0 && soc.Id < AACtrl.AA.Length)
{
    foreach (var command in AACtrl.AA[soc.Id].Log)
    {
        Console.WriteLine(command);
    }
}
