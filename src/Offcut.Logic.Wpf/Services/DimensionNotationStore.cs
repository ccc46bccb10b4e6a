/*
 * Holds the dimension notation shown to the user, starting at mixed fractions, reading a saved
 * choice from a small JSON file on Load and writing it back whenever Set changes it. Set raises
 * Changed only after saving, so listeners read the new Current. Load and Save swallow every error
 * and leave the in-memory value in place.
 */
using System;
using System.IO;
using System.Text.Json;
using Offcut.Logic.Core;

namespace Offcut.Logic.Services;

/// <summary>Local display preference for dimension notation (inch fractions default).</summary>
public static class DimensionNotationStore
{
    private static readonly JsonSerializerOptions JsonOpt = new() { PropertyNameCaseInsensitive = true };

    public static DimensionNotation Current { get; private set; } = DimensionNotation.MixedFractions;

    public static event Action? Changed;

    public static void Load()
    {
        try
        {
            var path = StorePath();
            if (!File.Exists(path))
                return;
            var json = File.ReadAllText(path);
            var dto = JsonSerializer.Deserialize<NotationDto>(json, JsonOpt);
            // A JSON null gives a null dto, and a number outside the enum fails IsDefined, so
            // either case keeps the current value.
            if (dto != null && Enum.IsDefined(typeof(DimensionNotation), dto.Notation))
                Current = dto.Notation;
        }
        catch
        {
            // Keep default.
        }
    }

    public static void Set(DimensionNotation notation)
    {
        // Setting the value already held writes nothing and raises no event.
        if (Current == notation)
            return;
        Current = notation;
        Save();
        Changed?.Invoke();
    }

    private static void Save()
    {
        try
        {
            var path = StorePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            var json = JsonSerializer.Serialize(new NotationDto { Notation = Current }, JsonOpt);
            File.WriteAllText(path, json);
        }
        catch
        {
            // Best effort.
        }
    }

    private static string StorePath()
    {
        var dir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "OffcutLogic");
        return Path.Combine(dir, "dimension-notation.json");
    }

    private sealed class NotationDto
    {
        public DimensionNotation Notation { get; set; }
    }
}
