// Stand-in for the host platform's SDK (SDM.Core.Resources): only the members the plugin calls.
namespace SDM.Core.Resources;

/// <summary>
/// 压力（Pa）。
/// Refuses a negative or non-finite value.
/// </summary>
public readonly struct Pressure
{
    public static readonly Pressure Zero = new(0);

    public Pressure(double pascal)
    {
        if (!double.IsFinite(pascal) || pascal < 0)
            throw new ArgumentOutOfRangeException(nameof(pascal), pascal, "压力须为有限的非负值");
        Pascal = pascal;
    }

    public double Pascal { get; }
}

/// <summary>资源引用（按部件键）。</summary>
public readonly record struct ResourceRef(string Key);
