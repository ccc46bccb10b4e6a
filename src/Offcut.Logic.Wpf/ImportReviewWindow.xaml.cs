/*
 * Lets the user review the pieces from an imported document and remove some before accepting them.
 * The grid edits clones, so Document.Pieces changes only on Accept, and only then are the
 * survivors cloned back into it. Cancel leaves the document as it was. The notation combo is wired
 * on Loaded, through the shared notation store.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Offcut.Logic.Core;
using Offcut.Logic.Core.Import;
using Offcut.Logic.Services;

namespace Offcut.Logic;

public partial class ImportReviewWindow : Window
{
    private readonly ObservableCollection<CutPieceNeed> _pieces;
    /// <summary>
    /// Stays false until the combo is populated, so the SelectionChanged events raised while
    /// filling it do not write the first item's notation into the global store.
    /// </summary>
    private bool _notationComboReady;

    public LannoTroImportDocument Document { get; }

    public ImportReviewWindow(LannoTroImportDocument document)
    {
        Document = document;
        _pieces = new ObservableCollection<CutPieceNeed>(
            document.Pieces.Select(ClonePiece));

        InitializeComponent();

        SourceLabel.Text = string.IsNullOrWhiteSpace(document.SourceProduct)
            ? "Imported file"
            : document.SourceProduct;

        var job = document.Job;
        var summaryParts = new List<string>();
        if (!string.IsNullOrWhiteSpace(job.JobName))
        {
            summaryParts.Add("Job: " + job.JobName.Trim());
        }

        if (!string.IsNullOrWhiteSpace(job.Customer))
        {
            summaryParts.Add("Customer: " + job.Customer.Trim());
        }

        if (!string.IsNullOrWhiteSpace(job.SiteAddress))
        {
            summaryParts.Add("Site: " + job.SiteAddress.Trim());
        }

        // The optional job fields are skipped when blank, but the report date is always added,
        // written with the full month name. All parts are joined by a middle dot.
        summaryParts.Add($"Date: {job.ReportDate:MMMM d, yyyy}");
        SummaryLabel.Text = string.Join(" · ", summaryParts);

        PreviewGrid.ItemsSource = _pieces;
    }

    private void OnWindowLoaded(object sender, RoutedEventArgs e)
    {
        DimensionNotationUi.PopulateCombo(NotationCombo);
        DimensionNotationUi.SelectCombo(NotationCombo, DimensionNotationStore.Current);
        _notationComboReady = true;
        // Subscribes to a static event, which is why OnClosed unsubscribes; otherwise the store
        // would keep calling into a closed window.
        DimensionNotationStore.Changed += OnGlobalNotationChanged;
    }

    protected override void OnClosed(System.EventArgs e)
    {
        DimensionNotationStore.Changed -= OnGlobalNotationChanged;
        base.OnClosed(e);
    }

    private void OnGlobalNotationChanged()
    {
        if (!_notationComboReady)
        {
            return;
        }

        DimensionNotationUi.SelectCombo(NotationCombo, DimensionNotationStore.Current);
        // Refreshing makes the grid rebuild its rows, so cells formatted through notation
        // converters show the new notation.
        PreviewGrid.Items.Refresh();
    }

    private void OnNotationChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!_notationComboReady
            || !DimensionNotationUi.TryNotationFromComboItem(
                NotationCombo.SelectedItem,
                out var notation))
        {
            return;
        }

        DimensionNotationStore.Set(notation);
        PreviewGrid.Items.Refresh();
    }

    private void OnRemoveSelectedClick(object sender, RoutedEventArgs e)
    {
        // The selection is copied to a list first, because removing rows changes SelectedItems
        // while it is being enumerated.
        var selected = PreviewGrid.SelectedItems.Cast<CutPieceNeed>().ToList();
        if (selected.Count == 0)
        {
            return;
        }

        foreach (var piece in selected)
        {
            _pieces.Remove(piece);
        }
    }

    private void OnAcceptClick(object sender, RoutedEventArgs e)
    {
        // Accepting with zero pieces is refused, and the window stays open so the user can cancel
        // instead.
        if (_pieces.Count == 0)
        {
            MessageBox.Show(
                "No pieces left to import. Remove fewer rows or cancel and fix the export.",
                "Offcut Logic",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
            return;
        }

        // Clear followed by adding clones keeps the caller's list instance while replacing its
        // contents with the surviving rows, in grid order.
        Document.Pieces.Clear();
        foreach (var piece in _pieces)
        {
            Document.Pieces.Add(ClonePiece(piece));
        }

        DialogResult = true;
        Close();
    }

    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    /// <summary>
    /// Copies the listed properties into a new CutPieceNeed, so edits in the grid do not reach the
    /// document's own objects.
    /// </summary>
    private static CutPieceNeed ClonePiece(CutPieceNeed piece)
    {
        return new CutPieceNeed
        {
            Label = piece.Label,
            Kind = piece.Kind,
            Material = piece.Material,
            ThicknessIn = piece.ThicknessIn,
            WidthIn = piece.WidthIn,
            LengthIn = piece.LengthIn,
            Quantity = piece.Quantity,
        };
    }
}
