/*
 * Static helpers that keep WPF combo boxes and menu items in step with the dimension notation
 * setting. Every entry stores its notation in its Tag, so reading a choice back means checking the
 * Tag type, not the displayed label. Populate a combo before selecting in it. Each Try method
 * reports failure with MixedFractions as the out value.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Offcut.Logic.Core;
using WpfComboBox = System.Windows.Controls.ComboBox;
using WpfComboBoxItem = System.Windows.Controls.ComboBoxItem;
using WpfMenuItem = System.Windows.Controls.MenuItem;

namespace Offcut.Logic;

/// <summary>Shared UI helpers for global dimension notation selectors.</summary>
internal static class DimensionNotationUi
{
    /// <summary>
    /// Clears any existing items first and then adds one item for each enum value, in declaration
    /// order, so calling it again does not duplicate entries.
    /// </summary>
    public static void PopulateCombo(WpfComboBox combo)
    {
        combo.Items.Clear();
        foreach (var mode in System.Enum.GetValues<DimensionNotation>())
        {
            combo.Items.Add(new WpfComboBoxItem
            {
                Content = DimensionConvert.Label(mode),
                Tag = mode,
            });
        }
    }

    public static void SelectCombo(WpfComboBox combo, DimensionNotation notation)
    {
        foreach (var item in combo.Items)
        {
            if (item is WpfComboBoxItem ci
                && ci.Tag is DimensionNotation mode
                && mode == notation)
            {
                combo.SelectedItem = ci;
                return;
            }
        }

        // When no item matches, the first item is selected instead, so the combo never stays blank
        // after being populated.
        combo.SelectedIndex = 0;
    }

    public static bool TryNotationFromComboItem(object? selectedItem, out DimensionNotation notation)
    {
        if (selectedItem is WpfComboBoxItem ci && ci.Tag is DimensionNotation mode)
        {
            notation = mode;
            return true;
        }

        // MixedFractions is only a placeholder here; callers should check the false result and not
        // apply it.
        notation = DimensionNotation.MixedFractions;
        return false;
    }

    public static void SyncMenuChecks(
        IEnumerable<WpfMenuItem> items,
        DimensionNotation current)
    {
        foreach (var item in items)
        {
            // Menu items without a usable notation Tag, such as separators or unrelated commands,
            // keep their current check state.
            if (TryNotationFromMenuItem(item, out var mode))
            {
                item.IsChecked = mode == current;
            }
        }
    }

    public static bool TryNotationFromMenuItem(
        WpfMenuItem item,
        out DimensionNotation notation)
    {
        if (item.Tag is DimensionNotation mode)
        {
            notation = mode;
            return true;
        }

        // Also accepts a Tag given as a string, such as one written in XAML. The string is parsed
        // against the enum member names, so "DecimalInches" maps to
        // DimensionNotation.DecimalInches.
        if (item.Tag is string text
            && System.Enum.TryParse(text, out DimensionNotation parsed))
        {
            notation = parsed;
            return true;
        }

        notation = DimensionNotation.MixedFractions;
        return false;
    }
}
