using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CBLibrary2;

namespace OldDataFiles
{
    /// <summary>
    /// Imports the files that the program's earlier versions wrote: two dBase III tables and a
    /// tab-separated text export, one owned comic per record. The collection returned has no file
    /// name, so it is saved through Save As.
    /// </summary>
    public class LoadOldData
    {
        /// <summary>
        /// The older table predates volumes: every comic it holds goes into volume 1.
        /// </summary>
        public CBCollection LoadOldDBF(string file)
        {
            return buildcollection(readdbf(file), true);
        }

        public CBCollection Loaddbf(string file)
        {
            return buildcollection(readdbf(file), false);
        }

        /// <summary>
        /// Tab-separated lines; the first holds the column names.
        /// </summary>
        public CBCollection LoadCMB56file(string file)
        {
            string[] lines = File.ReadAllLines(file);
            string[] names = lines.Length == 0 ? new string[0] : lines[0].Split('\t');
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            foreach (string line in lines.Skip(1).Where(l => l.Trim() != string.Empty))
            {
                string[] values = line.Split('\t');
                Dictionary<string, string> record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < names.Length && i < values.Length; i++)
                {
                    record[names[i].Trim()] = values[i].Trim();
                }
                records.Add(record);
            }
            return buildcollection(records, false);
        }

        /// <summary>
        /// Reads a dBase III table: the record count at byte 4, the header length at byte 8 and
        /// the record length at byte 10, then 32-byte field descriptors from byte 32 up to the 0x0D
        /// terminator. Each record starts with a deletion flag; '*' records are skipped.
        /// </summary>
        private static List<Dictionary<string, string>> readdbf(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            Encoding text = Encoding.GetEncoding("iso-8859-1");
            int count = BitConverter.ToInt32(data, 4);
            int headerlength = BitConverter.ToUInt16(data, 8);
            int recordlength = BitConverter.ToUInt16(data, 10);
            List<KeyValuePair<string, int>> fields = new List<KeyValuePair<string, int>>();
            for (int at = 32; at + 32 <= data.Length && data[at] != 0x0D; at += 32)
            {
                string name = text.GetString(data, at, 11).Split('\0')[0].Trim();
                fields.Add(new KeyValuePair<string, int>(name, data[at + 16]));
            }
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            for (int r = 0; r < count; r++)
            {
                int at = headerlength + r * recordlength;
                if (at + recordlength > data.Length)
                {
                    break;
                }
                if (data[at] == '*')
                {
                    continue;
                }
                Dictionary<string, string> record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                at++;
                foreach (KeyValuePair<string, int> field in fields)
                {
                    record[field.Key] = text.GetString(data, at, field.Value).Trim();
                    at += field.Value;
                }
                records.Add(record);
            }
            return records;
        }

        /// <summary>
        /// Adds each record's publisher, title and issue when not yet held, then its copy.
        /// </summary>
        private static CBCollection buildcollection(List<Dictionary<string, string>> records, bool firstvolume)
        {
            CBCollection collection = new CBCollection();
            foreach (Dictionary<string, string> record in records)
            {
                string title = gettext(record, "TITLE");
                int volume = firstvolume ? 1 : (int)getnumber(record, "VOLUME", 1);
                int issue = (int)getnumber(record, "ISSUE", 0);
                string publisher = gettext(record, "PUBLISHER");
                if (collection.findpubid(publisher) == -1)
                {
                    collection.addpublisher(publisher, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                if (collection.findtitleid(title, volume) == -1)
                {
                    collection.addtitle(title, volume, publisher, string.Empty, string.Empty, 0, 0, string.Empty, string.Empty);
                }
                if (collection.findissueid(title, volume, issue) == -1)
                {
                    collection.addissues(title, volume, issue, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                collection.addcomic(title, volume, issue, getnumber(record, "PAID", 0), getnumber(record, "VALUE", 0), DateTime.Today, gettext(record, "CONDITION"), string.Empty, string.Empty, 1, string.Empty);
            }
            return collection;
        }

        private static string gettext(Dictionary<string, string> record, string column)
        {
            string value;
            return record.TryGetValue(column, out value) ? value : string.Empty;
        }

        /// <summary>
        /// A missing, empty or unreadable number gives the default.
        /// </summary>
        private static double getnumber(Dictionary<string, string> record, string column, double fallback)
        {
            double value;
            return double.TryParse(gettext(record, column), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }
    }
}
