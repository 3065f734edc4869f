/*
 * Loads the plugin module the way a host does, then binds each gauge part to a simulated AI
 * endpoint and checks its pressures and observation variables. Bound repeats the host's Bind call
 * with key G1 and one Signal port, so a part reads whatever its endpoint holds at the moment of
 * the read.
 */
using Microsoft.Extensions.DependencyInjection;
using Plugin.Component.SimVacMeter.Parts;
using SDM.Equipment.Parts;
using SDM.Plugin.SDK;

namespace Plugin.Component.SimVacMeter.Tests;

/// <summary>
/// 插件经宿主的方式装载、绑定后的行为。
/// </summary>
public class SimVacMeterTests
{
    /// <summary>
    /// Collects log lines so the initialise test can count them.
    /// </summary>
    private sealed class ListLogger : IPluginLogger
    {
        public List<string> Lines { get; } = [];
        public void Info(string message) => Lines.Add(message);
    }

    /// <summary>像宿主一样把部件的 Signal 绑到仿真 AI 端点（读数为 null 即不可用）。</summary>
    private static T Bound<T>(SimAiEndpoint endpoint, params string[] parameters) where T : PartBase, new()
    {
        var part = new T();
        part.Bind("G1", parameters, new Dictionary<string, Port> { ["Signal"] = new Port<Ai>(endpoint) });
        return part;
    }

    [Fact]
    public async Task Loading_registers_provider_alias_and_logs_on_initialise()
    {
        var module = new SimVacMeterModule();
        var services = new ServiceCollection();
        module.ConfigureServices(services);
        using var provider = services.BuildServiceProvider();

        var types = provider.GetRequiredService<IPartTypeProvider>();
        // Checks that the provider interface and the concrete provider type resolve to the same
        // instance.
        Assert.Same(provider.GetRequiredService<VacGaugePartTypeProvider>(), types);
        Assert.Equal(typeof(VacGaugePart), types.PartTypes.Single(t => t.Name == "VacGauge").PartType);
        Assert.Equal(typeof(Log10VacGaugePart), types.PartTypes.Single(t => t.Name == "VacGaugeLog10").PartType);

        var logger = new ListLogger();
        await module.InitializeAsync(provider, logger);
        // Assert.Single fails unless initialisation logs exactly one line, and that line must
        // contain VacGaugeLog10.
        Assert.Contains("VacGaugeLog10", Assert.Single(logger.Lines));
    }

    [Theory]
    [InlineData(4.0, 9.0, "scale=2.5", "offset=-1")]
    [InlineData(4.0, 3.0, "scale=0", "offset=-1")]
    [InlineData(4.0, 4.0)]
    [InlineData(0.2, 0.0, "offset=-1")]
    public void Linear_gauge_converts_reading(double reading, double expected, params string[] parameters)
    {
        // The first row fits 4 × 2.5 + (−1) = 9. The last row expects 0 where 0.2 − 1 would be
        // negative, a value Pressure refuses. The 9 compares to nine decimal places.
        Assert.Equal(expected, Bound<VacGaugePart>(new() { Reading = reading }, parameters).Pressure.Pascal, 9);
    }

    [Fact]
    public void Linear_gauge_with_unavailable_AI_gives_zero_and_Raw_throws()
    {
        var part = Bound<VacGaugePart>(new() { Reading = null }, "scale=2.5");
        // With no reading, Pressure falls back to 0 Pa, but Raw raises the unavailable endpoint as
        // an exception.
        Assert.Equal(0.0, part.Pressure.Pascal);
        Assert.Throws<InvalidOperationException>(() => part.Raw);
    }

    [Theory]
    [InlineData(5.0, 100.0)]
    [InlineData(1.0, 0.01)]
    [InlineData(0.0, 0.0)]
    [InlineData(null, 0.0)]
    [InlineData(400.0, 0.0)]
    public void Log10_gauge_converts_reading(double? reading, double expected)
    {
        // Readings 5 and 1 expect 100 and 0.01 Pa, a factor of 10 per unit of reading. Readings 0,
        // null and 400 all expect 0 Pa.
        Assert.Equal(expected, Bound<Log10VacGaugePart>(new() { Reading = reading }).Pressure.Pascal, 9);
    }

    [Fact]
    public void Variables_read_live_values_and_fall_back_when_AI_unavailable()
    {
        var endpoint = new SimAiEndpoint { Reading = 4.0 };
        var variables = Bound<VacGaugePart>(endpoint, "scale=2.5", "offset=-1").Variables;
        string Read() => string.Join(",", variables.Select(v => $"{v.Name}={v.Value}"));

        Assert.Equal("vacuum=9,raw=4,isValid=True", Read());
        // The variables were taken before this change and still see it, because each Value call
        // reruns its read delegate. isValid turns False because the only port is no longer
        // readable.
        endpoint.Reading = null;
        Assert.Equal("vacuum=0,raw=0,isValid=False", Read());
    }
}
