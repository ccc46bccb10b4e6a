/*
 * On-disk form of one RackEntry. Id and AddedOn have no initializers, so when absent from the JSON
 * they stay empty and default. ToRackEntry replaces those values with a new Guid and today's date.
 */
using System;

namespace Offcut.Logic.Core.Persistence;

/// <summary>On-disk JSON for one rack line.</summary>
public sealed class OffcutRackEntryRecord
{
    public Guid Id { get; set; }

    public OffcutStockKind Kind { get; set; }
    public string Material { get; set; } = string.Empty;
    public double ThicknessIn { get; set; }
    public double WidthIn { get; set; }
    public double LengthIn { get; set; }
    public int Quantity { get; set; } = 1;
    public string BinLabel { get; set; } = string.Empty;
    public string SourceJob { get; set; } = string.Empty;

    public DateOnly AddedOn { get; set; }
}
