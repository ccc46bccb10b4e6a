/*
 * Root of a rack file; ReadRackFile rejects any FormatVersion other than CurrentFormatVersion.
 */
using System.Collections.Generic;

namespace Offcut.Logic.Core.Persistence;

/// <summary>Offcut rack file: {"formatVersion":1,"entries":[...]}</summary>
public sealed class OffcutRackDocument
{
    public const int CurrentFormatVersion = 1;

    public int FormatVersion { get; set; } = CurrentFormatVersion;

    public List<OffcutRackEntryRecord> Entries { get; set; } = new();
}
