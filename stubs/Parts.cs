// Stand-in for the host platform's SDK (SDM.Equipment.Parts): only the members the plugin calls,
// with a simulated AI endpoint in place of a real AI card.
using System.Globalization;
using SDM.Core.Resources;

namespace SDM.Equipment.Parts;

// ============================ 部件型号 ============================

/// <summary>部件型号提供者。</summary>
public interface IPartTypeProvider
{
    IReadOnlyList<PartTypeDescriptor> PartTypes { get; }
}

/// <summary>部件型号：线体语言中的型号名、部件类、说明。</summary>
public sealed record PartTypeDescriptor(string Name, Type PartType, string Description);

// ============================ 部件与端口 ============================

/// <summary>
/// 部件基类。
/// The host binds a part: its key, its name=value parameters and its ports by property name.
/// </summary>
public abstract class PartBase
{
    private readonly List<Port> _ports = [];

    public string Key { get; private set; } = "";

    public IReadOnlyDictionary<string, string> Params { get; private set; } = new Dictionary<string, string>();

    public ResourceRef Reference => new(Key);

    /// <summary>每个端口都可读时有效。</summary>
    public bool IsValid => _ports.All(p => p.Value.HasValue);

    /// <summary>
    /// 宿主绑定部件。
    /// A port's property may have a private setter; reflection sets it all the same.
    /// </summary>
    public void Bind(string key, IEnumerable<string> parameters, IReadOnlyDictionary<string, Port> ports)
    {
        Key = key;
        Params = parameters.Select(p => p.Split('=', 2)).ToDictionary(kv => kv[0].Trim(), kv => kv[1].Trim());
        foreach (var (name, port) in ports)
        {
            GetType().GetProperty(name)!.SetValue(this, port);
            _ports.Add(port);
        }
    }
}

/// <summary>模拟量输入（AI）端口种类。</summary>
public sealed class Ai;

/// <summary>
/// 仿真 AI 端点：持有一个读数，或不可用（null）。
/// </summary>
public sealed class SimAiEndpoint
{
    public double? Reading { get; set; }
}

/// <summary>端口（宿主绑定到端点）。</summary>
public abstract class Port
{
    internal abstract double? Value { get; }
}

/// <summary>T 种类的端口。</summary>
public sealed class Port<T>(SimAiEndpoint endpoint) : Port
{
    internal override double? Value => endpoint.Reading;
}

/// <summary>端口读取。</summary>
public static class PortOperations
{
    /// <summary>读数；端点不可用时抛出。</summary>
    public static double Read(Port<Ai> port) =>
        port.Value ?? throw new InvalidOperationException("AI 端点不可用");

    /// <summary>读数；端点不可用时为 null。</summary>
    public static double? TryRead(Port<Ai> port) => port.Value;
}

/// <summary>部件参数。</summary>
public static class PartParams
{
    /// <summary>按不变区域性解析参数；缺省时给 defaultValue。</summary>
    public static double GetDouble(IReadOnlyDictionary<string, string> parameters, string name, double defaultValue) =>
        parameters.TryGetValue(name, out var text) ? double.Parse(text, CultureInfo.InvariantCulture) : defaultValue;
}

// ============================ 观察变量 ============================

/// <summary>变量类型。</summary>
public enum PartVariableType
{
    Number,
    Boolean
}

/// <summary>
/// 部件观察变量。
/// Value calls the read delegate afresh on each read.
/// </summary>
public sealed class PartVariable(string name, Func<object> read)
{
    public string Name => name;
    public object Value => read();
}

/// <summary>部件向变量系统投影的观察变量。</summary>
public interface IPartObservation
{
    IReadOnlyList<PartVariable> Variables { get; }
}

/// <summary>观察变量的构建。</summary>
public static class PartObservation
{
    /// <summary>设备标签变量：读委托每次读取时调用。</summary>
    public static PartVariable DeviceTag(string device, string key, string name, string displayName,
        PartVariableType type, Func<object> read, string? unit = null, string? description = null) =>
        new(name, read);
}
