/*
 * Maps a sheet-size choice to a display label and, for the three standard sizes, to width and
 * length in inches. Any value other than Size4x10, Size4x12 or Custom gets the 4×8 label.
 * TryGetInches returns false with both outputs left at zero for Custom or any unlisted value,
 * which leaves custom dimensions to the caller.
 */
namespace Offcut.Logic.Core;

public static class FullSheetSizes
{
    public static string Label(FullSheetSize size) => size switch
    {
        FullSheetSize.Size4x10 => "Full 4×10 (48×120 in)",
        FullSheetSize.Size4x12 => "Full 4×12 (48×144 in)",
        FullSheetSize.Custom => "Custom size",
        _ => "Full 4×8 (48×96 in)"
    };

    /// <summary>Nominal plywood dimensions in inches for the standard sizes.</summary>
    public static bool TryGetInches(FullSheetSize size, out double widthIn, out double lengthIn)
    {
        widthIn = 0;
        lengthIn = 0;
        switch (size)
        {
            case FullSheetSize.Size4x8:
                widthIn = 48;
                lengthIn = 96;
                return true;
            case FullSheetSize.Size4x10:
                widthIn = 48;
                lengthIn = 120;
                return true;
            case FullSheetSize.Size4x12:
                widthIn = 48;
                lengthIn = 144;
                return true;
            default:
                return false;
        }
    }
}
