using System;

namespace Offcut.Logic.Core;

/// <summary>
/// A sheet or piece sitting in your shop rack — the physical inventory
/// Offcut Logic matches against when you give it a job list.
/// </summary>
public sealed class RackEntry
{
    /// <summary>Stable id for persistence and collection edits.</summary>
    public Guid Id { get; init; } = Guid.NewGuid();

    /// <summary>
    /// Kind is init-only, so changing it means building a new entry, unlike the editable
    /// dimensions.
    /// </summary>
    public OffcutStockKind Kind { get; init; }
    public string Material { get; set; } = string.Empty;
    public double ThicknessIn { get; set; }
    public double WidthIn { get; set; }
    public double LengthIn { get; set; }
    public int Quantity { get; set; } = 1;

    /// <summary>A shop-floor note, e.g. "Left rack — red sticker".</summary>
    public string BinLabel { get; set; } = string.Empty;

    /// <summary>Where this stock came from, e.g. "kitchen re-cut".</summary>
    public string SourceJob { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to the local date at construction, not when the entry is saved.
    /// </summary>
    public DateOnly AddedOn { get; set; } = DateOnly.FromDateTime(DateTime.Today);
}
