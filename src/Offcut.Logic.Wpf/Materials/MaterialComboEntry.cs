/*
 * One material picker row: a label that ToString also returns, header and custom flags, and an
 * optional preset.
 */
namespace Offcut.Logic.Materials;

/// <summary>Material picker rows, including non-selectable category headers.</summary>
public sealed class MaterialComboEntry
{
    public string Display { get; init; } = string.Empty;

    public bool IsGroupHeader { get; init; }

    public bool IsCustom { get; init; }

    public Core.Materials.MaterialPreset? Preset { get; init; }

    public override string ToString() => Display;
}
