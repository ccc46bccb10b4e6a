/*
 * Fills a combo with preset full-sheet sizes and copies the chosen preset into width and length
 * text boxes. Populate stores the FullSheetSize value in each item's Tag, and TryRead reads that
 * Tag back. ApplyToWidthLength formats the preset's inches in the current global notation, so the
 * text matches what the same notation will parse later.
 */
using System.Windows.Controls;
using Offcut.Logic.Core;
using Offcut.Logic.Services;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;

namespace Offcut.Logic;

/// <summary>Shared preset dropdown for full-sheet width/length.</summary>
internal static class FullSheetSizeUi
{
    public static void Populate(ComboBox combo)
    {
        combo.Items.Clear();
        // Custom goes first because the index is reset to 0 below, so a freshly populated combo
        // starts on Custom and no preset is applied.
        combo.Items.Add(new ComboBoxItem
        {
            Content = FullSheetSizes.Label(FullSheetSize.Custom),
            Tag = FullSheetSize.Custom,
        });
        combo.Items.Add(new ComboBoxItem
        {
            Content = FullSheetSizes.Label(FullSheetSize.Size4x8),
            Tag = FullSheetSize.Size4x8,
        });
        combo.Items.Add(new ComboBoxItem
        {
            Content = FullSheetSizes.Label(FullSheetSize.Size4x10),
            Tag = FullSheetSize.Size4x10,
        });
        combo.Items.Add(new ComboBoxItem
        {
            Content = FullSheetSizes.Label(FullSheetSize.Size4x12),
            Tag = FullSheetSize.Size4x12,
        });
        combo.SelectedIndex = 0;
    }

    public static bool TryRead(ComboBox combo, out FullSheetSize size)
    {
        size = FullSheetSize.Custom;
        // The null-conditional check lets a missing combo count as no selection rather than throw.
        if (combo?.SelectedItem is ComboBoxItem item
            && item.Tag is FullSheetSize parsed)
        {
            size = parsed;
            return true;
        }

        return false;
    }

    public static void ApplyToWidthLength(ComboBox combo, TextBox widthBox, TextBox lengthBox)
    {
        // When there is no tagged selection, or FullSheetSizes reports no dimensions for the
        // chosen size, the boxes keep whatever the user typed.
        if (!TryRead(combo, out var size)
            || !FullSheetSizes.TryGetInches(size, out var width, out var length))
        {
            return;
        }

        widthBox.Text = DimensionConvert.Format(width, DimensionNotationStore.Current);
        lengthBox.Text = DimensionConvert.Format(length, DimensionNotationStore.Current);
    }
}
