/*
 * Checks that each of three LoadOldData loaders turns an old export into a CBCollection with the
 * expected totals, values, issues and publishers. The dBase tests build a small table on disk with
 * WriteDbf, load it and then delete the temporary file before asserting. The text test does the
 * same with a tab-separated export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CBLibrary2;
using OldDataFiles;
using Xunit;

public class LoadOldDataTests
{
    /// <summary>
    /// Writes a dBase III table of text fields; a record whose first value is "*" is marked
    /// deleted.
    /// </summary>
    private static string WriteDbf(string[] names, int[] lengths, params string[][] records)
    {
        // Version byte 0x03 comes first, then three header bytes, a four-byte record count, the
        // header length, the record length and 20 zero bytes, which together fill the 32-byte
        // header.
        List<byte> data = new List<byte> { 0x03, 99, 1, 1 };
        data.AddRange(BitConverter.GetBytes(records.Length));
        // The header holds 32 bytes plus one 32-byte descriptor per field plus the 0x0D
        // terminator. Seven fields give 32 + 224 + 1 = 257.
        data.AddRange(BitConverter.GetBytes((ushort)(32 + 32 * names.Length + 1)));
        // Each record has one deletion-flag byte before the fields. The sample lengths sum to 65,
        // so each record is 66 bytes.
        data.AddRange(BitConverter.GetBytes((ushort)(1 + lengths.Sum())));
        data.AddRange(new byte[20]);
        for (int i = 0; i < names.Length; i++)
        {
            byte[] field = new byte[32];
            Encoding.ASCII.GetBytes(names[i]).CopyTo(field, 0);
            // Offset 11 holds the field type, with 'C' marking character data. Offset 16 holds the
            // field width.
            field[11] = (byte)'C';
            field[16] = (byte)lengths[i];
            data.AddRange(field);
        }
        data.Add(0x0D);
        foreach (string[] record in records)
        {
            // record[0] is only the deletion flag, so field values start at record[1].
            data.Add(record[0] == "*" ? (byte)'*' : (byte)' ');
            for (int i = 0; i < names.Length; i++)
            {
                data.AddRange(Encoding.ASCII.GetBytes(record[i + 1].PadRight(lengths[i])));
            }
        }
        // 0x1A marks the end of the file after the last record.
        data.Add(0x1A);
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, data.ToArray());
        return file;
    }

    private static readonly string[] Names = { "Title", "VOLUME", "issue", "PUBLISHER", "CONDITION", "PAID", "VALUE" };
    private static readonly int[] Lengths = { 20, 3, 4, 12, 10, 8, 8 };

    private static string SampleDbf()
    {
        // Four records are written, and the second one is flagged deleted.
        return WriteDbf(Names, Lengths,
            new[] { " ", "Avengers", "2", "4", "Marvel", "Fine", "1.50", "12.25" },
            new[] { "*", "Avengers", "2", "5", "Marvel", "Good", "1", "99" },
            new[] { " ", "Avengers", "2", "4", "Marvel", "Good", "", "3" },
            new[] { " ", "Conan", "", "1", "Dark Horse", "Mint", "2", "20" });
    }

    [Fact]
    public void DbfTableGivesEveryComicNotDeleted()
    {
        string file = SampleDbf();
        CBCollection c = new LoadOldData().Loaddbf(file);
        File.Delete(file);

        // Only the three records that aren't deleted count. Their values are 12.25 + 3 + 20 =
        // 35.25, so the deleted record's 99 is left out.
        Assert.Equal(3, c.getalltotal());
        Assert.Equal(35.25, c.getvalue());
        Assert.Equal(string.Empty, c.getfilename());
        // The deleted record (issue 5, value 99) is skipped; the two copies of issue 4 share it.
        Assert.Equal(new[] { "4" }, c.getissues("Avengers", "2"));
        Assert.Equal(2, c.gettitletotal("Avengers", 2));
        Assert.Equal(1.5, c.findcomic(c.findcomicid("Avengers", 2, 4, "Fine")).getpaid());
        // An empty PAID field loads as 0.
        Assert.Equal(0, c.findcomic(c.findcomicid("Avengers", 2, 4, "Good")).getpaid());
        // Publishers are listed in the order they first appear.
        Assert.Equal(new[] { "Marvel", "Dark Horse" }, c.getpublishers());
        // An empty volume takes the default, volume 1.
        Assert.NotEqual(-1, c.findcomicid("Conan", 1, 1, "Mint"));
        Assert.Equal(20, c.getpublishervalue("Dark Horse"));
    }

    [Fact]
    public void OldDbfTablePutsEveryComicInVolumeOne()
    {
        string file = SampleDbf();
        CBCollection c = new LoadOldData().LoadOldDBF(file);
        File.Delete(file);

        // Every record, whatever its VOLUME field holds, ends up under volume 1.
        Assert.Equal(new[] { "1" }, c.getvolumes("Avengers"));
        Assert.Equal(2, c.gettitletotal("Avengers", 1));
        Assert.Equal(3, c.getalltotal());
    }

    [Fact]
    public void TextExportGivesOneComicPerLineAndDefaultsMissingColumns()
    {
        string file = Path.GetTempFileName();
        // The file has a header row of column names and no volume column. The blank last line adds
        // no comic.
        File.WriteAllLines(file, new[]
        {
            "title\tissue\tpublisher\tCondition\tValue",
            "X-Men\t94\tMarvel\tVery Fine\t1200.5",
            "X-Men\t\tMarvel\tGood\t",
            ""
        });
        CBCollection c = new LoadOldData().LoadCMB56file(file);
        File.Delete(file);

        Assert.Equal(2, c.getalltotal());
        // No volume column: volume 1; an empty issue: issue 0.
        Assert.Equal(new[] { "94", "0" }, c.getissues("X-Men", "1"));
        Assert.Equal(1200.5, c.findcomic(c.findcomicid("X-Men", 1, 94, "Very Fine")).getvalue());
        // An empty Value field loads as 0.
        Assert.Equal(0, c.findcomic(c.findcomicid("X-Men", 1, 0, "Good")).getvalue());
        Assert.Equal(2, c.getpublishertotal("Marvel"));
    }
}
