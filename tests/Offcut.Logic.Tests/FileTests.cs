/*
 * Round-trip tests for the rack, job, Tool Inventory and import files: each test writes objects or
 * hand-made JSON into its own temporary folder, reads the file back, and compares. Tests of
 * written data go through the Write methods, while tests of old or odd input use WriteJson so
 * fields can be missing or hold unexpected values. Stored records are mapped back to core objects
 * with ToRackEntry and ToShopToolEntry before comparing.
 */
using Offcut.Logic.Core;
using Offcut.Logic.Core.Import;
using Offcut.Logic.Core.Persistence;

namespace Offcut.Logic.Tests;

/// <summary>Offcuts, new job parts, Tool Inventory and LannoTro files, written to a temporary folder.</summary>
public sealed class FileTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own uniquely named folder,
    /// which Dispose removes afterwards.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("offcut-tests-").FullName;

    private string PathFor(string name) => Path.Combine(_dir, name);

    private string WriteJson(string name, string json)
    {
        var path = PathFor(name);
        File.WriteAllText(path, json);
        return path;
    }

    /// <summary>
    /// Recursive delete is needed because the tests leave files in the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_dir, recursive: true);

    [Fact]
    public void Offcuts_file_keeps_every_field_of_sheet_and_solid_entries()
    {
        var path = PathFor("shop.woffcut-rack.json");
        RackEntry[] entries =
        [
            new() { Kind = OffcutStockKind.Sheet, Material = "3/4\" birch plywood", ThicknessIn = 0.75, WidthIn = 23.5, LengthIn = 61.25, Quantity = 2, BinLabel = "Left rack", SourceJob = "Kitchen re-cut", AddedOn = new DateOnly(2026, 3, 4) },
            new() { Kind = OffcutStockKind.Solid, Material = "Walnut", ThicknessIn = 1.75, WidthIn = 5.5, LengthIn = 30, BinLabel = "Lumber cart", AddedOn = new DateOnly(2025, 11, 20) },
        ];

        OffcutPersistenceIO.WriteRackFile(path, entries);
        // ReadRackFile yields records, so each is mapped through ToRackEntry to get RackEntry
        // objects that can be compared with the written ones.
        var back = OffcutPersistenceIO.ReadRackFile(path).Entries.Select(OffcutPersistenceIO.ToRackEntry);

        // strict: true also fails on properties present on only one side, so a field lost on write
        // or read breaks the test.
        Assert.Equivalent(entries, back, strict: true);
    }

    [Fact]
    public void Offcut_record_without_id_or_date_gets_a_new_id_and_today()
    {
        // Camel-case JSON with only material set, to see how ToRackEntry fills the missing id and
        // date.
        var path = WriteJson("old.woffcut-rack.json", """{ "formatVersion": 1, "entries": [ { "material": "Poplar" } ] }""");

        var entry = OffcutPersistenceIO.ToRackEntry(OffcutPersistenceIO.ReadRackFile(path).Entries.Single());

        Assert.NotEqual(Guid.Empty, entry.Id);
        // With no date in the file, AddedOn is expected to be today's local date.
        Assert.Equal(DateOnly.FromDateTime(DateTime.Today), entry.AddedOn);
    }

    [Fact]
    public void Job_file_keeps_header_and_every_piece()
    {
        var path = PathFor("vanity.woffcut-job.json");
        var job = new JobHeader { JobName = "Vanity", Customer = "R. Ortiz", SiteAddress = "12 Elm St", ReportDate = new DateOnly(2026, 5, 1) };
        CutPieceNeed[] pieces =
        [
            new() { Label = "Side", Kind = OffcutStockKind.Sheet, Material = "3/4\" MDF", ThicknessIn = 0.75, WidthIn = 21, LengthIn = 30.5, Quantity = 2 },
            new() { Label = "Face frame", Kind = OffcutStockKind.Solid, Material = "Hard maple", ThicknessIn = 0.75, WidthIn = 1.5, LengthIn = 36 },
        ];

        OffcutPersistenceIO.WriteJobFile(path, job, pieces);
        var back = OffcutPersistenceIO.ReadJobFile(path);

        // Header and pieces are checked separately because ReadJobFile returns them as two
        // members.
        Assert.Equivalent(job, back.Job, strict: true);
        Assert.Equivalent(pieces, back.Pieces, strict: true);
    }

    [Fact]
    public void Tool_inventory_file_keeps_every_field_of_the_demo_list()
    {
        var path = PathFor("shop-tools.woffcut-tools.json");
        // The sample list is the input, so every field it fills passes through the file.
        var demo = ShopToolSampleData.CreateDemoList();

        OffcutPersistenceIO.WriteShopToolsFile(path, demo);
        var back = OffcutPersistenceIO.ReadShopToolsFile(path).Tools.Select(OffcutPersistenceIO.ToShopToolEntry);

        Assert.Equivalent(demo, back, strict: true);
    }

    [Fact]
    public void Stored_electric_opens_as_cordless_and_unknown_category_as_hand_tools()
    {
        // One category is stored as a name and one as a number meant to match no category, so both
        // the string and numeric forms are read.
        var path = WriteJson("legacy.woffcut-tools.json",
            """{ "formatVersion": 1, "tools": [ { "category": "electric" }, { "category": 42 } ] }""");

        var categories = OffcutPersistenceIO.ReadShopToolsFile(path).Tools
            .Select(t => OffcutPersistenceIO.ToShopToolEntry(t).Category);

        // Electric is expected to come back as Cordless and the unmatched number as HandTools,
        // instead of the read failing.
        Assert.Equal([ShopToolCategory.Cordless, ShopToolCategory.HandTools], categories);
    }

    [Fact]
    public void LannoTro_import_reads_source_job_and_pieces()
    {
        // The numeric kind 0 is expected to read as Sheet and the date string as a DateOnly.
        var path = WriteJson("kitchen.wsoffcut.json", """
            {
              "formatVersion": 1,
              "sourceProduct": "LannoTro Cabinet",
              "job": { "jobName": "Kitchen", "customer": "Lee", "siteAddress": "4 Oak Rd", "reportDate": "2026-06-15" },
              "pieces": [ { "label": "Shelf", "kind": 0, "material": "3/4\" birch plywood", "thicknessIn": 0.75, "widthIn": 11.25, "lengthIn": 34.5, "quantity": 3 } ]
            }
            """);

        var doc = LannoTroImportReader.ReadFile(path);

        Assert.Equal("LannoTro Cabinet", doc.SourceProduct);
        Assert.Equivalent(new JobHeader { JobName = "Kitchen", Customer = "Lee", SiteAddress = "4 Oak Rd", ReportDate = new DateOnly(2026, 6, 15) }, doc.Job, strict: true);
        Assert.Equivalent(new CutPieceNeed { Label = "Shelf", Kind = OffcutStockKind.Sheet, Material = "3/4\" birch plywood", ThicknessIn = 0.75, WidthIn = 11.25, LengthIn = 34.5, Quantity = 3 }, doc.Pieces.Single(), strict: true);
    }

    [Theory]
    [InlineData("rack")]
    [InlineData("job")]
    [InlineData("tools")]
    [InlineData("import")]
    public void Another_format_version_is_refused(string file)
    {
        // The file holds nothing but version 2, and each of the four readers is expected to raise
        // InvalidDataException for it.
        var path = WriteJson(file + ".json", """{ "formatVersion": 2 }""");
        // Any value other than the three named ones, here import, falls to the discard arm and the
        // import reader.
        Action read = file switch
        {
            "rack" => () => OffcutPersistenceIO.ReadRackFile(path),
            "job" => () => OffcutPersistenceIO.ReadJobFile(path),
            "tools" => () => OffcutPersistenceIO.ReadShopToolsFile(path),
            _ => () => LannoTroImportReader.ReadFile(path),
        };

        Assert.Throws<InvalidDataException>(read);
    }
}
