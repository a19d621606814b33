/*
 * Exercises CBCollection through xUnit: entry, lookups, edits, totals, name lists, wants,
 * subscriptions, merging, reindexing, report data and a compressed protobuf round trip. Each test
 * starts from its own Sample, so no state passes between tests. The assertions rely on ids being
 * handed out from 0 in entry order: Marvel 0 and Dark Horse 1; Avengers 1, Conan and Avengers 2 as
 * titles 0 to 2; Avengers 1 #1, Avengers 1 #4, Conan #1 and Avengers 2 #1 as issues 0 to 3; and
 * five copies 0 to 4, worth 100, 50, 80, 20 and 3.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CBLibrary2;
using ProtoBuf;
using Xunit;

public class CBCollectionTests
{
    /// <summary>
    /// Two titles of one publisher and one of another, entered as the entry form enters them:
    /// publisher, title, issue, then the copy.
    /// </summary>
    private static CBCollection Sample()
    {
        CBCollection c = new CBCollection();
        c.addpublisher("Marvel", "marvel.com", "", "", "", "1939", "");
        c.addtitle("Avengers", 1, "Marvel", "1963", "", 1, 402, "Thor", "Superhero");
        // Dark Horse was never entered; addtitle adds it as a new publisher, which is why it gets
        // id 1.
        c.addtitle("Conan", 1, "Dark Horse", "1970", "", 1, 275, "Conan", "Fantasy");
        c.addtitle("Avengers", 2, "Marvel", "1996", "", 1, 13, "Thor", "Superhero");
        AddIssue(c, "Avengers", 1, 1, "Lee", "Kirby");
        AddIssue(c, "Avengers", 1, 4, "Lee", "Kirby");
        AddIssue(c, "Conan", 1, 1, "Thomas", "Windsor-Smith");
        AddIssue(c, "Avengers", 2, 1, "Busiek", "Perez");
        c.addcomic("Avengers", 1, 1, 10, 100, new DateTime(2001, 2, 3), "Fine", "White", "", 1, "Box 1");
        c.addcomic("Avengers", 1, 4, 5, 50, new DateTime(2001, 2, 3), "Good", "", "", 1, "Box 1");
        c.addcomic("Avengers", 1, 4, 8, 80, new DateTime(2001, 2, 3), "Very Fine", "", "", 1, "Box 2");
        c.addcomic("Conan", 1, 1, 2, 20, new DateTime(2002, 1, 1), "Good", "", "", 1, "Box 3");
        c.addcomic("Avengers", 2, 1, 1, 3, new DateTime(2003, 1, 1), "Mint", "", "", 1, "Box 4");
        return c;
    }

    private static bool AddIssue(CBCollection c, string title, int volume, int issue, string writer, string artist)
    {
        // The nine trailing numbers are stored with the issue; the tests read the seventh (7) back
        // through getpoor and the eighth (8) through getfair.
        return c.addissues(title, volume, issue, "Story " + issue, "March 1963", "12c", "", writer, artist, "", "Lee", "", "", "Loki", 1, 2, 3, 4, 5, 6, 7, 8, 9);
    }

    [Fact]
    public void EnteredComicIsFoundBackThroughItsChain()
    {
        CBCollection c = Sample();
        // Given a condition, the lookup picks the copy itself: issue #4 has copies 1 (Good) and 2
        // (Very Fine), so this gives 2, while without a condition it gives the first copy, 1.
        int comicid = c.findcomicid("Avengers", 1, 4, "Very Fine");
        Assert.Equal(2, comicid);
        Assert.True(c.getchanged());

        ComicsType comic = c.findcomic(comicid);
        IssuesType issue = c.findissue(comic.getissueid());
        TitlesType title = c.findtitle(issue.gettitleid());
        Assert.Equal(80, comic.getvalue());
        Assert.Equal("Box 2", comic.getlocation());
        Assert.Equal(4, issue.getissue());
        Assert.Equal("Lee", c.findcreator(issue.getwriterid()).getname());
        Assert.Equal("Kirby", c.findcreator(issue.getartistid()).getname());
        Assert.Equal("Loki", c.findVillain(issue.getVillainid()).getname());
        // An empty creator name is not stored and leaves the id at -1, as the empty colorist here
        // shows.
        Assert.Equal(-1, issue.getcoloristid());
        Assert.Equal(7, issue.getpoor());
        Assert.Equal(8, issue.getfair());
        Assert.Equal("Avengers", title.gettitle());
        Assert.Equal("Marvel", c.findpublisher(title.getpublisherid()).getpublisher());
        Assert.Equal("Thor", c.findcharacter(title.getcharacterid()).getname());
        Assert.Equal("Superhero", c.findgenre(title.getgenreid()).getname());
        // The first copy of the issue, and the publisher that addtitle added for a new name.
        Assert.Equal(1, c.findcomicid("Avengers", 1, 4));
        Assert.Equal(1, c.findpubid("Dark Horse"));
    }

    [Fact]
    public void LookupsOfWhatIsNotHeldGiveMinusOneOrAnEmptyRecord()
    {
        CBCollection c = Sample();
        // Id lookups answer -1 for a publisher, volume, issue or condition that is not held.
        Assert.Equal(-1, c.findpubid("DC"));
        Assert.Equal(-1, c.findtitleid("Avengers", 3));
        Assert.Equal(-1, c.findissueid("Avengers", 1, 2));
        Assert.Equal(-1, c.findcomicid("Conan", 1, 1, "Mint"));
        // Lookups by an id not held give an empty record, with empty text and -1 ids, rather than
        // null.
        Assert.Equal(string.Empty, c.findpublisher(-1).getpublisher());
        Assert.Equal(string.Empty, c.findtitle(99).gettitle());
        Assert.Equal(string.Empty, c.findissue(-1).getscan());
        Assert.Equal(-1, c.findcomic(-1).getissueid());
        Assert.Equal(string.Empty, c.findcreator(-1).getname());
    }

    [Fact]
    public void AddsRefuseWhatTheyHangOnWhenItIsNotHeld()
    {
        CBCollection c = Sample();
        // Each add needs the record it hangs on. Avengers has no volume 3 title and volume 1 has
        // no issue #2, so both adds return false and the copy count stays at 5.
        Assert.False(AddIssue(c, "Avengers", 3, 1, "", ""));
        Assert.False(c.addcomic("Avengers", 1, 2, 0, 0, DateTime.Today, "", "", "", 1, ""));
        Assert.Equal(5, c.getalltotal());
    }

    [Fact]
    public void EditsChangeTheRecordAndRefuseAnIdNotHeld()
    {
        CBCollection c = Sample();
        // Clearing the flag first lets the next assertion show that the edit itself sets it.
        c.setchanged(false);
        Assert.True(c.editpublisher(0, "Marvel Comics", "m.com", "a@b", "Avengers", "X", "1939", "2020"));
        Assert.True(c.getchanged());
        Assert.Equal("m.com", c.findpublisher(0).getwebsite());
        // Giving the new publisher name finds the renamed publisher 0 instead of adding another,
        // and the unknown genre Sword is added.
        Assert.True(c.edittitle(1, "Conan the Barbarian", 1, "Marvel Comics", "1970", "1993", 1, 275, "Conan", "Sword"));
        Assert.Equal(0, c.findtitle(1).getpublisherid());
        Assert.Equal("Sword", c.findgenre(c.findtitle(1).getgenreid()).getname());
        int issueid = c.findissueid("Avengers", 1, 4);
        // Changing the issue number keeps the issue's id, so it is now found as #5; an empty
        // villain leaves its id at -1.
        Assert.True(c.editissues(issueid, "Avengers", 1, 5, "New", "April 1964", "12c", "abc", "Thomas", "Kirby", "", "", "", "", "", 0, 0, 0, 0, 0, 0, 0, 0, 0));
        Assert.Equal(issueid, c.findissueid("Avengers", 1, 5));
        Assert.Equal(-1, c.findissue(issueid).getVillainid());
        // Moving copy 0 to another title and issue points it at that issue's id.
        Assert.True(c.editcomic(0, "Conan the Barbarian", 1, 1, 1, 2, DateTime.Today, "Poor", "", "", 2, ""));
        Assert.Equal(c.findissueid("Conan the Barbarian", 1, 1), c.findcomic(0).getissueid());

        // Edits return false for an id not held, and also when the title, volume or issue they
        // point to is not held.
        Assert.False(c.editpublisher(9, "", "", "", "", "", "", ""));
        Assert.False(c.edittitle(9, "", 1, "", "", "", 0, 0, "", ""));
        Assert.False(c.editissues(9, "Avengers", 1, 1, "", "", "", "", "", "", "", "", "", "", "", 0, 0, 0, 0, 0, 0, 0, 0, 0));
        Assert.False(c.editissues(issueid, "Avengers", 9, 1, "", "", "", "", "", "", "", "", "", "", "", 0, 0, 0, 0, 0, 0, 0, 0, 0));
        Assert.False(c.editcomic(9, "Avengers", 1, 1, 0, 0, DateTime.Today, "", "", "", 1, ""));
        Assert.False(c.editcomic(0, "Avengers", 1, 99, 0, 0, DateTime.Today, "", "", "", 1, ""));
    }

    [Fact]
    public void ComboListsGiveTheNamesHeld()
    {
        CBCollection c = Sample();
        // Titles are listed once per title record, so Avengers appears once for each volume;
        // creators appear once each, in first-use order.
        Assert.Equal(new[] { "Avengers", "Conan", "Avengers" }, c.gettitles());
        Assert.Equal(new[] { "Marvel", "Dark Horse" }, c.getpublishers());
        Assert.Equal(new[] { "Thor", "Conan" }, c.getcharacters());
        Assert.Equal(new[] { "Superhero", "Fantasy" }, c.getgenres());
        Assert.Equal(new[] { "Lee", "Kirby", "Thomas", "Windsor-Smith", "Busiek", "Perez" }, c.getcreators());
        Assert.Equal(new[] { "Loki" }, c.getVillains());
        // The conditions are a fixed list from best to worst and include grades with no copy, such
        // as Near Mint.
        Assert.Equal(new[] { "Mint", "Near Mint", "Very Fine", "Fine", "Very Good", "Good", "Fair", "Poor", "Coverless" }, c.getconditions());
        // Volumes and issue numbers come back as text, and a volume that is not a number gives no
        // issues.
        Assert.Equal(new[] { "1", "2" }, c.getvolumes("Avengers"));
        Assert.Equal(new[] { "1", "4" }, c.getissues("Avengers", "1"));
        Assert.Empty(c.getissues("Avengers", "x"));
    }

    [Fact]
    public void TotalsCountCopiesAndSumTheirValues()
    {
        CBCollection c = Sample();
        Assert.Equal(5, c.getalltotal());
        // 100 + 50 + 80 + 20 + 3 = 253. Avengers 1 holds the first three copies, 230, and Marvel
        // adds the copy of Avengers 2, giving 233.
        Assert.Equal(253, c.getvalue());
        Assert.Equal(3, c.gettitletotal("Avengers", 1));
        Assert.Equal(230, c.gettitlevalue("Avengers", 1));
        Assert.Equal(4, c.getpublishertotal("Marvel"));
        Assert.Equal(233, c.getpublishervalue("Marvel"));
        Assert.Equal(1, c.getgenretotal("Fantasy"));
        Assert.Equal(20, c.getgenrevalue("Fantasy"));
        // Both Avengers titles name Thor, so his figures equal Marvel's.
        Assert.Equal(4, c.getcharactertotal("Thor"));
        Assert.Equal(233, c.getcharactervalue("Thor"));
        // Lee writes Avengers 1 and edits every issue; a copy counts once whatever his roles.
        Assert.Equal(5, c.getcreatortotal("Lee"));
        Assert.Equal(3, c.getcreatortotal("Kirby"));
        Assert.Equal(230, c.getcreatorvalue("Kirby"));
        // An empty name matches no creator, even though many creator fields in Sample are empty.
        Assert.Equal(0, c.getcreatortotal(""));
    }

    [Fact]
    public void WantsAreListedWithTheirPublisher()
    {
        CBCollection c = Sample();
        // A want need not be held. Avengers 1 #2 has no issue record, yet the report row still
        // finds the title's publisher.
        c.addwants("Avengers", 1, 2);
        QueryType want = Assert.Single(c.getwanttable());
        Assert.Equal(2, want.Issue);
        QueryReport row = Assert.Single(c.getwantdata());
        Assert.Equal("Avengers", row.Title);
        Assert.Equal("Marvel", row.Publisher);
    }

    [Fact]
    public void SubscriptionsAddTheNextIssueAndMoveOn()
    {
        CBCollection c = Sample();
        // getlastissue gives the highest issue held, 4; a volume not held gives an empty issue
        // numbered 0.
        Assert.Equal(4, c.getlastissue("Avengers", 1).getissue());
        Assert.Equal(0, c.getlastissue("Avengers", 9).getissue());
        c.addsubscription("Avengers", 1, 3);
        // A second subscription to the same title and volume replaces the first, so only issue 5
        // is listed.
        c.addsubscription("Avengers", 1, c.getlastissue("Avengers", 1).getissue() + 1);
        QueryType sub = Assert.Single(c.getsubtable());
        Assert.Equal(5, sub.Issue);

        // addsubscriptions adds issue 5 and one copy of it, then moves the subscription on to 6,
        // and the copy count goes from 5 to 6.
        c.addsubscriptions();
        Assert.NotEqual(-1, c.findcomicid("Avengers", 1, 5));
        Assert.Equal(6, c.getsubtable()[0].Issue);
        Assert.Equal(6, c.getalltotal());
        Assert.Equal("Marvel", c.getsubdata()[0].Publisher);
        // A held issue is not added again; only its copy is.
        c.addsubscription("Avengers", 1, 4);
        c.addsubscriptions();
        Assert.Single(c.getissues("Avengers", "1"), "4");
        // The 3 first copies, the copy of #5 and the new copy of #4 give 5.
        Assert.Equal(5, c.gettitletotal("Avengers", 1));
    }

    [Fact]
    public void MergeMovesIssuesAndCopiesIntoTheSecondTitle()
    {
        CBCollection c = Sample();
        // The first title named is merged into the second and then removed.
        Assert.True(c.MergeTitles("Avengers", 2, "Avengers", 1));
        Assert.Equal(-1, c.findtitleid("Avengers", 2));
        // Issue 1 is held by both: the second keeps its own issue and takes the first's copy.
        Assert.Equal(new[] { "1", "4" }, c.getissues("Avengers", "1"));
        // The three copies of Avengers 1 plus the Mint copy from volume 2 give 4.
        Assert.Equal(4, c.gettitletotal("Avengers", 1));
        Assert.NotEqual(-1, c.findcomicid("Avengers", 1, 1, "Mint"));
    }

    [Fact]
    public void MergeRefusesTitlesNotHeldOrTheSame()
    {
        CBCollection c = Sample();
        // Merging a title into itself, or naming a title that is not held, is refused and leaves
        // all three titles.
        Assert.False(c.MergeTitles("Avengers", 1, "Avengers", 1));
        Assert.False(c.MergeTitles("Avengers", 9, "Avengers", 1));
        Assert.False(c.MergeTitles("Avengers", 1, "X-Men", 1));
        Assert.Equal(3, c.gettitles().Count);
    }

    [Fact]
    public void MissingIssuesListsTheNumbersWithNoCopy()
    {
        CBCollection c = Sample();
        AddIssue(c, "Avengers", 1, 3, "", "");
        // Bounds are inclusive. Of 1 to 5, #1 and #4 have copies, #3 is held without one, and #2
        // and #5 are not held, so the result is 2, 3 and 5, each with the title's publisher.
        var rows = c.misingissues("Avengers", 1, 1, 5);
        Assert.Equal(new[] { 2, 3, 5 }, rows.Select(r => r.Issue));
        Assert.All(rows, r => Assert.Equal("Marvel", r.Publisher));
        // Reversed bounds give nothing here, unlike the report data calls.
        Assert.Empty(c.misingissues("Avengers", 1, 5, 4));
    }

    [Fact]
    public void ReindexRenumbersOnlyWhenIdsHaveGaps()
    {
        CBCollection c = Sample();
        // Ids 0 to 4 have no gaps, so nothing is renumbered and the call returns false.
        Assert.False(c.reindexcomics());
        Assert.True(c.RemoveComic(1));
        c.setchanged(false);
        // Once copy 1 is gone, ids 0, 2, 3 and 4 become 0 to 3, so the Very Fine copy worth 80
        // moves from id 2 to id 1; the changed flag stays cleared.
        Assert.True(c.reindexcomics());
        Assert.False(c.getchanged());
        Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(i => c.findcomic(i).getid()));
        Assert.Equal(80, c.findcomic(1).getvalue());
    }

    [Fact]
    public void RemovingACopyAndTheImages()
    {
        CBCollection c = Sample();
        c.editissues(0, "Avengers", 1, 1, "", "", "", "c2Nhbg==", "", "", "", "", "", "", "", 0, 0, 0, 0, 0, 0, 0, 0, 0);
        // Removing an id that is not held returns false. Removing copy 4 takes the only copy of
        // Avengers 2 #1, so no copy of that issue is found.
        Assert.False(c.RemoveComic(42));
        Assert.True(c.RemoveComic(4));
        Assert.Equal(-1, c.findcomicid("Avengers", 2, 1));
        // RemoveImages empties the scan text of issue 0.
        c.RemoveImages();
        Assert.Equal(string.Empty, c.findissue(0).getscan());
    }

    [Fact]
    public void RangeTablesAndReportDataTakeNamesBetweenTheBounds()
    {
        CBCollection c = Sample();
        Assert.Equal(5, c.gettable().Count);
        // Title bounds compare as text: Avengers sorts before B, so only Conan lies between B and
        // D.
        Assert.Equal(new[] { "Conan" }, c.gettitletable("B", "D").Select(r => r.Title));
        // Equal bounds take both Avengers volumes, 4 copies.
        Assert.Equal(4, c.gettitletable("Avengers", "Avengers").Count);
        Assert.Equal(4, c.getpublishertable("Marvel", "Marvel").Count);
        Assert.Single(c.getgenretable("Fantasy", "Fantasy"));
        Assert.Equal(4, c.getcharactertable("Thor", "Thor").Count);
        Assert.Equal(3, c.getcreatortable("Kirby").Count);
        QueryType row = c.gettable()[2];
        // Table rows follow copy order, so row 2 is copy 2.
        Assert.Equal(("Avengers", 1, 4, "Very Fine"), (row.Title, row.Volume, row.Issue, row.Condition));

        // gettable and getalldata both give one row per copy.
        Assert.Equal(5, c.getalldata().Count);
        // Report data takes the two names in either order.
        Assert.Equal(new[] { "Conan" }, c.gettitledata("D", "B").Select(r => r.Title));
        Assert.Single(c.getpublisherdata("Dark Horse", "Dark Horse"));
        // Reversed to G up to Superhero, this takes Superhero's 4 copies and leaves out Fantasy,
        // which sorts before G.
        Assert.Equal(4, c.getgenredata("Superhero", "G").Count);
        Assert.Single(c.getcharacterdata("Conan", "Conan"));
        QueryReport report = Assert.Single(c.getcreatordata("Perez"));
        // Perez drew only Avengers 2 #1, so the single row carries that issue's creators, Thor,
        // Loki and the Mint copy's value of 3.
        Assert.Equal(("Busiek", "Perez", "Thor", "Loki", "Superhero", "Mint", 3.0), (report.Writer, report.Artist, report.Character, report.Villain, report.Genre, report.Condition, report.Value));
    }

    [Fact]
    public void ReportFieldsNameEveryPropertyAndSortByName()
    {
        var fields = QueryReport.getFields();
        // QueryReport has 18 fields, and Sort orders them by Name, from Artist to Writer.
        Assert.Equal(18, fields.Count);
        Assert.Contains(fields, f => f.Name == "PurchaseDate" && f.Type == "DateTime");
        fields.Sort();
        Assert.Equal("Artist", fields[0].Name);
        Assert.Equal("Writer", fields[17].Name);
    }

    [Fact]
    public void SaveAndLoadKeepTheWholeCollection()
    {
        CBCollection c = Sample();
        c.addwants("Conan", 1, 2);
        c.addsubscription("Avengers", 2, 2);
        var fields = new System.Collections.Generic.List<ReportCellStyle> { new ReportCellStyle("Title", "Arial", "", "1", "2", "3", "Black", "1", "120", "14", "Bold", "Red", "White", "10", "Normal", "Black", "Yellow") };
        // setreptfields keeps its own copy and getreptfields hands out a copy, so clearing either
        // list still leaves one stored style.
        c.setreptfields(fields);
        // The report editor works on its own list; only Create stores it.
        fields.Clear();
        c.getreptfields().Clear();
        Assert.Single(c.getreptfields());
        c.setreportset(true);
        string file = Path.GetTempFileName();
        // As CollectionPanel.SaveCollection writes it, and LoadCollection reads it.
        c.setfilename(file);
        // The flag is cleared before writing and set after it, so the loaded false comes from the
        // file, not from the live object.
        c.setchanged(false);
        // Both streams are disposed before the file is read back, which writes out the end of the
        // compressed data.
        using (Stream stream = File.Open(file, FileMode.Create))
        using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Compress))
        {
            Serializer.Serialize<CBCollection>(deflate, c);
        }
        c.setchanged(true);
        CBCollection loaded;
        using (Stream stream = File.Open(file, FileMode.Open))
        using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Decompress))
        {
            loaded = Serializer.Deserialize<CBCollection>(deflate);
        }
        File.Delete(file);

        Assert.Equal(file, loaded.getfilename());
        Assert.False(loaded.getchanged());
        Assert.True(loaded.getreportset());
        ReportCellStyle style = Assert.Single(loaded.getreptfields());
        // Empty padding survives the round trip as an empty string, and both row styles come back.
        Assert.Equal(("", "Red", "Yellow"), (style.PaddingLeft, style.HeadingRow.FontColor, style.DataRow.BackgroundColor));
        Assert.Equal(c.gettitles(), loaded.gettitles());
        Assert.Equal(c.getpublishers(), loaded.getpublishers());
        Assert.Equal(c.getcreators(), loaded.getcreators());
        Assert.Equal(c.getVillains(), loaded.getVillains());
        // Ids, -1 creator ids, purchase dates, totals, wants and subscriptions all survive the
        // load.
        Assert.Equal(0, loaded.findcomicid("Avengers", 1, 1, "Fine"));
        Assert.Equal(0, loaded.findpubid("Marvel"));
        Assert.Equal(-1, loaded.findissue(0).getcoloristid());
        Assert.Equal(new DateTime(2001, 2, 3), loaded.findcomic(0).getpurchasedate());
        Assert.Equal(253, loaded.getvalue());
        Assert.Equal(4, loaded.getcharactertotal("Thor"));
        Assert.Equal(2, Assert.Single(loaded.getwanttable()).Issue);
        Assert.Equal(2, Assert.Single(loaded.getsubtable()).Issue);
    }
}
