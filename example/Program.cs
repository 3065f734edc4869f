// Example host: does the platform's part with the stand-in SDK in stubs/.
// Usage: <VacGauge|VacGaugeLog10> <AI reading, or - for unavailable> [name=value ...]
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using SDM.Equipment.Capabilities;
using SDM.Equipment.Parts;
using SDM.Plugin.SDK;
using SDM.Plugin.SDK.Registration;

// ============================ 装载插件入口 ============================

var entryType = Assembly.Load("Plugin.Component.SimVacMeter").GetTypes()
    .Single(t => t.IsDefined(typeof(AutoRegisterAttribute)));
// The single type marked AutoRegister is created through its parameterless constructor; Single
// throws unless exactly one such type exists.
var entry = (PluginEntryBase)Activator.CreateInstance(entryType)!;
var services = new ServiceCollection();
entry.ConfigureServices(services);
using var provider = services.BuildServiceProvider();
// Services are configured before the provider is built, and InitializeAsync comes last because it
// hands over the logger before the entry's own initialisation runs.
await entry.InitializeAsync(provider, new ConsoleLogger());
Console.WriteLine($"{entry.Metadata.Id} {entry.Metadata.Name} LoadOrder={entry.Metadata.LoadOrder}");

// ============================ 创建并绑定部件 ============================

var partType = provider.GetRequiredService<IPartTypeProvider>().PartTypes.Single(t => t.Name == args[0]).PartType;
var part = (PartBase)Activator.CreateInstance(partType)!;
// A second argument of - leaves the reading null, which marks the endpoint unavailable; other text
// is parsed with the invariant culture, so 1.5 works and 1,5 does not.
var endpoint = new SimAiEndpoint { Reading = args[1] == "-" ? null : double.Parse(args[1], CultureInfo.InvariantCulture) };
// Bind finds the Signal property by reflection, so the part must have a property with that name.
part.Bind("G1", args.Skip(2), new Dictionary<string, Port> { ["Signal"] = new Port<Ai>(endpoint) });

var gauge = (IVacGauge)part;
Console.WriteLine($"Pressure = {gauge.Pressure.Pascal} Pa");
foreach (var variable in gauge.Variables)
    Console.WriteLine($"{variable.Name} = {variable.Value}");
await entry.StopAsync(CancellationToken.None);

/// <summary>把插件日志写到控制台。</summary>
sealed class ConsoleLogger : IPluginLogger
{
    public void Info(string message) => Console.WriteLine(message);
}
