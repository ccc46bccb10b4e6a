/*
 * Lists full-sheet size choices, each with a Description attribute holding its display label.
 */
using System.ComponentModel;

namespace Offcut.Logic.Core;

public enum FullSheetSize
{
    [Description("Custom (type L × W)")]
    Custom,

    [Description("4′ × 8′  (48 × 96 in)")]
    Size4x8,

    [Description("4′ × 10′ (48 × 120 in)")]
    Size4x10,

    [Description("4′ × 12′ (48 × 144 in)")]
    Size4x12,
}
