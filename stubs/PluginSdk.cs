// Stand-in for the host platform's SDK (SDM.Plugin.SDK): only the members the plugin calls.
using Microsoft.Extensions.DependencyInjection;

namespace SDM.Plugin.SDK;

// ============================ 插件入口 ============================

/// <summary>
/// 插件入口基类。
/// The host creates the entry, lets it configure services, then initialises it through InitializeAsync.
/// </summary>
public abstract class PluginEntryBase
{
    /// <summary>宿主给的日志；初始化前为 null。</summary>
    protected IPluginLogger? Logger { get; private set; }

    public abstract PluginMetadata Metadata { get; }

    public abstract void ConfigureServices(IServiceCollection services);

    protected abstract Task OnInitializedAsync(IServiceProvider scope, CancellationToken ct);

    public abstract Task StopAsync(CancellationToken ct);

    /// <summary>
    /// 宿主初始化入口：先给日志，再运行 OnInitializedAsync。
    /// </summary>
    public Task InitializeAsync(IServiceProvider scope, IPluginLogger logger, CancellationToken ct = default)
    {
        Logger = logger;
        return OnInitializedAsync(scope, ct);
    }
}

/// <summary>插件元数据。</summary>
public sealed class PluginMetadata
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    public string Description { get; init; } = "";
    public int LoadOrder { get; init; }
}

/// <summary>宿主交给插件的日志。</summary>
public interface IPluginLogger
{
    void Info(string message);
}
