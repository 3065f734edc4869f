/*
 * Converts an analog input reading into pressure on a decade scale, 10^(Raw − 3) Pa, and exposes
 * it through IVacGauge and three observation variables. Pressure, NoisyPressure and the vacuum
 * variable all take the same TryRead path, so an input with no value yields zero instead of
 * propagating a failure. Raw uses the plain Read.
 */
using SDM.Core.Resources;
using SDM.Equipment.Capabilities;
using SDM.Equipment.Parts;

namespace Plugin.Component.SimVacMeter.Parts;

/// <summary>
/// 十进制指数型模拟量真空计部件 —— 真空度 = 10^(Raw - 3)，单位 Pa；
/// 绑到 sim 端点即仿真、绑到真 AI 卡即真表。
/// </summary>
public sealed class Log10VacGaugePart : PartBase, IVacGauge
{
    /// <summary>指数偏置：P(Pa) = 10^(V - 3)。</summary>
    private const double ExponentOffset = 3.0;

    public Port<Ai> Signal { get; private set; } = null!;

    public double Raw => PortOperations.Read(Signal);

    /// <summary>挂载：P = 10^(Raw - 3)；AI 不可用时安全默认；非正读数或换算异常返回 0。</summary>
    public Pressure Pressure
    {
        get
        {
            var raw = PortOperations.TryRead(Signal);
            if (!raw.HasValue)
                return Pressure.Zero;
            try
            {
                // Example: raw 2 V gives 10^(2 − 3) = 0.1 Pa, and raw 5 V gives 100 Pa. A raw
                // value of 0 or below maps to 0 rather than the 0.001 Pa or less that the formula
                // would give.
                return new Pressure(raw.Value > 0 ? Math.Pow(10.0, raw.Value - ExponentOffset) : 0);
            }
            catch (Exception)
            {
                return Pressure.Zero;
            }
        }
    }

    /// <summary>
    /// 仿真驱动是真值发号者：P = 10^(Raw - 3)；
    /// sim 端点 StdDev=0 保证稳定读数，不引入额外噪声（否则掩盖真表 vs 仿真差异）。
    /// </summary>
    public Pressure NoisyPressure => Pressure;

    ResourceRef IEquipmentCapability.Reference => Reference;

    /// <summary>
    /// Falls back to 0.0 when the port yields no value, so the raw variable reports 0 instead of
    /// failing; a genuine 0 V reading looks the same.
    /// </summary>
    private double ReadRawSafe() => PortOperations.TryRead(Signal) ?? 0.0;

    // ==================== IPartObservation（变量系统投影） ====================
    // 观察名规范化（PartVariableNames.Normalize）：仅允许小写字母/数字/下划线、1-64 字符，首字符须为小写字母
    public IReadOnlyList<PartVariable> Variables => new[]
    {
        PartObservation.DeviceTag("simVacMeter", Key,
            "vacuum", "真空度",
            PartVariableType.Number,
            () => Pressure.Pascal,
            "Pa", "十进制指数真空计：P(Pa) = 10^(V-3)"),
        PartObservation.DeviceTag("simVacMeter", Key,
            "raw", "原始电压",
            PartVariableType.Number,
            () => ReadRawSafe(),
            "V", "真空计原始反馈电压"),
        PartObservation.DeviceTag("simVacMeter", Key,
            "isValid", "有效",
            PartVariableType.Boolean,
            () => IsValid,
            description: "读数是否有效（AI 可读）")
    };
}
