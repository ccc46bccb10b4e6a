/*
 * A one-way WPF binding converter that shows double inch values in whatever dimension notation is
 * currently selected app-wide, and shows any other value as plain text.
 */
using System.Globalization;
using System.Windows.Data;
using Offcut.Logic.Core;
using Offcut.Logic.Services;

namespace Offcut.Logic;

/// <summary>Formats inch values in the current dimension notation.</summary>
public sealed class DimensionDisplayConverter : IValueConverter
{
    public object Convert(
        object value,
        System.Type targetType,
        object parameter,
        CultureInfo culture)
    {
        if (value is double inches)
        {
            return DimensionConvert.Format(inches, DimensionNotationStore.Current);
        }

        // Values that are not doubles come out as their string form, and null becomes an empty
        // string, so the binding never receives null.
        return value?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Edited text is never converted back to inches; any two-way binding that uses this converter
    /// throws.
    /// </summary>
    public object ConvertBack(
        object value,
        System.Type targetType,
        object parameter,
        CultureInfo culture) =>
        throw new System.NotSupportedException();
}
