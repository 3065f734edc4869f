// Stand-in for the host platform's SDK (SDM.Plugin.SDK.Registration): only the members the plugin calls.
using Microsoft.Extensions.DependencyInjection;

namespace SDM.Plugin.SDK.Registration;

/// <summary>标记宿主在插件程序集里查找的入口类。</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class AutoRegisterAttribute : Attribute;

/// <summary>标记类以单例身份提供 TService（仅标记）。</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class SingletonAttribute<TService> : Attribute;

/// <summary>服务别名注册。</summary>
public static class PluginServiceAliasExtensions
{
    /// <summary>
    /// TService 解析为已注册为 TImpl 的同一个单例。
    /// </summary>
    public static IServiceCollection AddSingletonAlias<TService, TImpl>(this IServiceCollection services)
        where TService : class
        where TImpl : class, TService
        => services.AddSingleton<TService>(sp => sp.GetRequiredService<TImpl>());
}
