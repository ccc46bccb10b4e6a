using System.Collections.Generic;

namespace Offcut.Logic.Core;

/// <summary>
/// Preset brand names for cordless tools.
/// Extended with common jobsite brands; users can also type a custom name.
/// </summary>
public static class ShopToolBrandCatalog
{
    public const string CustomLabel = "Custom…";

    public static IReadOnlyList<string> ForCategory(ShopToolCategory category)
    {
        // Legacy Electric normalizes to Cordless, so it gets the brand list too. Every other
        // category gets an empty list. CustomLabel comes last as the free-text option.
        return ShopToolCategories.Normalize(category) == ShopToolCategory.Cordless
            ?
            [
                "DeWalt",
                "Milwaukee",
                "Makita",
                "Bosch",
                "Ridgid",
                "Ryobi",
                "Metabo HPT",
                "Flex",
                CustomLabel
            ]
            : [];
    }

    public static bool UsesBrandPicker(ShopToolCategory category)
    {
        return ShopToolCategories.Normalize(category) == ShopToolCategory.Cordless;
    }
}
