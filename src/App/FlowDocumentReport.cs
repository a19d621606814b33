/*
 * Turns a list of column styles and a list of report rows into a WPF FlowDocument. The constructor
 * copies the rows and may cut them down to a random subset. getreport then writes the name
 * paragraph and one table whose columns follow the style list in order. Every cell comes from
 * Cell, which takes font family, border and padding from the column style, and size, weight and
 * colours from the heading or data row style, each converted from its string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using CBLibrary2;

namespace FlowDocumentReportns
{
    /// <summary>
    /// Builds the printed report: the report name as a heading, then a table with one column per
    /// cell style, a heading row of the style names and one row per report row.
    /// </summary>
    public class FlowDocumentReport
    {
        private readonly string name;
        private readonly int fontSize;
        private readonly List<ReportCellStyle> styles;
        private readonly List<QueryReport> rows;

        /// <param name="makeRandom">Makes each row a different collectible</param>
        /// <param name="count">Select a few collectables: how many rows are picked at random</param>
        public FlowDocumentReport(string name, int fontSize, List<ReportCellStyle> styles, IEnumerable<QueryReport> rows, bool makeRandom, string count)
        {
            this.name = name;
            this.fontSize = fontSize;
            this.styles = styles;
            this.rows = rows.ToList();
            int picks;
            // The random pick runs only when count parses to a number from 0 up to one less than
            // the row count. With 10 rows, "3" keeps 3 shuffled rows, while "10", "-1" or "abc"
            // keep all 10 in their given order, and "0" leaves only the heading row.
            if (makeRandom && int.TryParse(count, out picks) && picks >= 0 && picks < this.rows.Count)
            {
                Random random = new Random();
                // Each row gets a fresh random key, which shuffles the list; Take then keeps the
                // first picks of it.
                this.rows = this.rows.OrderBy(r => random.Next()).Take(picks).ToList();
            }
        }

        public FlowDocument getreport()
        {
            FlowDocument document = new FlowDocument();
            document.Blocks.Add(new Paragraph(new Run(name)) { FontSize = fontSize });
            Table table = new Table { CellSpacing = 0 };
            foreach (ReportCellStyle style in styles)
            {
                // Width goes through GridLengthConverter, so "120" gives 120 pixels; text the
                // converter cannot read throws, and no report is built.
                table.Columns.Add(new TableColumn { Width = (GridLength)new GridLengthConverter().ConvertFromString(style.Width) });
            }
            TableRowGroup group = new TableRowGroup();
            TableRow heading = new TableRow();
            foreach (ReportCellStyle style in styles)
            {
                heading.Cells.Add(Cell(style.Name, style, style.HeadingRow));
            }
            group.Rows.Add(heading);
            foreach (QueryReport row in rows)
            {
                TableRow data = new TableRow();
                foreach (ReportCellStyle style in styles)
                {
                    // The value is the public QueryReport property named exactly as the style; a
                    // name with no such property gives null, which Convert.ToString turns into an
                    // empty cell rather than an error.
                    System.Reflection.PropertyInfo property = typeof(QueryReport).GetProperty(style.Name);
                    object value = property == null ? null : property.GetValue(row, null);
                    data.Cells.Add(Cell(Convert.ToString(value), style, style.DataRow));
                }
                group.Rows.Add(data);
            }
            table.RowGroups.Add(group);
            document.Blocks.Add(table);
            return document;
        }

        private static TableCell Cell(string text, ReportCellStyle style, ReportRowStyle row)
        {
            // Every setting is converted from its string afresh for each cell; the Thickness
            // constructor takes left, top, right, bottom, hence the padding order.
            return new TableCell(new Paragraph(new Run(text)))
            {
                FontFamily = new FontFamily(style.FontName),
                FontSize = (double)new FontSizeConverter().ConvertFromString(row.FontSize),
                FontWeight = (FontWeight)new FontWeightConverter().ConvertFromString(row.FontWeight),
                Foreground = (Brush)new BrushConverter().ConvertFromString(row.FontColor),
                Background = (Brush)new BrushConverter().ConvertFromString(row.BackgroundColor),
                BorderBrush = (Brush)new BrushConverter().ConvertFromString(style.BorderColor),
                BorderThickness = (Thickness)new ThicknessConverter().ConvertFromString(style.BorderStyle),
                Padding = new Thickness(Pad(style.PaddingLeft), Pad(style.PaddingTop), Pad(style.PaddingRight), Pad(style.PaddingBottom))
            };
        }

        private static double Pad(string padding)
        {
            // Null or empty padding means zero; any other text is parsed with the current culture
            // and throws if it is not a number.
            return string.IsNullOrEmpty(padding) ? 0 : double.Parse(padding);
        }
    }
}
