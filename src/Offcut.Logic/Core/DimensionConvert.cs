/*
 * Converts between inch values and text in three notations: millimeters, decimal inches and
 * shop-style mixed fractions. Inches are the internal unit: Format turns a positive inch value
 * into display text, and TryParse turns user text back into a positive inch value through a parser
 * for each notation. Mixed-fraction output is rounded to sixteenths and reduced with Gcd.
 * Mixed-fraction input also accepts plain decimals.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Offcut.Logic.Core;

public static class DimensionConvert
{
    private const double MmPerInch = 25.4;

    /// <summary>Shop-typical fraction denominators (/16 default).</summary>
    private const int DefaultFractionDenominator = 16;

    public static string Label(DimensionNotation notation) => notation switch
    {
        DimensionNotation.Millimeters => "Millimeters (mm)",
        DimensionNotation.DecimalInches => "Decimal Inches",
        _ => "Mixed Fractions (in)"
    };

    /// <summary>
    /// Format an inch value for display. Non-positive yields an empty string.
    /// </summary>
    public static string Format(double inches, DimensionNotation notation)
    {
        if (inches <= 0)
        {
            return string.Empty;
        }

        return notation switch
        {
            DimensionNotation.Millimeters =>
                Math.Round(inches * MmPerInch, 1).ToString("0.#", CultureInfo.InvariantCulture),
            DimensionNotation.DecimalInches =>
                Math.Round(inches, 4).ToString("0.####", CultureInfo.InvariantCulture),
            _ => ToMixedFraction(inches, DefaultFractionDenominator)
        };
    }

    /// <summary>
    /// Parse user text into inches. Blank or unparseable yields false / invalid.
    /// </summary>
    public static bool TryParse(string text, DimensionNotation notation, out double inches)
    {
        inches = 0;
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        var s = text.Trim();
        // Mixed mode tries a plain decimal first, so "1.5" and "3" are accepted there too. The
        // fraction parser runs only if that fails, and it resets inches to 0 before trying.
        return notation switch
        {
            DimensionNotation.Millimeters => TryParseMillimeters(s, out inches),
            DimensionNotation.DecimalInches => TryParseDecimalInches(s, out inches),
            _ => TryParseDecimalInches(s, out inches) || TryParseMixedFractionInches(s, out inches)
        };
    }

    private static bool TryParseMillimeters(string s, out double inches)
    {
        inches = 0;
        // The unit suffix is removed wherever it appears, ignoring case, so "25.4mm" and "25.4 MM"
        // both give 1 inch.
        s = s.Replace("mm", string.Empty, StringComparison.OrdinalIgnoreCase).Trim();
        if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var mm) || mm <= 0)
        {
            return false;
        }

        inches = mm / MmPerInch;
        return true;
    }

    private static bool TryParseDecimalInches(string s, out double inches)
    {
        if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out inches) || inches <= 0)
        {
            return false;
        }

        return true;
    }

    private static bool TryParseMixedFractionInches(string s, out double inches)
    {
        inches = 0;
        s = s.Replace("\"", string.Empty).Trim();

        // Forms: "1", "3/4", "1 1/2", "1-1/2"
        if (Regex.IsMatch(s, @"^\d+/\d+$"))
        {
            var parts = s.Split('/');
            if (int.TryParse(parts[0], out var num) && int.TryParse(parts[1], out var den) && den > 0 && num > 0)
            {
                inches = (double)num / den;
                return inches > 0;
            }

            return false;
        }

        // Whole and fraction may be joined by a hyphen or a space, with optional extra spaces;
        // "1-1/2" gives 1 + 0.5 = 1.5. The whole part goes through TryParseDecimalInches, which
        // rejects zero, so "0 1/2" fails.
        var m = Regex.Match(s, @"^(\d+)\s*[- ]\s*(\d+/\d+)$");
        if (m.Success)
        {
            if (TryParseDecimalInches(m.Groups[1].Value, out var whole)
                && TryParseMixedFractionInches(m.Groups[2].Value, out var frac))
            {
                inches = whole + frac;
                return inches > 0;
            }

            return false;
        }

        if (int.TryParse(s, out var wholeOnly) && wholeOnly > 0)
        {
            inches = wholeOnly;
            return true;
        }

        return false;
    }

    private static string ToMixedFraction(double inches, int maxDenominator)
    {
        // The small epsilon lets a value a hair below an integer, left by floating-point error,
        // floor to that integer instead of the one below.
        var whole = (int)Math.Floor(inches + 1e-9);
        var fracInches = inches - whole;
        // quantize to common shop sixteenths
        var sixteenths = (int)Math.Round(fracInches * maxDenominator);
        // A fraction that rounds up to a full sixteen carries into the whole part. For 1.97 in,
        // 0.97 × 16 = 15.52 rounds to 16, so the result is "2".
        if (sixteenths >= maxDenominator)
        {
            whole += 1;
            sixteenths = 0;
        }

        // Positive values too small to round to one sixteenth display as "0".
        if (sixteenths == 0)
        {
            return whole.ToString(CultureInfo.InvariantCulture);
        }

        var den = maxDenominator;
        var num = sixteenths;
        // num is at least 1 here, so g is never zero. For 2.375 in, 6/16 with Gcd 2 becomes
        // "2-3/8".
        var g = Gcd(num, den);
        num /= g;
        den /= g;
        return whole > 0
            ? $"{whole}-{num}/{den}"
            : $"{num}/{den}";
    }

    private static int Gcd(int a, int b)
    {
        while (b != 0)
        {
            (a, b) = (b, a % b);
        }

        return Math.Abs(a);
    }
}
