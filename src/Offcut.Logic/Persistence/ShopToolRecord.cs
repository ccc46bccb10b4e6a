/*
 * Plain settable property bag that mirrors ShopToolEntry field for field, so one Tool Inventory
 * line can be written to JSON and mapped back into an entry.
 */
using System;

namespace Offcut.Logic.Core.Persistence;

/// <summary>On-disk JSON for one Tool Inventory line.</summary>
public sealed class ShopToolRecord
{
    public Guid Id { get; set; }

    public ShopToolCategory Category { get; set; }
    public string CustomTypeName { get; set; } = string.Empty;
    public string Brand { get; set; } = string.Empty;
    public string ModelNumber { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string BinLabel { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
}
