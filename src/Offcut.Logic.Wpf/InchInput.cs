/*
 * Input helpers for dimension and quantity text boxes that parse dimensions in the current global
 * notation. FormatHint gives the prompt text for that same notation.
 */
using Offcut.Logic.Core;
using Offcut.Logic.Services;

namespace Offcut.Logic;

/// <summary>Parses dimension and quantity input in the current notation.</summary>
internal static class InchInput
{
    public static bool TryParse(string? text, out double inches) =>
        DimensionConvert.TryParse(text, DimensionNotationStore.Current, out inches);

    /// <summary>
    /// Blank input means a quantity of 1 and counts as valid. "0", "-2" or non-numeric text returns
    /// false, and qty then holds no usable value.
    /// </summary>
    public static bool TryParseQuantity(string? text, out int qty)
    {
        qty = 1;
        if (string.IsNullOrWhiteSpace(text))
        {
            return true;
        }

        if (!int.TryParse(text.Trim(), out qty) || qty < 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Any notation without its own branch, including MixedFractions, gets the fractional-inch
    /// hint.
    /// </summary>
    public static string FormatHint() => DimensionNotationStore.Current switch
    {
        DimensionNotation.Millimeters => "Enter dimensions in mm (e.g. 1219).",
        DimensionNotation.DecimalInches => "Enter dimensions in decimal inches (e.g. 48.5).",
        _ => "Enter dimensions in inches — whole, fraction (7/16), or mixed (48-1/2).",
    };
}
