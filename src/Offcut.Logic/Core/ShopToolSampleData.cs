/*
 * Builds thirteen example tool rows across the Cordless, HandTools, StationaryPowerEquipment,
 * AirCompressor, DustExtraction and Custom categories. Nothing here writes to disk; the rows are
 * persisted only if they are passed to WriteShopToolsFile. Two rows carry a "Demo row" note, and
 * the custom row carries its own note.
 */
using System.Collections.Generic;

namespace Offcut.Logic.Core;

/// <summary>Dummy Tool Inventory rows for UI and demos — not saved unless the user saves the file.</summary>
public static class ShopToolSampleData
{
    /// <summary>
    /// The member is expression-bodied, so every call builds new entries, and changing a row from
    /// one call leaves later calls unaffected. No row uses the legacy Electric category. Only the
    /// Custom row sets CustomTypeName, which DisplayType then shows as that row's type.
    /// </summary>
    public static IReadOnlyList<ShopToolEntry> CreateDemoList() =>
    [
        new ShopToolEntry
        {
            // Each Cordless row's brand is one of the presets in ShopToolBrandCatalog, so the
            // brand picker can match it. ForCategory returns an empty list for every other
            // category.
            Category = ShopToolCategory.Cordless,
            Brand = "Milwaukee",
            ModelNumber = "2804-20",
            Description = "M18 FUEL 1/2 in. impact wrench",
            BinLabel = "Truck box — left",
            Notes = "Demo row"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.Cordless,
            Brand = "DeWalt",
            ModelNumber = "DCD999B",
            Description = "20V MAX XR hammer drill",
            BinLabel = "Truck box — left"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.Cordless,
            Brand = "Makita",
            ModelNumber = "XSH06Z",
            Description = "18V LXT circular saw",
            BinLabel = "Cordless wall"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.HandTools,
            Brand = "Stanley",
            ModelNumber = "FatMax tape 35 ft",
            Description = "Tape measure",
            BinLabel = "Bench apron"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.HandTools,
            Brand = "Klein",
            ModelNumber = "80020",
            Description = "9 in. side cutters",
            BinLabel = "Electrical drawer"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.StationaryPowerEquipment,
            Brand = "SawStop",
            ModelNumber = "PCS31230",
            Description = "Professional cabinet saw",
            BinLabel = "Main floor — south",
            Notes = "Demo row"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.StationaryPowerEquipment,
            Brand = "Jet",
            ModelNumber = "JWDS-1632",
            Description = "Drum sander",
            BinLabel = "Dust row"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.StationaryPowerEquipment,
            Brand = "Powermatic",
            ModelNumber = "PM1500",
            Description = "15 in. planer",
            BinLabel = "Main floor — south"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.AirCompressor,
            Brand = "California Air Tools",
            ModelNumber = "8010",
            Description = "8 gal ultra-quiet",
            BinLabel = "Mechanical room"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.DustExtraction,
            Brand = "Oneida",
            ModelNumber = "Super Dust Deputy",
            Description = "Cyclone separator",
            BinLabel = "Dust system"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.DustExtraction,
            Brand = "Festool",
            ModelNumber = "CT 36 EI",
            Description = "Mobile dust extractor",
            BinLabel = "Finish room"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.Cordless,
            Brand = "Bosch",
            ModelNumber = "GSR18V-755C",
            Description = "18V EC brushless drill",
            BinLabel = "Cordless wall"
        },
        new ShopToolEntry
        {
            Category = ShopToolCategory.Custom,
            CustomTypeName = "Layout & Measuring",
            Brand = "Stabila",
            ModelNumber = "37448",
            Description = "48 in. type 196 level",
            BinLabel = "Finish room",
            Notes = "Demo — custom type"
        }
    ];
}
