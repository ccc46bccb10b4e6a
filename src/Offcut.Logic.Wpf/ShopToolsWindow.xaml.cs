/*
 * Edits an in-memory list of shop tool entries bound to a grid, using a form whose category picker
 * decides whether a custom type box is shown and how brand is entered. On first load the window
 * maximizes, fills the category list, then tries the default tools file and falls back to demo
 * rows when nothing was loaded. Add copies the form into a new entry, and selecting a grid row
 * copies that entry back into the form. Open, Save and Save As go through the persistence helper,
 * and the remembered file path lets Save write without asking.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Offcut.Logic.Core;
using Offcut.Logic.Core.Persistence;

namespace Offcut.Logic;

/// <summary>
/// Standalone Tool Inventory list (Save / Save As).
/// </summary>
public partial class ShopToolsWindow : Window
{
    /// <summary>
    /// Bound directly as the grid's source, so adding, removing or clearing here updates the grid.
    /// </summary>
    private readonly ObservableCollection<ShopToolEntry> _tools = new();
    /// <summary>
    /// Target for Save; null or empty makes Save fall through to Save As.
    /// </summary>
    private string? _filePath;

    public ShopToolsWindow()
    {
        InitializeComponent();
        ToolsGrid.ItemsSource = _tools;
    }

    private void OnWindowLoaded(object sender, RoutedEventArgs e)
    {
        WindowState = WindowState.Maximized;
        PopulateCategoryCombo();

        // Skips the default load when rows or a file path already exist, for example when
        // TryLoadDefault ran before the window was shown.
        if (_tools.Count > 0 || _filePath != null)
            return;

        TryLoadDefault();

        // Demo rows appear when the default file is missing, holds no tools, or failed to read;
        // they reach disk only if the user saves.
        if (_tools.Count == 0)
            LoadDemoSamples(quiet: true);
    }

    /// <summary>Opens from main window: loads the default shop tools file if present.</summary>
    public void TryLoadDefault()
    {
        var path = OffcutPersistenceIO.DefaultShopToolsPath();
        if (!File.Exists(path))
        {
            // A missing default file still becomes the save target, so the first Save writes there
            // without a dialog.
            _filePath = path;
            return;
        }

        try
        {
            LoadFromPath(path, quiet: true);
            _filePath = path;
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    /// <summary>
    /// Both reuse the click handlers with a null sender, so main-window commands get the same
    /// prompts and dialogs.
    /// </summary>
    public void OpenFromMainWindow() => OnOpenClick(null, new RoutedEventArgs());
    public void SaveFromMainWindow() => OnSaveClick(null, new RoutedEventArgs());

    private void OnAddClick(object sender, RoutedEventArgs e)
    {
        var category = ReadSelectedCategory();
        var customName = CustomTypeBox.Text.Trim();

        // Custom needs a typed name; every other category ignores the custom box.
        if (ShopToolCategories.IsCustom(category) && string.IsNullOrEmpty(customName))
        {
            MessageBox.Show("Enter a type name, or pick a type from the list instead of Custom….", "Tool Inventory", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        var brand = ShopToolBrandPicker.ResolveBrand(category, BrandCombo, BrandBox, BrandCustomBox);
        var model = ModelNumberBox.Text.Trim();
        // An entry needs at least one of brand or model; every other field may be blank.
        if (string.IsNullOrEmpty(brand) && string.IsNullOrEmpty(model))
        {
            MessageBox.Show("Enter at least a Brand or Model Number.", "Tool Inventory", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        _tools.Add(new ShopToolEntry
        {
            Category = category,
            CustomTypeName = ShopToolCategories.IsCustom(category) ? customName : string.Empty,
            Brand = brand,
            ModelNumber = model,
            Description = DescriptionBox.Text.Trim(),
            BinLabel = BinBox.Text.Trim(),
            Notes = NotesBox.Text.Trim()
        });

        BrandBox.Clear();
        BrandCustomBox.Clear();
        CustomTypeBox.Clear();
        // Brand entry is rebuilt before the custom box is shown or hidden, and focus then goes to
        // whichever brand control this category uses.
        RefreshBrandEntry();
        UpdateCustomTypeVisibility();
        ModelNumberBox.Clear();
        DescriptionBox.Clear();
        BinBox.Clear();
        NotesBox.Clear();
        if (ShopToolBrandCatalog.UsesBrandPicker(category))
            BrandCombo.Focus();
        else
            BrandBox.Focus();
    }

    private void OnNewEmptyClick(object sender, RoutedEventArgs e)
    {
        // Prompts only when rows exist; any answer other than Yes leaves the list untouched.
        if (_tools.Count > 0 &&
            MessageBox.Show("Clear the current Tool Inventory list? This cannot be undone unless you saved a copy.",
                "Tool Inventory", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            return;

        _tools.Clear();
        ToolsGrid.UnselectAll();
        BrandBox.Clear();
        BrandCustomBox.Clear();
        CustomTypeBox.Clear();
        ModelNumberBox.Clear();
        DescriptionBox.Clear();
        BinBox.Clear();
        NotesBox.Clear();
    }

    private void OnLoadDemoClick(object sender, RoutedEventArgs e)
    {
        if (_tools.Count > 0 &&
            MessageBox.Show("Replace the current list with sample (demo) inventory?",
                "Tool Inventory", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            return;

        LoadDemoSamples(quiet: false);
    }

    private void LoadDemoSamples(bool quiet)
    {
        // Replaces rather than appends: existing rows are cleared, then each sample row is copied
        // into a new entry.
        _tools.Clear();
        foreach (var row in ShopToolSampleData.CreateDemoList())
        {
            _tools.Add(new ShopToolEntry
            {
                Category = row.Category,
                CustomTypeName = row.CustomTypeName,
                Brand = row.Brand,
                ModelNumber = row.ModelNumber,
                Description = row.Description,
                BinLabel = row.BinLabel,
                Notes = row.Notes
            });
        }

        // quiet is true for the automatic first-load fallback and false when the user asked for
        // demo data.
        if (!quiet)
        {
            MessageBox.Show(
                "Loaded demo inventory for display only. Save only if you want to keep them on disk.",
                "Tool Inventory", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    private void OnRemoveClick(object sender, RoutedEventArgs e)
    {
        // Nothing happens when no row is selected.
        if (ToolsGrid.SelectedItem is ShopToolEntry tool)
            _tools.Remove(tool);
    }

    private void OnToolsGridSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignores changes raised before load, while the pickers are still empty, and changes that
        // leave no row selected.
        if (!IsLoaded || ToolsGrid.SelectedItem is not ShopToolEntry tool)
            return;

        // Category is normalized so a stored value maps onto an item in the picker; the custom box
        // text is written after UpdateCustomTypeVisibility, which would otherwise clear it for a
        // non-custom category.
        CategoryCombo.SelectedValue = ShopToolCategories.Normalize(tool.Category);
        RefreshBrandEntry();
        UpdateCustomTypeVisibility();
        CustomTypeBox.Text = tool.CustomTypeName;
        ShopToolBrandPicker.SelectBrand(
            tool.Category,
            BrandCombo,
            BrandBox,
            BrandCustomBox,
            tool.Brand);
        ModelNumberBox.Text = tool.ModelNumber;
        DescriptionBox.Text = tool.Description;
        BinBox.Text = tool.BinLabel;
        NotesBox.Text = tool.Notes;
    }

    private void OnOpenClick(object? sender, RoutedEventArgs e)
    {
        var dlg = new OpenFileDialog
        {
            Title = "Open Tool Inventory",
            Filter = OffcutPersistenceIO.ShopToolsFilter
        };
        // Cancelling the dialog changes nothing.
        if (dlg.ShowDialog() != true)
            return;

        try
        {
            // Confirmation comes after the file is chosen; declining returns from inside the try
            // without loading.
            if (_tools.Count > 0 &&
                MessageBox.Show("Replace the current Tool Inventory list?",
                    "Tool Inventory", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            // _filePath changes only after a successful load, so a failed read keeps the previous
            // save target.
            LoadFromPath(dlg.FileName, quiet: false);
            _filePath = dlg.FileName;
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    private void OnSaveClick(object? sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(_filePath))
        {
            OnSaveAsClick(sender, e);
            return;
        }

        try
        {
            SaveToPath(_filePath);
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    private void OnSaveAsClick(object? sender, RoutedEventArgs e)
    {
        // Suggests a default name; the filter comes from the persistence helper so Open and Save
        // agree on the file type.
        var dlg = new SaveFileDialog
        {
            Title = "Save Tool Inventory",
            Filter = OffcutPersistenceIO.ShopToolsFilter,
            FileName = "shop-tools.woffcut-tools.json"
        };
        if (dlg.ShowDialog() != true)
            return;

        try
        {
            SaveToPath(dlg.FileName);
            // The chosen path becomes the Save target only after the write succeeds.
            _filePath = dlg.FileName;
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    private void LoadFromPath(string path, bool quiet)
    {
        // The file is read in full before the list is cleared, so a read that throws leaves the
        // current rows intact.
        var doc = OffcutPersistenceIO.ReadShopToolsFile(path);
        _tools.Clear();
        foreach (var t in doc.Tools)
            _tools.Add(OffcutPersistenceIO.ToShopToolEntry(t));
        if (!quiet)
            MessageBox.Show($"Loaded {doc.Tools.Count} tool line(s).", "Tool Inventory", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    private void SaveToPath(string path) =>
        OffcutPersistenceIO.WriteShopToolsFile(path, _tools);

    private static void ShowError(Exception ex) =>
        MessageBox.Show(ex.Message, "Tool Inventory", MessageBoxButton.OK, MessageBoxImage.Warning);

    private void PopulateCategoryCombo()
    {
        // One item per picker category, pairing the enum value with its display label; Cordless is
        // preselected.
        var items = ShopToolCategories.PickerItems
            .Select(c => new CategoryComboItem(c, ShopToolCategories.Label(c)))
            .ToList();
        CategoryCombo.ItemsSource = items;
        CategoryCombo.SelectedValue = ShopToolCategory.Cordless;
        RefreshBrandEntry();
        UpdateCustomTypeVisibility();
    }

    private void OnCategoryChanged(object sender, SelectionChangedEventArgs e)
    {
        // Selection events raised while the window is still being built are ignored;
        // PopulateCategoryCombo does the refresh once on load.
        if (!IsLoaded)
            return;
        RefreshBrandEntry();
        UpdateCustomTypeVisibility();
    }

    private void UpdateCustomTypeVisibility()
    {
        // Switching to Custom focuses the type box; switching away clears whatever name was typed.
        var isCustom = ShopToolCategories.IsCustom(ReadSelectedCategory());
        CustomTypeBox.Visibility = isCustom ? Visibility.Visible : Visibility.Collapsed;
        if (isCustom)
            CustomTypeBox.Focus();
        else
            CustomTypeBox.Clear();
    }

    private void OnBrandComboChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!IsLoaded)
            return;
        ShopToolBrandPicker.UpdateCustomVisibility(BrandCombo, BrandCustomBox);
    }

    private void RefreshBrandEntry() =>
        ShopToolBrandPicker.Refresh(
            ReadSelectedCategory(),
            BrandCombo,
            BrandBox,
            BrandCustomBox);

    /// <summary>
    /// Falls back to Cordless when nothing, or a value that is not a category, is selected,
    /// matching the item PopulateCategoryCombo preselects.
    /// </summary>
    private ShopToolCategory ReadSelectedCategory() =>
        CategoryCombo.SelectedValue is ShopToolCategory category
            ? category
            : ShopToolCategory.Cordless;

    /// <summary>
    /// Combo item pairing a category enum value with its display label.
    /// </summary>
    private sealed class CategoryComboItem
    {
        public CategoryComboItem(ShopToolCategory category, string label)
        {
            Category = category;
            Label = label;
        }

        public ShopToolCategory Category { get; }
        public string Label { get; }
    }
}
