/*
 * Holds a fixed list of material presets and filters it for a picker by stock kind and, for
 * sheets, by shop type. Sheet presets carry a nominal thickness in inches, and solid ones leave it
 * null. GroupTitle gives the heading text for a preset group.
 */
using Offcut.Logic.Core;

namespace Offcut.Logic.Core.Materials;

/// <summary>Starter catalog intentionally excludes engineered trusses and I-joists.</summary>
public static class MaterialCatalog
{
    /// <summary>
    /// Callers enumerate in this order, since ForPicker filters without sorting. Each entry's Group
    /// and Kind must agree, because ForPicker matches sheets on both. A sheet preset given the
    /// SolidLumber group would never be offered.
    /// </summary>
    private static readonly MaterialPreset[] All =
    [
        new("7/16\" OSB sheathing", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.4375),
        new("1/2\" OSB sheathing", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.5),
        new("1/2\" plywood sheathing (CDX)", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.5),
        new("5/8\" plywood sheathing (CDX)", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.625),
        new("3/4\" plywood sheathing (CDX)", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.75),
        new("1/2\" standard drywall", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.5),
        new("5/8\" Type X drywall", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.625),
        new("1/2\" moisture-resistant drywall", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.5),
        new("T1-11 / plywood siding panel", MaterialPresetGroup.BuilderSheathing, OffcutStockKind.Sheet, 0.625),
        new("3/4\" birch plywood", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.75),
        new("1/2\" birch plywood", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.5),
        new("3/4\" maple plywood", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.75),
        new("3/4\" MDF", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.75),
        new("1/2\" MDF", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.5),
        new("1/4\" MDF", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.25),
        new("3/4\" melamine", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.75),
        new("1/4\" hardboard / pegboard", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.25),
        new("3/4\" veneer core (generic)", MaterialPresetGroup.CabinetSheet, OffcutStockKind.Sheet, 0.75),
        new("Hard maple", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
        new("Soft maple", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
        new("Poplar", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
        new("Red oak", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
        new("White oak", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
        new("Cherry", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
        new("Walnut", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
        new("Pine / whitewood board", MaterialPresetGroup.SolidLumber, OffcutStockKind.Solid),
    ];

    /// <summary>
    /// Returns a lazy LINQ filter over the shared array, so the filter runs again on every
    /// enumeration.
    /// </summary>
    public static IEnumerable<MaterialPreset> ForPicker(OffcutStockKind kind, SheetShopType sheetShop)
    {
        // Solid stock ignores the shop type and gets every Solid preset, whatever its group; that
        // is eight entries here.
        if (kind == OffcutStockKind.Solid)
        {
            return All.Where(p => p.Kind == OffcutStockKind.Solid);
        }

        // Any shop type other than Cabinet, Builder included, falls to builder sheathing. For
        // example, Cabinet yields the nine cabinet sheet presets, from 3/4" birch plywood through
        // 3/4" veneer core.
        var group = sheetShop == SheetShopType.Cabinet
            ? MaterialPresetGroup.CabinetSheet
            : MaterialPresetGroup.BuilderSheathing;

        return All.Where(p => p.Kind == OffcutStockKind.Sheet && p.Group == group);
    }

    /// <summary>
    /// Every value not matched above, SolidLumber included, falls to the discard arm, so no group
    /// value throws.
    /// </summary>
    public static string GroupTitle(MaterialPresetGroup group) => group switch
    {
        MaterialPresetGroup.BuilderSheathing => "Builder sheathing & drywall",
        MaterialPresetGroup.CabinetSheet => "Cabinet sheet goods",
        _ => "Solid lumber",
    };
}
