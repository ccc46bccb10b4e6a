/*
 * Turns offcut rack entries or new-job piece needs into rows of strings, formats their dimensions
 * in the current notation, and sends the rows through one shared printing path. The first row is
 * always the column header. PrintTable stops when there is nothing but that header, shows the
 * print dialog, and asks for landscape both before and after it. It then has BuildDocument lay the
 * rows out as absolutely positioned text on fixed pages, starting a new page whenever the next row
 * would cross the bottom margin. The title appears only on the first page and the footer only on
 * the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Offcut.Logic.Core;
using Offcut.Logic.Services;

namespace Offcut.Logic;

/// <summary>Prints the current on-screen table (vector text, not a bitmap screen copy). Landscape when the driver supports it.</summary>
public static class OffcutPrintService
{
    /// <summary>
    /// Page geometry is in WPF device-independent units of 1/96 inch, so 36 is a half-inch margin.
    /// Every row takes a fixed 18 units whatever its text.
    /// </summary>
    private const double PageMargin = 36;
    private const double RowHeight = 18;
    private const double HeaderFont = 16;
    private const double BodyFont = 11;

    public static void PrintRack(Window? owner, IReadOnlyList<RackEntry> entries)
    {
        var notation = DimensionNotationStore.Current;
        var unitLabel = DimensionConvert.Label(notation);
        // This header must stay the first row. PrintTable treats a list holding only this row as
        // empty, and BuildDocument takes the column count from it and bolds it.
        var rows = new List<string[]> { new[] { "Kind", "Material", "Thickness", "Width", "Length", "Qty", "Bin" } };
        foreach (var entry in entries)
        {
            rows.Add(new[]
            {
                entry.Kind.ToString(),
                entry.Material,
                FormatDim(entry.ThicknessIn, notation),
                FormatDim(entry.WidthIn, notation),
                FormatDim(entry.LengthIn, notation),
                entry.Quantity.ToString(),
                entry.BinLabel,
            });
        }

        PrintTable(
            owner,
            "Offcut Logic — Offcuts",
            $"Offcuts — {entries.Count} line(s) — dimensions: {unitLabel}",
            rows);
    }

    public static void PrintJobNeeds(Window? owner, JobHeader job, IReadOnlyList<CutPieceNeed> pieces)
    {
        var notation = DimensionNotationStore.Current;
        var unitLabel = DimensionConvert.Label(notation);
        var jobParts = new List<string>();
        if (!string.IsNullOrWhiteSpace(job.JobName)) jobParts.Add(job.JobName.Trim());
        if (!string.IsNullOrWhiteSpace(job.Customer)) jobParts.Add(job.Customer.Trim());
        if (!string.IsNullOrWhiteSpace(job.SiteAddress)) jobParts.Add(job.SiteAddress.Trim());
        // For example, a job named "Smith Kitchen" with customer " Jones " gives "Smith Kitchen ·
        // Jones". If all three fields are blank, the fallback title is used.
        var heading = jobParts.Count == 0
            ? "New Job Parts"
            : string.Join(" · ", jobParts);
        var totalQty = pieces.Sum(p => p.Quantity);
        var subhead = $"{pieces.Count} line(s), {totalQty} pieces — {job.ReportDate:MMMM d, yyyy} — dimensions: {unitLabel}";

        var rows = new List<string[]> { new[] { "Label", "Kind", "Material", "Thickness", "Width", "Length", "Qty" } };
        foreach (var need in pieces)
        {
            rows.Add(new[]
            {
                need.Label,
                need.Kind.ToString(),
                need.Material,
                FormatDim(need.ThicknessIn, notation),
                FormatDim(need.WidthIn, notation),
                FormatDim(need.LengthIn, notation),
                need.Quantity.ToString(),
            });
        }

        PrintTable(owner, "Offcut Logic — New Job Parts", $"{heading} — {subhead}", rows);
    }

    /// <summary>
    /// Zero or negative sizes print as an empty cell rather than as a formatted zero.
    /// </summary>
    private static string FormatDim(double inches, DimensionNotation notation) =>
        inches <= 0 ? string.Empty : DimensionConvert.Format(inches, notation);

    private static void PrintTable(Window? owner, string documentName, string heading, IReadOnlyList<string[]> rows)
    {
        if (rows.Count <= 1)
        {
            MessageBox.Show("Nothing to print on this tab.", "Offcut Logic", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        var dialog = new PrintDialog();
        TrySetLandscape(dialog);
        if (dialog.ShowDialog() != true)
            return;

        // Reapply after the dialog — driver changes (color, quality) can reset orientation.
        TrySetLandscape(dialog);

        var width = dialog.PrintableAreaWidth;
        var height = dialog.PrintableAreaHeight;
        if (width <= 0 || height <= 0)
        {
            // This fallback is 11 x 8.5 inches at 96 units per inch, which is 1056 x 816, a letter
            // page in landscape.
            width = 11.0 * 96.0;
            height = 8.5 * 96.0;
        }

        var document = BuildDocument(heading, rows, width, height);
        dialog.PrintDocument(document.DocumentPaginator, documentName);
    }

    private static void TrySetLandscape(PrintDialog dialog)
    {
        try
        {
            dialog.PrintTicket.PageOrientation = PageOrientation.Landscape;
        }
        catch
        {
            // Some virtual printers ignore tickets.
        }
    }

    private static FixedDocument BuildDocument(string heading, IReadOnlyList<string[]> rows, double pageWidth, double pageHeight)
    {
        // The floor of 200 keeps column widths positive on very small pages. For example, 1056
        // wide minus two 36 margins leaves 984, so seven columns are about 140.6 each.
        var usableWidth = Math.Max(200, pageWidth - PageMargin * 2);
        var usableHeight = Math.Max(200, pageHeight - PageMargin * 2);
        var cols = rows[0].Length;
        var colWidth = usableWidth / cols;

        var doc = new FixedDocument();
        var page = new FixedPage { Width = pageWidth, Height = pageHeight };
        var canvas = new Canvas { Width = pageWidth, Height = pageHeight };

        var y = PageMargin;
        var title = new TextBlock { Text = heading, FontSize = HeaderFont, FontWeight = FontWeights.SemiBold, Width = usableWidth, TextWrapping = TextWrapping.Wrap };
        canvas.Children.Add(title);
        Canvas.SetLeft(title, PageMargin);
        Canvas.SetTop(title, y);
        // The title can wrap, so its real height is measured before the table starts, plus a
        // 12-unit gap.
        y += MeasureHeight(title, usableWidth) + 12;

        for (var r = 0; r < rows.Count; r++)
        {
            // With an 816-high page, the usable height is 744 and the bottom limit is 780. A row
            // is placed only if y + 18 <= 780. Otherwise the current canvas becomes a finished
            // page and y returns to the top margin. The header row is not repeated on later pages.
            if (y + RowHeight > PageMargin + usableHeight)
            {
                page.Children.Add(canvas);
                var content = new PageContent();
                content.Child = page;
                doc.Pages.Add(content);
                page = new FixedPage { Width = pageWidth, Height = pageHeight };
                canvas = new Canvas { Width = pageWidth, Height = pageHeight };
                y = PageMargin;
            }

            var row = rows[r];
            var bold = r == 0;
            for (var c = 0; c < cols; c++)
            {
                var cell = new TextBlock
                {
                    Text = c < row.Length ? row[c] : string.Empty,
                    FontSize = BodyFont,
                    FontWeight = bold ? FontWeights.SemiBold : FontWeights.Normal,
                    Width = colWidth - 4,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                };
                canvas.Children.Add(cell);
                Canvas.SetLeft(cell, PageMargin + c * colWidth);
                Canvas.SetTop(cell, y);
            }

            y += RowHeight;
        }

        // Only the final canvas gets the footer, placed 14 units above the bottom margin.
        var footer = new TextBlock { Text = "Offcut Logic — verify sizes on site.", FontSize = 9, Foreground = Brushes.Gray, Width = usableWidth };
        canvas.Children.Add(footer);
        Canvas.SetLeft(footer, PageMargin);
        Canvas.SetTop(footer, pageHeight - PageMargin - 14);

        page.Children.Add(canvas);
        var lastPage = new PageContent();
        lastPage.Child = page;
        doc.Pages.Add(lastPage);

        return doc;
    }

    private static double MeasureHeight(TextBlock block, double width)
    {
        // Measuring with unlimited height makes DesiredSize report the full height of the wrapped
        // lines at the given width.
        block.Measure(new Size(width, double.PositiveInfinity));
        return block.DesiredSize.Height;
    }
}
