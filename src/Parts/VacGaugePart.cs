/*
 * Turns an analog input reading into pressure with a linear calibration, Raw × scale + offset,
 * where scale and offset come from the part's parameters on every access. Pressure, NoisyPressure
 * and the vacuum observation share one TryRead path that returns zero when the input has no value
 * or the arithmetic throws. Raw uses the plain Read, and the raw observation falls back to 0.0
 * when nothing can be read.
 */
using SDM.Core.Resources;
using SDM.Equipment.Capabilities;
using SDM.Equipment.Parts;

namespace Plugin.Component.SimVacMeter.Parts;

/// <summary>
/// 模拟量真空计部件 —— 真空度 = Raw × scale + offset（线性换算，scale/offset 为部件参数）；
/// 绑到 sim 端点即仿真、绑到真 AI 卡即真表。
/// </summary>
public sealed class VacGaugePart : PartBase, IVacGauge
{
    private const string ScaleParam = "scale";
    private const string OffsetParam = "offset";

    public Port<Ai> Signal { get; private set; } = null!;

    public double Raw => PortOperations.Read(Signal);

    /// <summary>挂载：P = Raw × scale + offset；AI 不可用或换算异常时返回 0。</summary>
    public Pressure Pressure
    {
        get
        {
            var raw = PortOperations.TryRead(Signal);
            if (!raw.HasValue)
                return Pressure.Zero;
            try
            {
                // Example: raw 4.0 with scale 25 and offset −10 gives 90 Pa. With neither
                // parameter set, the defaults 1 and 0 make the pressure equal the raw value.
                return new Pressure(raw.Value * Scale + Offset);
            }
            catch (Exception)
            {
                return Pressure.Zero;
            }
        }
    }

    /// <summary>
    /// 仿真驱动是真值发号者：Scale/Offset 仅换算真值；
    /// 本模拟真实由 sim 端点保证稳定（不引入额外抖动，否则掩盖真表 vs 仿真差异）。
    /// </summary>
    public Pressure NoisyPressure => Pressure;

    ResourceRef IEquipmentCapability.Reference => Reference;

    private double ReadRawSafe() => PortOperations.TryRead(Signal) ?? 0.0;

    /// <summary>换算系数（非 0 校验；默认 1）。</summary>
    private double Scale
    {
        get
        {
            var s = PartParams.GetDouble(Params, ScaleParam, 1.0);
            // A configured scale of exactly 0 is replaced by 1, so the pressure can never collapse
            // to a constant offset. Negative scales pass through unchanged.
            return s == 0.0 ? 1.0 : s;
        }
    }

    /// <summary>换算偏置（默认 0）。</summary>
    private double Offset => PartParams.GetDouble(Params, OffsetParam, 0.0);

    // ==================== IPartObservation（变量系统投影） ====================
    // 观察名规范化（PartVariableNames.Normalize）：仅允许小写字母/数字/下划线、1-64 字符，首字符须为小写字母
    public IReadOnlyList<PartVariable> Variables => new[]
    {
        PartObservation.DeviceTag("simVacMeter", Key,
            "vacuum", "真空度",
            PartVariableType.Number,
            () => Pressure.Pascal,
            description: "真空度（Pa）= Raw × scale + offset"),
        PartObservation.DeviceTag("simVacMeter", Key,
            "raw", "原始值",
            PartVariableType.Number,
            () => ReadRawSafe(),
            description: "原始电气值（V/mA），标定/点检用"),
        PartObservation.DeviceTag("simVacMeter", Key,
            "isValid", "有效",
            PartVariableType.Boolean,
            () => IsValid,
            description: "读数是否有效（AI 可读）")
    };
}
