/*
 * Supplies labels and picker items for tool categories while treating the legacy Electric value as
 * Cordless. Normalize does that mapping, and DisplayType and IsCustom both call it. Label also
 * gives Electric and Cordless the same text, so old Electric rows look and behave like Cordless
 * ones. PickerItems leaves Electric out, so it cannot be chosen for new rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Offcut.Logic.Core;

public static class ShopToolCategories
{
    /// <summary>
    /// Any value not listed here falls back to the enum member's name.
    /// </summary>
    public static string Label(ShopToolCategory category) => category switch
    {
        ShopToolCategory.HandTools => "Hand Tools",
        ShopToolCategory.Electric or ShopToolCategory.Cordless => "Cordless",
        ShopToolCategory.StationaryPowerEquipment => "Stationary Power Equipment",
        ShopToolCategory.AirCompressor => "Air Compressor",
        ShopToolCategory.DustExtraction => "Dust Extraction",
        ShopToolCategory.Custom => "Custom…",
        _ => category.ToString()
    };

    /// <summary>Grid "Type" column: canned label, or custom name for Custom.</summary>
    public static string DisplayType(ShopToolCategory category, string? customTypeName)
    {
        var c = Normalize(category);
        if (c == ShopToolCategory.Custom)
        {
            // Blank or whitespace custom names fall back to "Custom", not Label's "Custom…"; other
            // names are trimmed.
            return string.IsNullOrWhiteSpace(customTypeName)
                ? "Custom"
                : customTypeName.Trim();
        }

        return Label(c);
    }

    /// <summary>Map legacy <see cref="ShopToolCategory.Electric"/> to Cordless.</summary>
    public static ShopToolCategory Normalize(ShopToolCategory category)
    {
        return category == ShopToolCategory.Electric
            ? ShopToolCategory.Cordless
            : category;
    }

    public static bool IsCustom(ShopToolCategory category)
    {
        return Normalize(category) == ShopToolCategory.Custom;
    }

    /// <summary>Category dropdown: all enum values except legacy Electric.</summary>
    public static IReadOnlyList<ShopToolCategory> PickerItems { get; } = Enum
        .GetValues<ShopToolCategory>()
        .Where(c => c != ShopToolCategory.Electric)
        .ToList();
}
