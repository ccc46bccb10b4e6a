namespace Offcut.Logic.Core;

/// <summary>Equipment / tool class for quick stock entry (not wood species).</summary>
public enum ShopToolCategory
{
    /// <summary>
    /// HandTools is value 0, so an unset category reads as HandTools.
    /// </summary>
    HandTools,
    Electric,
    Cordless,
    StationaryPowerEquipment,
    AirCompressor,
    DustExtraction,
    Custom,
}
