/*
 * Drives the main window's dimension notation, stock-kind and material pick lists, and the manual
 * add and remove of offcut (rack) lines and job pieces, plus importing job pieces from a file. On
 * load it reads the stored notation, fills the combos and full-sheet lists, and subscribes to the
 * store's change event, unsubscribing when the window closes. A notation choice from the combo,
 * the menu or the store ends in the same steps: select the combo item, check the matching menu
 * item, relabel the size headers and refresh both grids so their rows are redrawn. Any kind or
 * sheet-shop change rebuilds the material lists for both the rack side and the needs side at once.
 * Most selection handlers return early until the window is loaded, because WPF raises selection
 * events while combos are being filled and selected during setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Offcut.Logic.Core;
using Offcut.Logic.Core.Import;
using Offcut.Logic.Core.Materials;
using Offcut.Logic.Materials;
using Offcut.Logic.Services;
using Offcut.Logic.Services.Licensing;

namespace Offcut.Logic
{
    public partial class MainWindow
    {
        /// <summary>
        /// Order matters here: the store is loaded before the combo, labels and grids read Current.
        /// The Changed subscription comes after the initial sync, so that sync does not trigger it.
        /// Because the event is reached through the type name, the window detaches on Closed so the
        /// store does not keep calling a closed window.
        /// </summary>
        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            DimensionNotationStore.Load();
            InitNotationCombo();
            FullSheetSizeUi.Populate(RackFullSheetCombo);
            FullSheetSizeUi.Populate(NeedFullSheetCombo);
            RefreshMaterialPickLists();
            UpdateDimensionLabels();
            DimensionNotationStore.Changed += OnGlobalNotationChanged;
            Closed += (_, _) => DimensionNotationStore.Changed -= OnGlobalNotationChanged;
            RegisterFileShortcuts();
            TryLoadDefaultRack();
            RefreshLicenseStatusLabel();
        }

        /// <summary>
        /// Runs when the notation is changed through the store rather than by this window's own
        /// controls. It does not call Set, because the store already holds the new value.
        /// </summary>
        private void OnGlobalNotationChanged()
        {
            if (!IsLoaded)
                return;
            DimensionNotationUi.SelectCombo(NotationCombo, DimensionNotationStore.Current);
            DimensionNotationUi.SyncMenuChecks(NotationMenuItems, DimensionNotationStore.Current);
            UpdateDimensionLabels();
            RackGrid.Items.Refresh();
            NeedsGrid.Items.Refresh();
        }

        /// <summary>
        /// A new array is built on each read, in the order mixed, millimetres, decimal.
        /// </summary>
        private MenuItem[] NotationMenuItems => new[]
        {
            NotationMenuMixed,
            NotationMenuMm,
            NotationMenuDecimal
        };

        private void InitNotationCombo()
        {
            DimensionNotationUi.PopulateCombo(NotationCombo);
            var current = DimensionNotationStore.Current;
            DimensionNotationUi.SelectCombo(NotationCombo, current);
            DimensionNotationUi.SyncMenuChecks(NotationMenuItems, current);
        }

        private void OnNotationChanged(object sender, SelectionChangedEventArgs e)
        {
            // During InitNotationCombo, selecting the combo item raises this event before load;
            // the guard keeps that from writing the value back to the store.
            if (!IsLoaded || !DimensionNotationUi.TryNotationFromComboItem(NotationCombo.SelectedItem, out var notation))
                return;
            ApplyNotationToUi(notation, syncCombo: true);
        }

        private void OnNotationMenuClick(object sender, RoutedEventArgs e)
        {
            // Ignores senders that are not menu items and menu items that map to no notation.
            if (sender is not MenuItem item || !DimensionNotationUi.TryNotationFromMenuItem(item, out var notation))
                return;
            ApplyNotationToUi(notation, syncCombo: true);
        }

        /// <summary>
        /// Stores the notation first, so UpdateDimensionLabels and the grid refresh read the new
        /// value from DimensionNotationStore.Current. syncCombo decides whether the combo selection
        /// is also moved.
        /// </summary>
        private void ApplyNotationToUi(DimensionNotation notation, bool syncCombo)
        {
            DimensionNotationStore.Set(notation);
            if (syncCombo)
                DimensionNotationUi.SelectCombo(NotationCombo, notation);
            DimensionNotationUi.SyncMenuChecks(NotationMenuItems, notation);

            UpdateDimensionLabels();

            RackGrid.Items.Refresh();
            NeedsGrid.Items.Refresh();
        }

        private void UpdateDimensionLabels()
        {
            // Only Millimeters shows "(mm)". Decimal inches and the default arm, which covers
            // mixed notation and any other value, both show "(in)".
            var sizeLabel = DimensionNotationStore.Current switch
            {
                DimensionNotation.Millimeters => "Thickness × Width × Length (mm)",
                DimensionNotation.DecimalInches => "Thickness × Width × Length (in)",
                _ => "Thickness × Width × Length (in)"
            };

            // All six dimension boxes on both sides share the same hint text.
            var tooltip = InchInput.FormatHint();
            RackDimensionLabel.Text = sizeLabel;
            NeedDimensionLabel.Text = sizeLabel;
            RackThicknessBox.ToolTip = tooltip;
            RackWidthBox.ToolTip = tooltip;
            RackLengthBox.ToolTip = tooltip;
            NeedThicknessBox.ToolTip = tooltip;
            NeedWidthBox.ToolTip = tooltip;
            NeedLengthBox.ToolTip = tooltip;
        }

        private void OnRackFullSheetChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            // Copies the chosen preset sheet size into the rack's width and length boxes.
            FullSheetSizeUi.ApplyToWidthLength(RackFullSheetCombo, RackWidthBox, RackLengthBox);
        }

        private void OnNeedFullSheetChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            FullSheetSizeUi.ApplyToWidthLength(NeedFullSheetCombo, NeedWidthBox, NeedLengthBox);
        }

        private void OnRackKindChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            // All four kind and shop handlers rebuild both sides' lists, not just the side whose
            // combo changed.
            RefreshMaterialPickLists();
        }

        private void OnRackSheetShopChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            RefreshMaterialPickLists();
        }

        private void OnNeedKindChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            RefreshMaterialPickLists();
        }

        private void OnNeedSheetShopChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            RefreshMaterialPickLists();
        }

        private void OnRackMaterialChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check covers selection events raised before this combo has been created.
            // The custom-name box visibility is updated before the preset's thickness is applied.
            if (!IsLoaded || RackMaterialCombo == null)
                return;
            MaterialPicker.UpdateCustomBoxVisibility(RackMaterialCombo, RackMaterialCustomBox);
            MaterialPicker.ApplyPresetToThickness(RackMaterialCombo, RackThicknessBox);
        }

        private void OnNeedMaterialChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded || NeedMaterialCombo == null)
                return;
            MaterialPicker.UpdateCustomBoxVisibility(NeedMaterialCombo, NeedMaterialCustomBox);
            MaterialPicker.ApplyPresetToThickness(NeedMaterialCombo, NeedThicknessBox);
        }

        private void RefreshMaterialPickLists()
        {
            // Both material combos must exist, because both lists are rebuilt together.
            if (RackMaterialCombo == null || NeedMaterialCombo == null)
                return;

            // When nothing is selected, kind falls back to Sheet and shop falls back to Builder.
            // For example, rack kind "Solid" hides the rack's shop and full-sheet rows and lists
            // solid materials.
            var rackKind = TryReadKind(RackKindCombo, out var rk) ? rk : OffcutStockKind.Sheet;
            var needKind = TryReadKind(NeedKindCombo, out var nk) ? nk : OffcutStockKind.Sheet;
            var rackShop = TryReadSheetShop(RackSheetShopCombo, out var rs) ? rs : SheetShopType.Builder;
            var needShop = TryReadSheetShop(NeedSheetShopCombo, out var ns) ? ns : SheetShopType.Builder;
            UpdateSheetShopVisibility(rackKind, RackSheetShopLabel, RackSheetShopCombo);
            UpdateSheetShopVisibility(needKind, NeedSheetShopLabel, NeedSheetShopCombo);
            UpdateFullSheetVisibility(rackKind, RackFullSheetLabel, RackFullSheetCombo);
            UpdateFullSheetVisibility(needKind, NeedFullSheetLabel, NeedFullSheetCombo);

            MaterialPicker.RefreshMaterialList(RackMaterialCombo, rackKind, rackShop);
            MaterialPicker.RefreshMaterialList(NeedMaterialCombo, needKind, needShop);
            // Custom box visibility is rechecked after the rebuild, because rebuilding the list
            // can change the selected item.
            MaterialPicker.UpdateCustomBoxVisibility(RackMaterialCombo, RackMaterialCustomBox);
            MaterialPicker.UpdateCustomBoxVisibility(NeedMaterialCombo, NeedMaterialCustomBox);
        }

        /// <summary>
        /// The shop label and combo are shown only for sheet stock.
        /// </summary>
        private static void UpdateSheetShopVisibility(
            OffcutStockKind kind,
            TextBlock shopLabel,
            ComboBox shopCombo)
        {
            var show = kind == OffcutStockKind.Sheet;
            shopLabel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            shopCombo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The full-sheet preset row is likewise shown only for sheet stock.
        /// </summary>
        private static void UpdateFullSheetVisibility(
            OffcutStockKind kind,
            TextBlock label,
            ComboBox combo)
        {
            var show = kind == OffcutStockKind.Sheet;
            label.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            combo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Only an item whose content is exactly "Cabinet" maps to Cabinet, and any other text maps
        /// to Builder. It returns false, with shop set to Builder, when there is no combo or the
        /// selection is not a ComboBoxItem.
        /// </summary>
        private static bool TryReadSheetShop(ComboBox? combo, out SheetShopType shop)
        {
            shop = SheetShopType.Builder;
            if (combo == null || combo.SelectedItem is not ComboBoxItem item)
                return false;
            shop = item.Content?.ToString() == "Cabinet"
                ? SheetShopType.Cabinet
                : SheetShopType.Builder;
            return true;
        }

        /// <summary>
        /// Checks run in order: kind, then material, then dimensions, then quantity. The first
        /// failure warns and returns, so nothing is added. On success the entry boxes are cleared,
        /// quantity goes back to "1", and kind and material stay as they are, ready for the next
        /// line.
        /// </summary>
        private void OnAddRackClick(object sender, RoutedEventArgs e)
        {
            // If no kind is selected, it returns without any warning.
            if (!TryReadKind(RackKindCombo, out var kind))
                return;

            var material = MaterialPicker.ResolveMaterialName(RackMaterialCombo, RackMaterialCustomBox);
            if (string.IsNullOrWhiteSpace(material))
            {
                ShowInputWarning("Pick a material from the list, or choose Custom and type a name.");
                return;
            }

            // The || chain stops at the first box that fails to parse, and a single warning covers
            // all three boxes.
            if (!InchInput.TryParse(RackThicknessBox.Text, out var th) ||
                !InchInput.TryParse(RackWidthBox.Text, out var w) ||
                !InchInput.TryParse(RackLengthBox.Text, out var len))
            {
                ShowInputWarning("Enter thickness, width, and length in inches (numbers greater than zero).");
                return;
            }

            if (!InchInput.TryParseQuantity(RackQtyBox.Text, out var qty))
            {
                ShowInputWarning("Quantity must be a whole number at least 1.");
                return;
            }

            // _rack is the grid's ItemsSource, so the new line shows up right away.
            _rack.Add(new RackEntry
            {
                Kind = kind,
                Material = material,
                ThicknessIn = th,
                WidthIn = w,
                LengthIn = len,
                Quantity = qty,
                BinLabel = RackBinBox.Text.Trim()
            });
            RackThicknessBox.Clear();
            RackWidthBox.Clear();
            RackLengthBox.Clear();
            RackQtyBox.Text = "1";
            RackBinBox.Clear();
            RackMaterialCustomBox.Clear();
            RackFullSheetCombo.SelectedIndex = 0;
        }

        private void OnRemoveRackClick(object sender, RoutedEventArgs e)
        {
            // Only the single selected row is removed. With no selection, nothing happens.
            if (RackGrid.SelectedItem is RackEntry row)
                _rack.Remove(row);
        }

        /// <summary>
        /// Works like OnAddRackClick, but also takes a piece label, and the job label is recomputed
        /// because it depends on how many pieces there are.
        /// </summary>
        private void OnAddNeedClick(object sender, RoutedEventArgs e)
        {
            if (!TryReadKind(NeedKindCombo, out var kind))
                return;

            var material = MaterialPicker.ResolveMaterialName(NeedMaterialCombo, NeedMaterialCustomBox);
            if (string.IsNullOrWhiteSpace(material))
            {
                ShowInputWarning("Pick a material from the list, or choose Custom and type a name.");
                return;
            }

            if (!InchInput.TryParse(NeedThicknessBox.Text, out var th) ||
                !InchInput.TryParse(NeedWidthBox.Text, out var w) ||
                !InchInput.TryParse(NeedLengthBox.Text, out var len))
            {
                ShowInputWarning("Enter thickness, width, and length in inches (numbers greater than zero).");
                return;
            }

            if (!InchInput.TryParseQuantity(NeedQtyBox.Text, out var qty))
            {
                ShowInputWarning("Quantity must be a whole number at least 1.");
                return;
            }

            _needs.Add(new CutPieceNeed
            {
                Label = NeedLabelBox.Text.Trim(),
                Kind = kind,
                Material = material,
                ThicknessIn = th,
                WidthIn = w,
                LengthIn = len,
                Quantity = qty
            });
            // Example: with an empty job name, the first piece added changes the label from empty
            // to "Manual new job parts".
            UpdateJobLabelFromManualEntry();
            NeedLabelBox.Clear();
            NeedThicknessBox.Clear();
            NeedWidthBox.Clear();
            NeedLengthBox.Clear();
            NeedQtyBox.Text = "1";
            NeedMaterialCustomBox.Clear();
            NeedFullSheetCombo.SelectedIndex = 0;
        }

        private void OnRemoveNeedClick(object sender, RoutedEventArgs e)
        {
            // The job label is recomputed, so removing the last piece under an empty job name
            // blanks it.
            if (NeedsGrid.SelectedItem is CutPieceNeed row)
            {
                _needs.Remove(row);
                UpdateJobLabelFromManualEntry();
            }
        }

        /// <summary>
        /// The file is read first, then shown in a modal review window. Only when that window
        /// returns true are the current pieces replaced, without the confirm prompt used by Open.
        /// Any exception inside the try is shown as a warning box.
        /// </summary>
        private void OnImportClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = "Import job pieces",
                Filter = "LannoTro offcut import (*.wsoffcut.json)|*.wsoffcut.json|JSON (*.json)|*.json"
            };
            if (dlg.ShowDialog() != true)
                return;

            try
            {
                var doc = LannoTroImportReader.ReadFile(dlg.FileName);
                var review = new ImportReviewWindow(doc) { Owner = this };
                if (review.ShowDialog() != true)
                    return;

                // If the review is cancelled, the existing needs and job header stay untouched.
                _needs.Clear();
                foreach (var p in doc.Pieces)
                {
                    _needs.Add(new CutPieceNeed
                    {
                        Label = p.Label,
                        Kind = p.Kind,
                        Material = p.Material,
                        ThicknessIn = p.ThicknessIn,
                        WidthIn = p.WidthIn,
                        LengthIn = p.LengthIn,
                        Quantity = p.Quantity
                    });
                }
                _job = new JobHeader
                {
                    JobName = doc.Job.JobName,
                    SiteAddress = doc.Job.SiteAddress,
                    Customer = doc.Job.Customer,
                    ReportDate = doc.Job.ReportDate
                };
                ManualJobNameBox.Text = _job.JobName.Trim();
                // The stored job path is cleared, so the next Save job opens Save As instead of
                // overwriting a previously opened job file.
                _jobFilePath = null;
                var jobLine = doc.Job;
                var lineCount = doc.Pieces.Count;
                var totalQty = doc.Pieces.Sum(p => p.Quantity);
                // Example: three lines with quantities 2, 1 and 4 and job name "Kitchen" give
                // "Verified import: 3 line(s), 7 pieces — Kitchen — " followed by the source
                // product. A blank job name leaves only the source product.
                var title = string.IsNullOrWhiteSpace(jobLine.JobName)
                    ? doc.SourceProduct
                    : $"{jobLine.JobName.Trim()} — {doc.SourceProduct}";
                JobLabel.Text = $"Verified import: {lineCount} line(s), {totalQty} pieces — {title}";
                // Index 1 is the job-needs tab, since PrintActiveTab treats index 0 as the rack.
                MainTabs.SelectedIndex = 1;
                // Passes a snapshot of the collection, not the live collection itself.
                SyncNeedEntryAfterImport(_needs.ToList());
                if (_needs.Count > 0)
                    NeedsGrid.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    "Offcut Logic — import",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Returns "Job: name" when a name is typed, empty text when there is no name and no
        /// pieces, and "Manual new job parts" otherwise.
        /// </summary>
        private void UpdateJobLabelFromManualEntry()
        {
            var name = ManualJobNameBox.Text.Trim();
            JobLabel.Text = string.IsNullOrEmpty(name)
                ? _needs.Count == 0
                    ? string.Empty
                    : "Manual new job parts"
                : "Job: " + name;
        }

        private static bool TryReadKind(ComboBox? combo, out OffcutStockKind kind)
        {
            kind = OffcutStockKind.Sheet;
            if (combo == null || combo.SelectedItem is not ComboBoxItem item)
                return false;
            // Only content that is exactly "Solid" maps to Solid. Any other selected item maps to
            // Sheet.
            kind = item.Content?.ToString() == "Solid" ? OffcutStockKind.Solid : OffcutStockKind.Sheet;
            return true;
        }

        /// <summary>
        /// Uses the Information icon, unlike import and persistence errors, which use Warning.
        /// </summary>
        private static void ShowInputWarning(string message)
        {
            MessageBox.Show(
                message,
                "Offcut Logic",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }
    }
}
