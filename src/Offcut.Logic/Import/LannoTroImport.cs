/*
 * Reads a JSON import file into a document holding a job header and a list of pieces. It rejects
 * any file whose format version differs from the one this code supports. Property names are
 * matched in camel case, and comments and trailing commas are tolerated.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Offcut.Logic.Core;

namespace Offcut.Logic.Core.Import;

/// <summary>JSON envelope for files exported from lannotro-api.</summary>
public sealed class LannoTroImportDocument
{
    public const int CurrentFormatVersion = 1;

    /// <summary>
    /// Defaults to the current version, so a file with no formatVersion property still passes the
    /// check in ReadFile.
    /// </summary>
    public int FormatVersion { get; set; } = CurrentFormatVersion;

    public string SourceProduct { get; set; } = string.Empty;

    public JobHeader Job { get; set; } = new();

    public List<CutPieceNeed> Pieces { get; set; } = new();
}

public static class LannoTroImportReader
{
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    public static LannoTroImportDocument ReadFile(string path)
    {
        var json = File.ReadAllText(path);
        // Deserialize returns null for the JSON literal null, and that case becomes an
        // InvalidDataException instead of a null return.
        var doc = JsonSerializer.Deserialize<LannoTroImportDocument>(json, Options)
                  ?? throw new InvalidDataException("Import file was empty or invalid.");

        // Only exact equality passes, so both older and newer versions are rejected.
        if (doc.FormatVersion != LannoTroImportDocument.CurrentFormatVersion)
        {
            throw new InvalidDataException(
                $"Unsupported import format version {doc.FormatVersion}. " +
                $"This app expects version {LannoTroImportDocument.CurrentFormatVersion}.");
        }

        return doc;
    }
}
