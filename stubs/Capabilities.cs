// Stand-in for the host platform's SDK (SDM.Equipment.Capabilities): only the members the plugin calls.
using SDM.Core.Resources;
using SDM.Equipment.Parts;

namespace SDM.Equipment.Capabilities;

/// <summary>设备能力。</summary>
public interface IEquipmentCapability
{
    ResourceRef Reference { get; }
}

/// <summary>
/// 真空计能力。
/// Brings IPartObservation so the host reaches a gauge's variables.
/// </summary>
public interface IVacGauge : IEquipmentCapability, IPartObservation
{
    Pressure Pressure { get; }
    Pressure NoisyPressure { get; }
}
