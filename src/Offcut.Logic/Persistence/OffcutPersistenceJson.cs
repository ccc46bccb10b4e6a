/*
 * Serializer settings shared by every read and write in OffcutPersistenceIO: camelCase names and
 * enum strings, indented output, and comments and trailing commas allowed on read.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Offcut.Logic.Core.Persistence;

internal static class OffcutPersistenceJson
{
    internal static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) }
    };
}
