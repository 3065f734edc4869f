/*
 * Plugin entry that registers a single part-type provider listing the two vacuum-gauge models,
 * linear and decade-exponential, each mapped to its part class. ConfigureServices adds the
 * provider as a concrete singleton and then aliases IPartTypeProvider to it. Initialization only
 * writes a log line, and stopping does nothing.
 */
using Plugin.Component.SimVacMeter.Parts;
using Microsoft.Extensions.DependencyInjection;
using SDM.Equipment.Parts;
using SDM.Plugin.SDK;
using SDM.Plugin.SDK.Registration;

namespace Plugin.Component.SimVacMeter;

// ============================ 插件入口 ============================

/// <summary>
/// 模拟量真空计插件。
/// 把部件型号注册进线体语言，向变量系统投影 vacuum/raw/isValid。
/// </summary>
[AutoRegister]
public class SimVacMeterModule : PluginEntryBase
{
    public override PluginMetadata Metadata => new()
    {
        Id = "Plugin.Component.SimVacMeter",
        Name = "模拟量真空计",
        Description =
            "模拟量真空计部件（线性与十进制指数型号）：绑到 sim 端点即仿真、绑到真卡即真表；" +
            "向变量系统投影 vacuum/raw/isValid 观察变量",
        LoadOrder = 30
    };

    protected override Task OnInitializedAsync(IServiceProvider scope, CancellationToken ct)
    {
        // The log message names the same two model identifiers declared in the Types array below;
        // keep the two in step when adding a model.
        Logger?.Info("真空计插件初始化完成（部件型号：VacGauge、VacGaugeLog10）");
        return Task.CompletedTask;
    }

    public override Task StopAsync(CancellationToken ct) => Task.CompletedTask;

    /// <summary>
    /// 注册部件型号提供者。
    /// </summary>
    public override void ConfigureServices(IServiceCollection services)
    {
        // 必须用 AddSingleton<具体类, 具体类> 而非 AddSingleton<IPartTypeProvider>(factory)：
        // 后者会把 ServiceType 与 ImplementationType 都设为 IPartTypeProvider，
        // 触发 ServiceCollection 的 SelfReferenceServiceTypeAndImplementationTypeNotSupported。
        services.AddSingleton<VacGaugePartTypeProvider>();
        // 插件内部依赖用 IPartTypeProvider，桥接文档推荐 AddSingletonAlias 路径
        services.AddSingletonAlias<IPartTypeProvider, VacGaugePartTypeProvider>();
    }
}

// ============================ 部件型号提供者 ============================

/// <summary>
/// 模拟量真空计部件型号提供者（VacGauge 线性型号 + VacGaugeLog10 十进制指数型号）。
/// </summary>
[Singleton<IPartTypeProvider>]
public sealed class VacGaugePartTypeProvider : IPartTypeProvider
{
    /// <summary>
    /// The model names here are the identifiers that select VacGaugePart or Log10VacGaugePart, and
    /// PartTypes hands out this same static array on every call.
    /// </summary>
    private static readonly PartTypeDescriptor[] Types =
    [
        new("VacGauge", typeof(VacGaugePart), "线性真空计（AI + 线性换算）"),
        new("VacGaugeLog10", typeof(Log10VacGaugePart), "十进制指数真空计（P(Pa) = 10^(V-3)）")
    ];

    public IReadOnlyList<PartTypeDescriptor> PartTypes => Types;
}
