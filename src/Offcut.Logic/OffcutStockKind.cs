namespace Offcut.Logic.Core;

/// <summary>
/// Sheet is value 0, so an unset kind reads as Sheet.
/// </summary>
public enum OffcutStockKind
{
    /// <summary>Sawn sheet / panel defined by length, width, thickness (width = grain direction).</summary>
    Sheet,

    /// <summary>Linear lumber defined by length and cross-section (not full-sheet nest space).</summary>
    Solid,
}
