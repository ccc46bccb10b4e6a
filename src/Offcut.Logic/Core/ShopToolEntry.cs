using System;

namespace Offcut.Logic.Core;

/// <summary>One tool of the shop's Tool Inventory.</summary>
public sealed class ShopToolEntry
{
    /// <summary>Stable id for persistence and collection edits.</summary>
    public Guid Id { get; init; } = Guid.NewGuid();

    /// <summary>
    /// Loaded values pass through ShopToolCategories.Normalize, and values outside the enum come
    /// back as HandTools.
    /// </summary>
    public ShopToolCategory Category { get; set; }

    /// <summary>Type name shown when <see cref="Category"/> is Custom.</summary>
    public string CustomTypeName { get; set; } = string.Empty;

    public string Brand { get; set; } = string.Empty;
    public string ModelNumber { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string BinLabel { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
}
