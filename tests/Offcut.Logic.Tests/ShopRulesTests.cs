/*
 * Table-driven tests of the shop rules: dimension text in three notations, full-sheet presets,
 * material preset filtering, tool brand lists and tool type display. Each case pairs an input with
 * the exact expected text or values, so the rows also show the rules, such as 25.4 mm per inch and
 * fractions written whole-dash-fraction.
 */
using System.Globalization;
using Offcut.Logic.Core;
using Offcut.Logic.Core.Materials;

namespace Offcut.Logic.Tests;

/// <summary>Dimensions, full-sheet presets, material presets, tool types and brands.</summary>
public sealed class ShopRulesTests
{
    /// <summary>
    /// Each row formats, checks the exact text, then parses it back within six decimals: 0.4375 is
    /// 7/16, 48.5 is 48-1/2, and 48 × 25.4 = 1219.2 mm.
    /// </summary>
    [Theory]
    [InlineData(0.4375, DimensionNotation.MixedFractions, "7/16")]
    [InlineData(48.5, DimensionNotation.MixedFractions, "48-1/2")]
    [InlineData(48, DimensionNotation.Millimeters, "1219.2")]
    [InlineData(48.5, DimensionNotation.DecimalInches, "48.5")]
    public void Dimension_formats_and_reads_back_in_each_notation(double inches, DimensionNotation notation, string text)
    {
        Assert.Equal(text, DimensionConvert.Format(inches, notation));
        Assert.True(DimensionConvert.TryParse(text, notation, out var parsed));
        Assert.Equal(inches, parsed, 6);
    }

    /// <summary>
    /// Parsing also accepts a space between whole and fraction and an mm suffix, forms Format does
    /// not produce.
    /// </summary>
    [Theory]
    [InlineData("1 1/2", DimensionNotation.MixedFractions, 1.5)]
    [InlineData("1219.2 mm", DimensionNotation.Millimeters, 48)]
    public void Dimension_reads_spaced_fractions_and_mm_suffix(string text, DimensionNotation notation, double inches)
    {
        Assert.True(DimensionConvert.TryParse(text, notation, out var parsed));
        Assert.Equal(inches, parsed, 6);
    }

    [Fact]
    public void Millimeters_read_back_where_the_decimal_separator_is_a_comma()
    {
        // The culture is swapped for a clone of the invariant one with a comma separator, then
        // restored in finally so later tests keep the old culture.
        var before = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        try
        {
            // The text comes from Format, so the test asks only that Format and TryParse agree
            // under this culture.
            var text = DimensionConvert.Format(48, DimensionNotation.Millimeters);
            Assert.True(DimensionConvert.TryParse(text, DimensionNotation.Millimeters, out var parsed));
            Assert.Equal(48, parsed, 6);
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }

    [Fact]
    public void Fraction_that_rounds_up_becomes_the_next_whole_inch()
    {
        // 47.99 rounds up to a full inch, so the output is plain 48 rather than 47 with a
        // fraction.
        Assert.Equal("48", DimensionConvert.Format(47.99, DimensionNotation.MixedFractions));
    }

    /// <summary>
    /// Every row must return false: blank, zero, negative inches or millimeters, non-numeric text,
    /// and a zero denominator.
    /// </summary>
    [Theory]
    [InlineData(" ", DimensionNotation.MixedFractions)]
    [InlineData("0", DimensionNotation.MixedFractions)]
    [InlineData("-3", DimensionNotation.DecimalInches)]
    [InlineData("-25 mm", DimensionNotation.Millimeters)]
    [InlineData("abc", DimensionNotation.MixedFractions)]
    [InlineData("3/0", DimensionNotation.MixedFractions)]
    public void Dimension_blank_zero_negative_text_or_zero_denominator_is_refused(string text, DimensionNotation notation)
    {
        Assert.False(DimensionConvert.TryParse(text, notation, out _));
    }

    [Theory]
    [InlineData(FullSheetSize.Size4x8, 96)]
    [InlineData(FullSheetSize.Size4x10, 120)]
    [InlineData(FullSheetSize.Size4x12, 144)]
    public void Full_sheet_preset_gives_width_and_length(FullSheetSize size, double length)
    {
        // Each preset is 48 inches wide, with lengths of 96, 120 or 144 inches, that is 8, 10 or
        // 12 feet.
        Assert.True(FullSheetSizes.TryGetInches(size, out var width, out var len));
        Assert.Equal((48d, length), (width, len));
    }

    [Fact]
    public void Custom_full_sheet_gives_no_size()
    {
        // Custom has no fixed size, so TryGetInches returns false and gives no width or length.
        Assert.False(FullSheetSizes.TryGetInches(FullSheetSize.Custom, out _, out _));
    }

    [Theory]
    [InlineData(OffcutStockKind.Sheet, SheetShopType.Builder, MaterialPresetGroup.BuilderSheathing)]
    [InlineData(OffcutStockKind.Sheet, SheetShopType.Cabinet, MaterialPresetGroup.CabinetSheet)]
    [InlineData(OffcutStockKind.Solid, SheetShopType.Cabinet, MaterialPresetGroup.SolidLumber)]
    public void Material_presets_follow_kind_and_shop(OffcutStockKind kind, SheetShopType shop, MaterialPresetGroup group)
    {
        var presets = MaterialCatalog.ForPicker(kind, shop).ToList();

        Assert.NotEmpty(presets);
        // Every preset must carry both the expected group and the requested kind; for Solid the
        // row uses a cabinet shop and still expects SolidLumber.
        Assert.All(presets, p => Assert.Equal((group, kind), (p.Group, p.Kind)));
    }

    [Theory]
    [InlineData(ShopToolCategory.Cordless)]
    [InlineData(ShopToolCategory.Electric)]
    public void Cordless_tools_get_the_brand_list_ending_with_custom(ShopToolCategory category)
    {
        // Both Cordless and Electric are expected to get a brand list.
        var brands = ShopToolBrandCatalog.ForCategory(category);

        Assert.Contains("Milwaukee", brands);
        // ^1 is the last item, so the custom label must come after all named brands.
        Assert.Equal(ShopToolBrandCatalog.CustomLabel, brands[^1]);
    }

    [Fact]
    public void Other_tool_types_get_no_brand_list()
    {
        // HandTools must get an empty list, not null, since Assert.Empty throws on null.
        Assert.Empty(ShopToolBrandCatalog.ForCategory(ShopToolCategory.HandTools));
    }

    [Theory]
    [InlineData(ShopToolCategory.Custom, " Layout ", "Layout")]
    [InlineData(ShopToolCategory.Custom, " ", "Custom")]
    [InlineData(ShopToolCategory.Electric, null, "Cordless")]
    public void Tool_type_column_shows_custom_name_or_label(ShopToolCategory category, string? customName, string shown)
    {
        // Custom shows the trimmed custom name, or the label when the name is blank; Electric
        // shows as Cordless and ignores the null name.
        Assert.Equal(shown, ShopToolCategories.DisplayType(category, customName));
    }

    [Fact]
    public void Tool_type_picker_leaves_out_legacy_electric()
    {
        // Electric can still be displayed for stored tools but must not be offered in the picker.
        Assert.DoesNotContain(ShopToolCategory.Electric, ShopToolCategories.PickerItems);
        Assert.Contains(ShopToolCategory.Cordless, ShopToolCategories.PickerItems);
    }
}
