/*
 * Describes a pickable material by its label, catalog group, stock kind and optional nominal
 * thickness in inches.
 */
using Offcut.Logic.Core;

namespace Offcut.Logic.Core.Materials;

public sealed record MaterialPreset(
    string DisplayName,
    MaterialPresetGroup Group,
    OffcutStockKind Kind,
    double? NominalThicknessIn = null);

public enum MaterialPresetGroup
{
    BuilderSheathing,
    CabinetSheet,
    SolidLumber,
}

/// <summary>Affects which materials Quick add suggests.</summary>
public enum SheetShopType
{
    Builder,
    Cabinet,
}
