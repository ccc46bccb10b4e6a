/*
 * Reads and writes the three JSON file types (rack, job and tool inventory) and maps between live
 * objects and their on-disk records. Each Read method deserializes with the shared
 * OffcutPersistenceJson options. It throws InvalidDataException if the result is null or its
 * format version differs from the document's CurrentFormatVersion. Each Write method builds a new
 * document from the given items, creates the target folder when the path names one, and overwrites
 * the file. Rack and tool reads return records, which ToRackEntry and ToShopToolEntry convert to
 * live objects while repairing an empty Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Offcut.Logic.Core.Persistence;

/// <summary>
/// Offcut Logic file I/O — portable JSON paths for native file dialogs.
/// </summary>
public static class OffcutPersistenceIO
{
    /// <summary>
    /// Each filter is description and pattern pairs separated by '|', the format that Windows file
    /// dialogs take.
    /// </summary>
    public const string RackFilter =
        "Offcut Logic offcuts (*.woffcut-rack.json)|*.woffcut-rack.json|JSON (*.json)|*.json";

    public const string JobFilter =
        "Offcut Logic new job parts (*.woffcut-job.json)|*.woffcut-job.json|JSON (*.json)|*.json";

    public const string ShopToolsFilter =
        "Tool Inventory (*.woffcut-tools.json)|*.woffcut-tools.json|JSON (*.json)|*.json";

    /// <summary>
    /// Both default paths sit in an OffcutLogic folder under the user's local application data. The
    /// folder is not created here; the Write methods create it.
    /// </summary>
    public static string DefaultRackPath()
    {
        var dir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "OffcutLogic");
        return Path.Combine(dir, "rack.woffcut-rack.json");
    }

    public static string DefaultShopToolsPath()
    {
        var dir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "OffcutLogic");
        return Path.Combine(dir, "shop-tools.woffcut-tools.json");
    }

    public static OffcutRackDocument ReadRackFile(string path)
    {
        var json = File.ReadAllText(path);
        // Deserialize returns null only when the file holds the JSON literal null. Malformed JSON
        // throws JsonException instead, and file errors come from File.ReadAllText.
        var doc = JsonSerializer.Deserialize<OffcutRackDocument>(json, OffcutPersistenceJson.Options)
                  ?? throw new InvalidDataException("Rack file was empty or invalid.");
        // No migration is attempted: any version other than the current one, older or newer, is
        // refused.
        if (doc.FormatVersion != OffcutRackDocument.CurrentFormatVersion)
        {
            throw new InvalidDataException(
                $"Unsupported rack format version {doc.FormatVersion}. " +
                $"This app expects version {OffcutRackDocument.CurrentFormatVersion}.");
        }

        return doc;
    }

    public static void WriteRackFile(string path, IEnumerable<RackEntry> entries)
    {
        var doc = new OffcutRackDocument
        {
            Entries = entries.Select(ToRecord).ToList()
        };
        var dir = Path.GetDirectoryName(path);
        // A bare file name has no directory part, so no folder is created and the file is written
        // relative to the current directory.
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }

        var json = JsonSerializer.Serialize(doc, OffcutPersistenceJson.Options);
        File.WriteAllText(path, json);
    }

    public static OffcutJobDocument ReadJobFile(string path)
    {
        var json = File.ReadAllText(path);
        var doc = JsonSerializer.Deserialize<OffcutJobDocument>(json, OffcutPersistenceJson.Options)
                  ?? throw new InvalidDataException("Job file was empty or invalid.");
        if (doc.FormatVersion != OffcutJobDocument.CurrentFormatVersion)
        {
            throw new InvalidDataException(
                $"Unsupported job format version {doc.FormatVersion}. " +
                $"This app expects version {OffcutJobDocument.CurrentFormatVersion}.");
        }

        return doc;
    }

    public static void WriteJobFile(
        string path,
        JobHeader job,
        IEnumerable<CutPieceNeed> pieces)
    {
        // The header and pieces are copied into new objects, so the document is a snapshot of the
        // values passed in.
        var doc = new OffcutJobDocument
        {
            Job = CloneJob(job),
            Pieces = pieces.Select(ClonePiece).ToList()
        };
        var dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }

        var json = JsonSerializer.Serialize(doc, OffcutPersistenceJson.Options);
        File.WriteAllText(path, json);
    }

    /// <summary>
    /// An empty Guid, as left when the id is missing from the JSON, is replaced with a new one, and
    /// a default AddedOn becomes today's date. All other fields, including Quantity and the
    /// dimensions, are copied without checks.
    /// </summary>
    public static RackEntry ToRackEntry(OffcutRackEntryRecord record) => new()
    {
        Id = record.Id == Guid.Empty ? Guid.NewGuid() : record.Id,
        Kind = record.Kind,
        Material = record.Material,
        ThicknessIn = record.ThicknessIn,
        WidthIn = record.WidthIn,
        LengthIn = record.LengthIn,
        Quantity = record.Quantity,
        BinLabel = record.BinLabel,
        SourceJob = record.SourceJob,
        AddedOn = record.AddedOn == default ? DateOnly.FromDateTime(DateTime.Today) : record.AddedOn
    };

    private static OffcutRackEntryRecord ToRecord(RackEntry entry) => new()
    {
        Id = entry.Id,
        Kind = entry.Kind,
        Material = entry.Material,
        ThicknessIn = entry.ThicknessIn,
        WidthIn = entry.WidthIn,
        LengthIn = entry.LengthIn,
        Quantity = entry.Quantity,
        BinLabel = entry.BinLabel,
        SourceJob = entry.SourceJob,
        AddedOn = entry.AddedOn
    };

    private static JobHeader CloneJob(JobHeader job) => new()
    {
        JobName = job.JobName,
        SiteAddress = job.SiteAddress,
        Customer = job.Customer,
        ReportDate = job.ReportDate
    };

    /// <summary>
    /// Only these seven properties are copied, so only they reach the job file.
    /// </summary>
    private static CutPieceNeed ClonePiece(CutPieceNeed piece) => new()
    {
        Label = piece.Label,
        Kind = piece.Kind,
        Material = piece.Material,
        ThicknessIn = piece.ThicknessIn,
        WidthIn = piece.WidthIn,
        LengthIn = piece.LengthIn,
        Quantity = piece.Quantity
    };

    public static OffcutShopToolsDocument ReadShopToolsFile(string path)
    {
        var json = File.ReadAllText(path);
        var doc = JsonSerializer.Deserialize<OffcutShopToolsDocument>(json, OffcutPersistenceJson.Options)
                  ?? throw new InvalidDataException("Tool Inventory file was empty or invalid.");
        if (doc.FormatVersion != OffcutShopToolsDocument.CurrentFormatVersion)
        {
            throw new InvalidDataException(
                $"Unsupported Tool Inventory format version {doc.FormatVersion}. " +
                $"This app expects version {OffcutShopToolsDocument.CurrentFormatVersion}.");
        }

        return doc;
    }

    public static void WriteShopToolsFile(string path, IEnumerable<ShopToolEntry> tools)
    {
        var doc = new OffcutShopToolsDocument
        {
            Tools = tools.Select(ToShopToolRecord).ToList()
        };
        var dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }

        var json = JsonSerializer.Serialize(doc, OffcutPersistenceJson.Options);
        File.WriteAllText(path, json);
    }

    /// <summary>
    /// The string enum converter also accepts integers, so an undefined category number can arrive
    /// here; it falls back to HandTools. Electric is then normalized to Cordless.
    /// </summary>
    public static ShopToolEntry ToShopToolEntry(ShopToolRecord record) => new()
    {
        Id = record.Id == Guid.Empty ? Guid.NewGuid() : record.Id,
        Category = ShopToolCategories.Normalize(
            Enum.IsDefined(typeof(ShopToolCategory), record.Category)
                ? record.Category
                : ShopToolCategory.HandTools),
        CustomTypeName = record.CustomTypeName,
        Brand = record.Brand,
        ModelNumber = record.ModelNumber,
        Description = record.Description,
        BinLabel = record.BinLabel,
        Notes = record.Notes
    };

    /// <summary>
    /// Category is written as stored, without normalizing.
    /// </summary>
    private static ShopToolRecord ToShopToolRecord(ShopToolEntry entry) => new()
    {
        Id = entry.Id,
        Category = entry.Category,
        CustomTypeName = entry.CustomTypeName,
        Brand = entry.Brand,
        ModelNumber = entry.ModelNumber,
        Description = entry.Description,
        BinLabel = entry.BinLabel,
        Notes = entry.Notes
    };
}
