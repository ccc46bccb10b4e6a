/*
 * Root of a tool inventory file; ReadShopToolsFile rejects any FormatVersion other than
 * CurrentFormatVersion.
 */
using System.Collections.Generic;

namespace Offcut.Logic.Core.Persistence;

/// <summary>Tool Inventory file: {"formatVersion":1,"tools":[...]}</summary>
public sealed class OffcutShopToolsDocument
{
    public const int CurrentFormatVersion = 1;

    public int FormatVersion { get; set; } = CurrentFormatVersion;

    public List<ShopToolRecord> Tools { get; set; } = new();
}
