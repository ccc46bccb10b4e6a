namespace Offcut.Logic.Core;

/// <summary>
/// One line of parts a new job needs — the pieces Offcut Logic looks for on the rack.
/// </summary>
public sealed class CutPieceNeed
{
    /// <summary>Part name from the cut list, e.g. "Side panel".</summary>
    public string Label { get; set; } = string.Empty;

    public OffcutStockKind Kind { get; set; }
    public string Material { get; set; } = string.Empty;
    /// <summary>
    /// Dimensions are in inches. A value of zero or less prints as a blank cell.
    /// </summary>
    public double ThicknessIn { get; set; }
    public double WidthIn { get; set; }
    public double LengthIn { get; set; }
    /// <summary>
    /// The default is one piece per line.
    /// </summary>
    public int Quantity { get; set; } = 1;
}
