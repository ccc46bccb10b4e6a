/*
 * Fills a WPF ComboBox with a "Custom…" entry followed by the catalog presets sorted by display
 * name, and keeps it in step with a free-text box for custom names. RefreshMaterialList must run
 * first, because ApplyMaterialSelection reads the entries back from ItemsSource and does nothing
 * when they are absent. Names match presets case-insensitively after trimming, and the custom
 * entry is the fallback. ResolveMaterialName turns the selection back into the name to store.
 */
namespace Offcut.Logic.Materials;

using System.Windows;
using System.Windows.Controls;
using Offcut.Logic.Core;
using Offcut.Logic.Core.Materials;
using Offcut.Logic.Services;

public static class MaterialPicker
{
    public static void RefreshMaterialList(
        ComboBox combo,
        OffcutStockKind kind,
        SheetShopType sheetShop,
        string? selectDisplayName = null)
    {
        // The custom entry is always added, so the First call at the end of this method cannot
        // throw.
        var entries = new List<MaterialComboEntry>
        {
            new() { IsCustom = true, Display = "Custom…" },
        };

        foreach (var preset in MaterialCatalog.ForPicker(kind, sheetShop).OrderBy(p => p.DisplayName))
            entries.Add(new MaterialComboEntry { Preset = preset, Display = preset.DisplayName });

        combo.ItemsSource = entries;

        // A name with no matching preset falls through to the custom entry, but unlike
        // ApplyMaterialSelection the name is not copied into a text box.
        if (!string.IsNullOrWhiteSpace(selectDisplayName)
            && TrySelectDisplayName(combo, entries, selectDisplayName.Trim()))
        {
            return;
        }

        combo.SelectedItem = entries.First(e => e.IsCustom);
    }

    public static SheetShopType InferSheetShop(string materialName, OffcutStockKind kind)
    {
        if (kind != OffcutStockKind.Sheet)
            return SheetShopType.Builder;

        var name = materialName.Trim();
        // A sheet counts as Cabinet only when its trimmed name equals a cabinet preset name,
        // ignoring case; any other name maps to Builder.
        var isCabinetSheet = MaterialCatalog.ForPicker(OffcutStockKind.Sheet, SheetShopType.Cabinet)
            .Any(p => string.Equals(p.DisplayName, name, StringComparison.OrdinalIgnoreCase));
        return isCabinetSheet ? SheetShopType.Cabinet : SheetShopType.Builder;
    }

    public static void ApplyMaterialSelection(ComboBox combo, TextBox customBox, string materialName)
    {
        if (combo.ItemsSource is not IEnumerable<MaterialComboEntry> rawEntries)
            return;

        // Reuses ItemsSource when it is already a list and otherwise copies it, since
        // TrySelectDisplayName needs an IList.
        var entries = rawEntries as IList<MaterialComboEntry>
            ?? rawEntries.ToList();

        if (TrySelectDisplayName(combo, entries, materialName.Trim()))
        {
            customBox.Clear();
            UpdateCustomBoxVisibility(combo, customBox);
            return;
        }

        var custom = entries.FirstOrDefault(e => e.IsCustom);
        if (custom != null)
            combo.SelectedItem = custom;

        customBox.Text = materialName.Trim();
        UpdateCustomBoxVisibility(combo, customBox);
    }

    private static bool TrySelectDisplayName(ComboBox combo, IList<MaterialComboEntry> entries, string displayName)
    {
        // Skips the custom entry so that a typed name equal to its label does not select it.
        var match = entries.FirstOrDefault(e =>
            !e.IsCustom && string.Equals(e.Display, displayName, StringComparison.OrdinalIgnoreCase));

        if (match == null)
            return false;

        combo.SelectedItem = match;
        return true;
    }

    public static bool IsCustomSelected(ComboBox combo) =>
        combo.SelectedItem is MaterialComboEntry { IsCustom: true };

    public static void ApplyPresetToThickness(ComboBox combo, TextBox thicknessBox)
    {
        // Acts only when the selected preset has a nominal thickness, and never overwrites text
        // already entered.
        if (combo.SelectedItem is not MaterialComboEntry { Preset.NominalThicknessIn: { } thickness })
            return;

        if (string.IsNullOrWhiteSpace(thicknessBox.Text))
            thicknessBox.Text = DimensionConvert.Format(thickness, DimensionNotationStore.Current);
    }

    public static string ResolveMaterialName(ComboBox combo, TextBox customBox)
    {
        if (combo.SelectedItem is MaterialComboEntry entry)
        {
            // Header entries yield an empty name, as does a preset entry with no preset.
            if (entry.IsGroupHeader)
                return string.Empty;
            if (entry.IsCustom)
                return customBox.Text.Trim();
            return entry.Preset?.DisplayName ?? string.Empty;
        }

        // When nothing or a foreign item is selected, the text box supplies the name.
        return customBox.Text.Trim();
    }

    public static void UpdateCustomBoxVisibility(ComboBox combo, TextBox customBox)
    {
        customBox.Visibility = IsCustomSelected(combo) ? Visibility.Visible : Visibility.Collapsed;
        // Focus follows visibility so that typing can start as soon as Custom is chosen.
        if (IsCustomSelected(combo))
            customBox.Focus();
    }
}
