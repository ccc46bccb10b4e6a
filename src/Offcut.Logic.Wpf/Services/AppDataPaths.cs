/*
 * Resolves the per-user folder under local application data once, then returns the cached path on
 * every later read.
 */
using System;
using System.IO;

namespace Offcut.Logic.Services;

/// <summary>Per-user application data folder — <c>%LOCALAPPDATA%\OffcutLogic</c>.</summary>
internal static class AppDataPaths
{
    private const string AppFolderName = "OffcutLogic";

    public static string AppDirectory
    {
        get
        {
            if (_appDirectory is not null)
                return _appDirectory;

            var folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                AppFolderName);
            _appDirectory = folder;
            // CreateDirectory does nothing when the folder already exists, so running it here just
            // ensures callers receive a directory that is present.
            Directory.CreateDirectory(folder);
            return _appDirectory;
        }
    }

    private static string? _appDirectory;
}
