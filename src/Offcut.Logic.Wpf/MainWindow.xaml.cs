/*
 * Code-behind for the main window. It owns the rack and needs collections bound to the two grids,
 * the job header, and the paths of the rack and job files last opened or saved. Open and save
 * handlers go through OffcutPersistenceIO, ask before replacing a non-empty list, and show
 * failures in a warning box. Save with no remembered path falls through to Save As. Selecting a
 * needs-grid row copies that piece into the Add Piece entry row, and a flag makes grid selection
 * changes be ignored while that copy runs. It also registers Ctrl+S and Ctrl+P, prints whichever
 * tab is active, and keeps one shop tools window that it reuses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Offcut.Logic.Core;
using Offcut.Logic.Core.Import;
using Offcut.Logic.Core.Materials;
using Offcut.Logic.Core.Persistence;
using Offcut.Logic.Materials;
using Offcut.Logic.Services;
using Offcut.Logic.Services.Licensing;

namespace Offcut.Logic
{
    /// <summary>
    /// Main offcut finder: stock on hand vs pieces to cut, with optional job header.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Replaced whole on job load or import. JobName is overwritten from the name box before
        /// saving or printing.
        /// </summary>
        private JobHeader _job = new();
        /// <summary>
        /// Bound to the grids in the constructor, so adding or removing items updates the grids
        /// directly.
        /// </summary>
        private readonly ObservableCollection<RackEntry> _rack = new();
        private readonly ObservableCollection<CutPieceNeed> _needs = new();
        /// <summary>
        /// True only while SyncNeedEntryFromPiece runs. It is reset in a finally block.
        /// </summary>
        private bool _syncingNeedEntry;
        /// <summary>
        /// A null path means there is no file yet, so Save goes to Save As.
        /// </summary>
        private string? _rackFilePath;
        private string? _jobFilePath;

        public MainWindow()
        {
            InitializeComponent();
            // Binding must come after InitializeComponent, because the grids do not exist before
            // it.
            RackGrid.ItemsSource = _rack;
            NeedsGrid.ItemsSource = _needs;
        }

        private void RefreshLicenseStatusLabel()
        {
            if (LicenseStatusLabel == null)
                return;
            // Initialize runs on every refresh, including after the help window closes.
            LicenseService.Instance.Initialize();
            LicenseStatusLabel.Text = LicenseService.Instance.GetStatusUiText();
        }

        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            var window = new HelpWindow { Owner = this };
            window.ShowDialog();
            RefreshLicenseStatusLabel();
        }

        private void OnNeedsGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded || _syncingNeedEntry)
                return;
            // A null selection, or any item that is not a CutPieceNeed, leaves the entry row as it
            // is.
            if (NeedsGrid.SelectedItem is not CutPieceNeed piece)
                return;
            SyncNeedEntryFromPiece(piece, fillSizes: true);
        }

        private void SyncNeedEntryAfterImport(IReadOnlyList<CutPieceNeed> pieces)
        {
            if (pieces.Count == 0)
                return;

            // Materials are grouped case-insensitively. The group with the largest total quantity
            // wins, and ties go to the group with more lines. Example: "oak" at 3+2 over two lines
            // beats "Oak" alone? No: "oak" and "Oak" form one group; "Oak" at 3+2 over two lines
            // beats "Birch" at 5 on one line.
            var preferred = pieces
                .GroupBy(p => p.Material, StringComparer.OrdinalIgnoreCase)
                .OrderByDescending(g => g.Sum(x => x.Quantity))
                .ThenByDescending(g => g.Count())
                .First();
            // fillSizes false copies only kind, shop, material and thickness, leaving label,
            // width, length and quantity blank.
            SyncNeedEntryFromPiece(preferred.First(), fillSizes: false);

            JobNeedsHintText.Text =
                "Grid is your verified import. The Add Piece row below follows the selected grid row (click a row to match material).";
        }

        /// <summary>
        /// Index 0 of the kind combo is Sheet and index 1 is Solid, and index 0 of the shop combo
        /// is Builder and index 1 is Cabinet. These must stay in step with the combo contents that
        /// TryReadKind and TryReadSheetShop read. Dimensions are formatted in the current notation.
        /// </summary>
        private void SyncNeedEntryFromPiece(CutPieceNeed piece, bool fillSizes)
        {
            if (NeedKindCombo == null || NeedMaterialCombo == null)
                return;

            _syncingNeedEntry = true;
            try
            {
                NeedKindCombo.SelectedIndex = piece.Kind == OffcutStockKind.Solid ? 1 : 0;
                var shop = MaterialPicker.InferSheetShop(piece.Material, piece.Kind);
                if (NeedSheetShopCombo != null)
                    NeedSheetShopCombo.SelectedIndex = shop == SheetShopType.Cabinet ? 1 : 0;
                if (NeedSheetShopLabel != null && NeedSheetShopCombo != null)
                    UpdateSheetShopVisibility(piece.Kind, NeedSheetShopLabel, NeedSheetShopCombo);
                if (NeedFullSheetLabel != null && NeedFullSheetCombo != null)
                    UpdateFullSheetVisibility(piece.Kind, NeedFullSheetLabel, NeedFullSheetCombo);
                MaterialPicker.RefreshMaterialList(NeedMaterialCombo, piece.Kind, shop, piece.Material);
                MaterialPicker.ApplyMaterialSelection(NeedMaterialCombo, NeedMaterialCustomBox, piece.Material);
                // Thickness is filled whatever fillSizes is, since it goes with the material.
                NeedThicknessBox.Text = DimensionConvert.Format(piece.ThicknessIn, DimensionNotationStore.Current);

                if (fillSizes)
                {
                    NeedLabelBox.Text = piece.Label;
                    NeedWidthBox.Text = DimensionConvert.Format(piece.WidthIn, DimensionNotationStore.Current);
                    NeedLengthBox.Text = DimensionConvert.Format(piece.LengthIn, DimensionNotationStore.Current);
                    NeedQtyBox.Text = piece.Quantity.ToString();
                }
            }
            finally
            {
                _syncingNeedEntry = false;
            }
        }

        private void RegisterFileShortcuts()
        {
            var saveJob = new RoutedUICommand("Save job", "Save job", typeof(MainWindow));
            // Ctrl+S saves the job, not the rack. The handler passes a null sender, which the save
            // path never reads.
            CommandBindings.Add(new CommandBinding(saveJob, (_, _) => OnSaveJobClick(null!, new RoutedEventArgs())));
            InputBindings.Add(new KeyBinding(saveJob, Key.S, ModifierKeys.Control));

            // Ctrl+P is routed through the standard Print command and marked handled.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, (_, e) =>
            {
                PrintActiveTab();
                e.Handled = true;
            }));
            InputBindings.Add(new KeyBinding(ApplicationCommands.Print, Key.P, ModifierKeys.Control));
        }

        /// <summary>
        /// Runs quietly: a missing file does nothing, and any read error is swallowed without
        /// remembering the path.
        /// </summary>
        private void TryLoadDefaultRack()
        {
            var path = OffcutPersistenceIO.DefaultRackPath();
            if (!File.Exists(path))
                return;
            try
            {
                LoadRackFromPath(path, quiet: true);
                // The path is remembered only after a successful load.
                _rackFilePath = path;
            }
            catch
            {
                // Ignore bad auto-load; user can open manually.
            }
        }

        private void OnOpenRackClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = "Open Offcuts",
                Filter = OffcutPersistenceIO.RackFilter
            };
            if (dlg.ShowDialog() != true)
                return;
            try
            {
                // The confirm prompt appears only after a file is chosen. Answering No leaves both
                // the rack and the path unchanged.
                if (!ConfirmReplaceIfNeeded(_rack.Count > 0, "replace the current offcuts list"))
                    return;
                LoadRackFromPath(dlg.FileName, quiet: false);
                _rackFilePath = dlg.FileName;
            }
            catch (Exception ex)
            {
                ShowPersistenceError("offcuts", ex);
            }
        }

        private void OnSaveRackClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_rackFilePath))
            {
                OnSaveRackAsClick(sender, e);
                return;
            }

            try
            {
                SaveRackToPath(_rackFilePath);
            }
            catch (Exception ex)
            {
                ShowPersistenceError("offcuts", ex);
            }
        }

        private void OnSaveRackAsClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Title = "Save Offcuts",
                Filter = OffcutPersistenceIO.RackFilter,
                FileName = "shop-offcuts.woffcut-rack.json"
            };
            if (dlg.ShowDialog() != true)
                return;
            try
            {
                SaveRackToPath(dlg.FileName);
                _rackFilePath = dlg.FileName;
            }
            catch (Exception ex)
            {
                ShowPersistenceError("offcuts", ex);
            }
        }

        private void OnOpenJobClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = "Open New Job Parts",
                Filter = OffcutPersistenceIO.JobFilter
            };
            if (dlg.ShowDialog() != true)
                return;
            try
            {
                if (!ConfirmReplaceIfNeeded(_needs.Count > 0, "replace the current new job parts list"))
                    return;
                LoadJobFromPath(dlg.FileName);
                _jobFilePath = dlg.FileName;
            }
            catch (Exception ex)
            {
                ShowPersistenceError("new job parts", ex);
            }
        }

        private void OnSaveJobClick(object sender, RoutedEventArgs e)
        {
            // The typed name is copied into the header before either branch, so both save paths
            // write it.
            SyncJobNameFromUi();
            if (string.IsNullOrEmpty(_jobFilePath))
            {
                OnSaveJobAsClick(sender, e);
                return;
            }

            try
            {
                SaveJobToPath(_jobFilePath);
            }
            catch (Exception ex)
            {
                ShowPersistenceError("new job parts", ex);
            }
        }

        private void OnSaveJobAsClick(object sender, RoutedEventArgs e)
        {
            SyncJobNameFromUi();
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Title = "Save New Job Parts",
                Filter = OffcutPersistenceIO.JobFilter,
                FileName = string.IsNullOrWhiteSpace(_job.JobName)
                    ? "job-needs.woffcut-job.json"
                    : SanitizeFileName(_job.JobName) + ".woffcut-job.json"
            };
            if (dlg.ShowDialog() != true)
                return;
            try
            {
                SaveJobToPath(dlg.FileName);
                _jobFilePath = dlg.FileName;
            }
            catch (Exception ex)
            {
                ShowPersistenceError("new job parts", ex);
            }
        }

        private void OnPrintClick(object sender, RoutedEventArgs e) =>
            PrintActiveTab();

        private void PrintActiveTab()
        {
            // Tab 0 prints the rack. Any other tab prints the job header and pieces, after syncing
            // the name.
            if (MainTabs.SelectedIndex == 0)
            {
                OffcutPrintService.PrintRack(this, _rack.ToList());
            }
            else
            {
                SyncJobNameFromUi();
                OffcutPrintService.PrintJobNeeds(this, _job, _needs.ToList());
            }
        }

        private void LoadRackFromPath(string path, bool quiet)
        {
            // The file is read before the list is cleared, so a read failure leaves the current
            // rack intact.
            var doc = OffcutPersistenceIO.ReadRackFile(path);
            _rack.Clear();
            foreach (var line in doc.Entries)
                _rack.Add(OffcutPersistenceIO.ToRackEntry(line));
            if (!quiet)
            {
                MessageBox.Show(
                    $"Loaded {doc.Entries.Count} offcut line(s).",
                    "Offcut Logic",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
        }

        private void SaveRackToPath(string path)
        {
            OffcutPersistenceIO.WriteRackFile(path, _rack);
        }

        private void LoadJobFromPath(string path)
        {
            var doc = OffcutPersistenceIO.ReadJobFile(path);
            // Takes the header object from the file as is, then switches to the job tab and always
            // reports the line count.
            _job = doc.Job;
            ManualJobNameBox.Text = _job.JobName;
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
            UpdateJobLabelFromManualEntry();
            MainTabs.SelectedIndex = 1;
            MessageBox.Show(
                $"Loaded job with {doc.Pieces.Count} line(s).",
                "Offcut Logic",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        private void SaveJobToPath(string path)
        {
            OffcutPersistenceIO.WriteJobFile(path, _job, _needs);
        }

        private void SyncJobNameFromUi()
        {
            _job.JobName = ManualJobNameBox.Text.Trim();
        }

        private static bool ConfirmReplaceIfNeeded(bool hasData, string action)
        {
            // With no existing data, it proceeds without asking.
            if (!hasData)
                return true;
            var r = MessageBox.Show(
                $"This will {action}. Continue?",
                "Offcut Logic",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            return r == MessageBoxResult.Yes;
        }

        private static void ShowPersistenceError(string kind, Exception ex)
        {
            MessageBox.Show(
                ex.Message,
                $"Offcut Logic — {kind}",
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        private static string SanitizeFileName(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            // Trims the name, then replaces each invalid file-name character with '_'. For
            // example, "Bench: A/B" becomes "Bench_ A_B". A name that ends up blank becomes
            // "job-needs".
            var chars = name.Trim().Select(ch => invalid.Contains(ch) ? '_' : ch).ToArray();
            var s = new string(chars);
            return string.IsNullOrWhiteSpace(s) ? "job-needs" : s;
        }

        /// <summary>
        /// Null until first shown, and set back to null when that window closes.
        /// </summary>
        private ShopToolsWindow? _shopToolsWindow;

        private void OnShopToolsClick(object sender, RoutedEventArgs e)
        {
            ShowShopToolsWindow();
        }

        private void OnOpenShopToolsClick(object sender, RoutedEventArgs e)
        {
            ShowShopToolsWindow().OpenFromMainWindow();
        }

        private void OnSaveShopToolsClick(object sender, RoutedEventArgs e)
        {
            ShowShopToolsWindow().SaveFromMainWindow();
        }

        private ShopToolsWindow ShowShopToolsWindow()
        {
            // An open window is activated and reused. Otherwise a new modeless one is created, and
            // its Closed handler clears the field so the next call builds a fresh one.
            if (_shopToolsWindow is { IsLoaded: true })
            {
                _shopToolsWindow.Activate();
                return _shopToolsWindow;
            }

            _shopToolsWindow = new ShopToolsWindow { Owner = this };
            _shopToolsWindow.Closed += (_, _) => _shopToolsWindow = null;
            _shopToolsWindow.Show();
            return _shopToolsWindow;
        }
    }
}
