/*
 * Root of a job file: a format version that ReadJobFile requires to match CurrentFormatVersion,
 * the job header, and the needed pieces.
 */
using System.Collections.Generic;

namespace Offcut.Logic.Core.Persistence;

/// <summary>Serialized job header + cut needs.</summary>
public sealed class OffcutJobDocument
{
    public const int CurrentFormatVersion = 1;

    public int FormatVersion { get; set; } = CurrentFormatVersion;

    public JobHeader Job { get; set; } = new JobHeader();

    public List<CutPieceNeed> Pieces { get; set; } = new();
}
