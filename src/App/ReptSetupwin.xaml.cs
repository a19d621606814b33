/*
 * A user control for building a column report from a collection. The user picks fields, styles
 * each column, previews the result in a FlowDocumentReader and prints it. Fields not yet chosen
 * sit in AvailableFieldsList. Chosen fields sit in SelectedFieldsList, and cellStyles holds one
 * ReportCellStyle per chosen field at the same index; every add, move, remove and update changes
 * both together. The editor controls hold working values that AddField and the update button copy
 * into a style. RefreshReport passes the row count box, title and detail settings to ShowReport,
 * which calls BuildDocument; GetReportData picks a data set from the filter, and
 * FlowDocumentReport turns it and cellStyles into the preview document. OnCreateReportClick writes
 * cellStyles back into the collection and marks it as having saved report settings, so later
 * editors built on that collection load those styles instead of the defaults.
 */
using CBLibrary2;
using FlowDocumentReportns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using WPFColorPickerLib;
using System.Threading.Tasks;

namespace App
{
    /// <summary>
    /// Interaction logic for ReptSetupwin.xaml
    /// </summary>
    public sealed partial class ReportEditorControl : UserControl, IBrowseView
    {
        private CBCollection collection = new CBCollection();
        /// <summary>
        /// One style per field in SelectedFieldsList, in the same order. Handlers read
        /// cellStyles[i] with SelectedFieldsList's selected index, so the two must never get out of
        /// step.
        /// </summary>
        private List<ReportCellStyle> cellStyles = new List<ReportCellStyle>();
        private FlowDocument flowDocument = new FlowDocument();
        /// <summary>
        /// dataName and dataFilter start at the same table value, which GetReportData tests
        /// dataName against; while dataName keeps it, the title, publisher, genre, character and
        /// creator filters fall back to all data.
        /// </summary>
        private string dataName = StringTable.ew(-1053022597);
        private string dataFilter = StringTable.ew(-1053022597);
        /// <summary>
        /// Chooses the GetReportData branch; compared with Equals, so it must match a table value
        /// exactly.
        /// </summary>
        private string filter = String.Empty;
        /// <summary>
        /// columns and padding are set only by the seven-argument constructor and are read only by
        /// the missing-issues branch of GetReportData, where padding goes through int.Parse.
        /// </summary>
        private string columns = String.Empty;
        private string padding = String.Empty;
        /// <summary>
        /// Kept as the original strings, smaller number first, by TrySetRange. They stay empty
        /// until it succeeds, and int.Parse in GetReportData throws on empty text.
        /// </summary>
        private string rangeStart = String.Empty;
        private string rangeEnd = String.Empty;
        public void SetContext(object e)
        {
            //Do nothing
        }
        public string GetTitle() { return StringTable.ew(-1053017267); }

        /// <summary>
        /// Returns the collection passed to the constructor; the parameterless constructor keeps
        /// the new empty one made by the field initializer.
        /// </summary>
        public CBCollection GetCollection() { return collection; }

        #region Creators
        /// <summary>
        /// Builds only the XAML. No fonts, fields or styles are loaded, and if InitializeComponent
        /// throws, the app navigates to a CollectionPanel that shows the exception message.
        /// </summary>
        public ReportEditorControl()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ek)
            {
                Navigation.Navigate(new CollectionPanel(this.collection, StringTable.ew(-1053023388) + ek.Message));
            }
        }

        /// <summary>
        /// Fields come from the saved report settings when the collection has them, otherwise from
        /// the built-in defaults.
        /// </summary>
        public ReportEditorControl(CBCollection cc, string filter = "All")
        {
            this.InitializeComponent();
            // The setup panel starts hidden, so the preview shows first.
            this.SetupGrid.Visibility = Visibility.Hidden;
            this.filter = filter;
            // Default colours go into the text boxes before any field is added, because AddField
            // copies those boxes into each new style.
            this.SetDefaultColors();

            this.collection = cc;
            // The font combos must be filled before SetDefaults runs: AddField reads
            // FontFamilyCombo.Items[SelectedIndex], and LoadFontFamilies sets that index to 0.
            this.LoadFontFamilies(this.FontFamilyCombo);
            this.LoadFontFamilies(this.StyleFontCombo);
            this.LoadFieldNames(this.AvailableFieldsList);
            // A collection whose report flag is set gets its saved styles back; otherwise the
            // built-in default fields are added.
            if (this.collection.getreportset())
            {
                this.LoadSavedFields();
            }
            else
            {
                this.SetDefaults();
            }
        }

        /// <summary>
        /// Same as the two-argument constructor, except that it also sets the data name and data
        /// filter used by GetReportData.
        /// </summary>
        public ReportEditorControl(CBCollection cc, string filter, string name, string datafilter = "none")
        {
            this.InitializeComponent();
            if (name != String.Empty)
            {
                // A datafilter equal to the table value or empty is replaced by the name. For
                // example, name "X" with datafilter "" gives dataName "X" and dataFilter "X". An
                // empty name leaves both fields at their initial value.
                if (datafilter == StringTable.ew(-1053022597) || datafilter == String.Empty)
                {
                    datafilter = name;
                }
                this.dataName = name;
                this.dataFilter = datafilter;
            }
            this.SetupGrid.Visibility = Visibility.Hidden;
            this.filter = filter;
            this.SetDefaultColors();

            this.collection = cc;
            this.LoadFontFamilies(this.FontFamilyCombo);
            this.LoadFontFamilies(this.StyleFontCombo);
            this.LoadFieldNames(this.AvailableFieldsList);
            if (this.collection.getreportset())
            {
                this.LoadSavedFields();
            }
            else
            {
                this.SetDefaults();
            }
        }

        /// <summary>
        /// Used for the missing-issues filter. It stores columns and pad1 for GetReportData, and
        /// only three named fields go into the available list, so SetDefaults can add only those
        /// three. randomCBs is not read. Any exception navigates to a CollectionPanel that shows
        /// the message.
        /// </summary>
        public ReportEditorControl(
            bool randomCBs,
            string filter,
            string columns,
            string pad1,
            string pad2,
            string pad3,
            CBCollection cc)
        {
            try
            {
                this.InitializeComponent();
                this.SetupGrid.Visibility = Visibility.Hidden;
                this.collection = cc;
                this.filter = filter;
                this.columns = columns;
                this.padding = pad1;
                this.LoadFontFamilies(this.FontFamilyCombo);
                this.LoadFontFamilies(this.StyleFontCombo);

                var fields = new string[] { StringTable.ew(-1053021073), StringTable.ew(-1053022714), StringTable.ew(-1053021061) };
                this.LoadNamedFields(this.AvailableFieldsList, fields);

                this.SetDefaultColors();
                this.SetDefaults();
                // pad2 and pad3 set the range when both are integers. Otherwise a fixed pair from
                // the string table is used instead.
                if (!this.TrySetRange(pad2, pad3))
                {
                    this.TrySetRange(StringTable.ew(-1053023561), StringTable.ew(-1053023569));
                }
            }
            catch (Exception e)
            {
                Navigation.Navigate(new CollectionPanel(cc, StringTable.ew(-1053023388) + e.Message));
            }
        }

        /// <summary>
        /// Only fields named in columns are offered. Padding and range stay empty, and the saved
        /// report settings are not consulted; SetDefaults adds just those default fields that
        /// appear in columns.
        /// </summary>
        public ReportEditorControl(CBCollection cc, string filter, bool randomCBs, params string[] columns)
        {
            try
            {
                this.InitializeComponent();
                this.SetupGrid.Visibility = Visibility.Hidden;
                this.filter = filter;
                this.SetDefaultColors();

                this.collection = cc;
                this.LoadFontFamilies(this.FontFamilyCombo);
                this.LoadFontFamilies(this.StyleFontCombo);
                this.LoadNamedFields(this.AvailableFieldsList, columns);

                this.SetDefaults();
            }
            catch (Exception exc)
            {
                Navigation.Navigate(new CollectionPanel(cc, StringTable.ew(-1053023388) + exc.Message));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Stores the two texts in numeric order. For example, ("50", "10") gives rangeStart "10"
        /// and rangeEnd "50"; equal numbers take the else branch, which gives the same result. If
        /// either text is not an int, it returns false and leaves the range unchanged.
        /// </summary>
        public bool TrySetRange(string s1, string s2)
        {
            try
            {
                int one, two;
                if (int.TryParse(s1, out one) && int.TryParse(s2, out two))
                {
                    if (one < two)
                    {
                        this.rangeStart = s1;
                        this.rangeEnd = s2;
                    }
                    else
                    {
                        this.rangeStart = s2;
                        this.rangeEnd = s1;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the editor as a new default report and refreshes the preview. LoadFieldNames
        /// refills the available list with every field, even when a constructor limited it.
        /// StyleFontCombo is not reloaded.
        /// </summary>
        public void ResetReport()
        {
            this.cellStyles.Clear();
            this.AvailableFieldsList.Items.Clear();
            this.SelectedFieldsList.Items.Clear();
            this.SetDefaultColors();
            // LoadFontFamilies appends, so the combo is cleared first; it then holds each system
            // font once and reselects the first entry.
            this.FontFamilyCombo.Items.Clear();
            this.LoadFontFamilies(this.FontFamilyCombo);
            this.LoadFieldNames(this.AvailableFieldsList);
            this.SetDefaults();

            this.RefreshReport();
        }

        /// <summary>
        /// Makes the report
        /// </summary>
        /// <param name="name">Name of the report This is the first item listed in the printed report</param>
        /// <param name="fs">Font size to be used</param>
        /// <param name="report">List of Report types</param>
        /// <param name="makeRandom">Makes each row a different collectible</param>
        /// <param name="cs">Select a few collectables</param>
        private async void ShowReport(string name, int fs, List<ReportCellStyle> report, bool makeRandom, string cs)
        {
            // BuildDocumentAsync builds the document before it returns its task, so once this
            // await finishes the document already sits in PreviewDocument.
            var d = await this.BuildDocumentAsync(name, fs, report, makeRandom, cs);
            this.LoadingGrid.Visibility = Visibility.Hidden;
            this.ViewProgressButton.Visibility = Visibility.Visible;
            try
            {
                // The reader's background follows the heading background box, not the data
                // background box.
                this.PreviewReader.Background = this.ToBrush(this.HeadingBackgroundBox.Text);
            }
            catch
            {
                // Text that is not a colour leaves the reader's background as it was.
            }
            this.PreviewReader.Document = this.PreviewDocument;
            this.PreviewReader.Zoom = this.PreviewReader.Zoom - this.PreviewReader.ZoomIncrement; // Force the reader to re-paginate            
        }

        /// <summary>
        /// The document is built on the calling thread. The task does no work and only returns
        /// true, so ShowReport has something to await.
        /// </summary>
        private Task<bool> BuildDocumentAsync(string name, int fs, List<ReportCellStyle> report, bool makeRandom, string cs)
        {
            this.PreviewDocument = this.BuildDocument(name, fs, report, makeRandom, cs);
            return Task.Factory.StartNew(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// Shows the loading panel and rebuilds the report preview
        /// </summary>
        private void RefreshReport()
        {
            // A row count box that is empty or not a number leaves the preview as it is. The cast
            // throws if the check box is indeterminate.
            int rowCount;
            if (!int.TryParse(this.RowCountBox.Text, out rowCount))
            {
                return;
            }
            this.LoadingText.Text = StringTable.ew(-1053023577);
            this.LoadingGrid.Visibility = Visibility.Visible;
            this.ViewProgressButton.Visibility = Visibility.Hidden;
            // The parsed row count goes into the second parameter of ShowReport and BuildDocument,
            // and from there to FlowDocumentReport.
            this.ShowReport(this.ReportTitleBox.Text, rowCount, this.cellStyles, (bool)this.ShowDetailCheck.IsChecked, this.DetailTextBox.Text);
        }

        /// <summary>
        /// Loads the report fields saved in the collection
        /// </summary>
        private void LoadSavedFields()
        {
            // Replaces the current style list with the saved one, then moves each name from the
            // available list to the end of the selected list. The selected list then matches
            // cellStyles index for index.
            this.cellStyles = this.collection.getreptfields();
            for (int i = 0; i < this.cellStyles.Count; i++)
            {
                this.AvailableFieldsList.Items.Remove(this.cellStyles[i].Name);
                this.SelectedFieldsList.Items.Add(this.cellStyles[i].Name);
            }
        }

        private void OnViewProgressClick(object sender, RoutedEventArgs e)
        {
            this.LoadingGrid.Visibility = Visibility.Hidden;
        }

        private IEnumerable<QueryReport> GetReportData()
        {
            // Filters are tried in a fixed order. The first four do not depend on dataName, and
            // the name-based filters are reached only when dataName was changed from its initial
            // value.
            if (this.filter.Equals(StringTable.ew(-1053021175)))
            {
                return this.collection.getalldata();
            }
            else if (this.filter.Equals(StringTable.ew(-1053021791)))
            {
                return this.collection.getwantdata();
            }
            else if (this.filter.Equals(StringTable.ew(-1053022640)))
            {
                return this.collection.getsubdata();
            }
            else if (this.filter.Equals(StringTable.ew(-1053022901)))
            {
                // The missing-issues query parses padding and the range with int.Parse, so it
                // throws unless the seven-argument constructor and TrySetRange have filled them
                // with numbers.
                return this.collection.misingissues(this.columns, int.Parse(this.padding), int.Parse(this.rangeStart), int.Parse(this.rangeEnd));
            }
            else if (this.dataName.Equals(StringTable.ew(-1053022597)))
            {
                return this.collection.getalldata();
            }
            else if (this.filter.Equals(StringTable.ew(-1053021073)))
            {
                return this.collection.gettitledata(this.dataName, this.dataFilter);
            }
            else if (this.filter.Equals(StringTable.ew(-1053021085)))
            {
                return this.collection.getpublisherdata(this.dataName, this.dataFilter);
            }
            else if (this.filter.Equals(StringTable.ew(-1053022335)))
            {
                return this.collection.getgenredata(this.dataName, this.dataFilter);
            }
            else if (this.filter.Equals(StringTable.ew(-1053022135)))
            {
                return this.collection.getcharacterdata(this.dataName, this.dataFilter);
            }
            else if (this.filter.Equals(StringTable.ew(-1053022588)))
            {
                // Unlike the other name-based queries, the creator query gets only the name,
                // without dataFilter.
                return this.collection.getcreatordata(this.dataName);
            }

            // A filter that matches none of the table values also gets all data.
            return this.collection.getalldata();
        }

        /// <summary>
        /// Set the initial values for the comboboxes and textboxes
        /// </summary>
        private void SetDefaults()
        {
            // The preferred font is selected only if it is installed. Otherwise FindIndex gives 0,
            // the first system font chosen by LoadFontFamilies.
            this.FontFamilyCombo.SelectedIndex = this.FindIndex(this.FontFamilyCombo, StringTable.ew(-1053023504));
            // Each AddField takes a snapshot of the current width and size settings, so each
            // SetSizes call sets the width and font sizes of the fields added after it, until the
            // next SetSizes call. Names that are not in the available list are skipped.
            this.SetSizes(StringTable.ew(-1053023514), StringTable.ew(-1053023528), StringTable.ew(-1053023535));
            this.AddField(StringTable.ew(-1053021073));
            this.SetSizes(StringTable.ew(-1053023543), StringTable.ew(-1053023528), StringTable.ew(-1053023535));
            this.AddField(StringTable.ew(-1053022714));
            this.AddField(StringTable.ew(-1053021061));
            this.SetSizes(StringTable.ew(-1053023550), StringTable.ew(-1053023528), StringTable.ew(-1053023535));

            this.AddField(StringTable.ew(-1053021085));
            this.SetSizes(StringTable.ew(-1053023685), StringTable.ew(-1053023528), StringTable.ew(-1053023535));

            this.AddField(StringTable.ew(-1053023700));
            this.AddField(StringTable.ew(-1053023716));
            this.SetSizes(StringTable.ew(-1053023732), StringTable.ew(-1053023528), StringTable.ew(-1053023535));
            this.AddField(StringTable.ew(-1053023739));
            this.AddField(StringTable.ew(-1053022335));
        }

        /// <summary>
        /// Sets the column width box and the text of the heading and data size combos that AddField
        /// reads next.
        /// </summary>
        private void SetSizes(string w, string h, string b)
        {
            this.WidthBox.Text = w;
            this.HeadingSizeCombo.Text = h;
            this.DataSizeCombo.Text = b;
        }

        /// <summary>
        /// Also resets the width box. The heading font colour and the data background take the same
        /// table value.
        /// </summary>
        private void SetDefaultColors()
        {
            this.WidthBox.Text = StringTable.ew(-1053023543);
            this.HeadingBackgroundBox.Text = StringTable.ew(-1053023623);
            this.HeadingFontColorBox.Text = StringTable.ew(-1053023633);
            this.DataBackgroundBox.Text = StringTable.ew(-1053023633);
            this.DataFontColorBox.Text = StringTable.ew(-1053023651);
            this.BorderColorBox.Text = StringTable.ew(-1053023661);
        }

        /// <summary>
        /// Only a name still in the available list is added, so a duplicate or an unknown name is
        /// ignored. The new style gets the name plus a copy of every editor control value.
        /// </summary>
        private void AddField(string name)
        {
            if (this.AvailableFieldsList.Items.Contains(name))
            {
                // Each combo read by index needs a selection; an index of -1 throws
                // ArgumentOutOfRangeException.
                ReportCellStyle cs = new ReportCellStyle(
                                        name,
                                        this.FontFamilyCombo.Items[this.FontFamilyCombo.SelectedIndex].ToString(),
                                        this.PaddingLeftBox.Text,
                                        this.PaddingRightBox.Text,
                                        this.PaddingTopBox.Text,
                                        this.PaddingBottomBox.Text,
                                        this.BorderColorBox.Text,
                                        this.BorderStyleCombo.Items[this.BorderStyleCombo.SelectedIndex].ToString(),
                                        this.WidthBox.Text,
                                        this.HeadingSizeCombo.Items[this.HeadingSizeCombo.SelectedIndex].ToString(),
                                        this.HeadingWeightCombo.Items[this.HeadingWeightCombo.SelectedIndex].ToString(),
                                        this.HeadingFontColorBox.Text,
                                        this.HeadingBackgroundBox.Text,
                                        this.DataSizeCombo.Items[this.DataSizeCombo.SelectedIndex].ToString(),
                                        this.DataWeightCombo.Items[this.DataWeightCombo.SelectedIndex].ToString(),
                                        this.DataFontColorBox.Text,
                                        this.DataBackgroundBox.Text
                    );

                // The style is appended and the name goes to the end of the selected list, so both
                // stay at the same index.
                this.cellStyles.Add(cs);
                this.AvailableFieldsList.Items.Remove(name);
                this.SelectedFieldsList.Items.Add(name);
            }
        }

        /// <summary>
        /// Leaves the editor for a CollectionPanel on the same collection, without saving the
        /// styles.
        /// </summary>
        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new CollectionPanel(this.collection));
        }

        /// <summary>
        /// Makes the report
        /// </summary>
        /// <param name="name">Name of the report This is the first item listed in the printed report</param>
        /// <param name="fs">Font size to be used</param>
        /// <param name="report">List of Report types</param>
        /// <param name="makeRandom">Makes each row a different collectible</param>
        /// <param name="cs">Select a few collectables</param>
        /// <returns>Returns the FlowDocument</returns>
        private FlowDocument BuildDocument(string name, int fs, List<ReportCellStyle> report, bool makeRandom, string cs)
        {
            // GetReportData runs on every build, so the data is read again each time the preview
            // is refreshed.
            var result = this.GetReportData();
            return new FlowDocumentReport(name, fs, report, result, makeRandom, cs).getreport();
        }

        private FlowDocument BuildDocumentFromControls()
        {
            var result = this.GetReportData();
            // Reads the controls directly. int.Parse throws on a row count that is not a number,
            // and the bool cast throws when the check box is indeterminate.
            return new FlowDocumentReport(this.ReportTitleBox.Text, int.Parse(this.RowCountBox.Text), this.cellStyles, result, (bool)this.ShowDetailCheck.IsChecked, this.DetailTextBox.Text).getreport();
        }

        /// <summary>
        /// Throws when the text is not a colour BrushConverter recognizes. ShowReport catches that.
        /// </summary>
        private Brush ToBrush(string hexcolor)
        {
            BrushConverter bc = new BrushConverter();
            return (Brush)bc.ConvertFromString(hexcolor);
        }

        /// <summary>
        /// Creates the xaml markup for the data template
        /// </summary>
        private string CreateDataTemplateMarkup()
        {
            // Builds markup text from fixed table pieces. For each field it adds two pieces around
            // the field name and one around its type, then closes the markup after the loop.
            List<FieldType> types = QueryReport.getFields();
            string val = StringTable.ew(-1053023679);
            // Sort uses FieldType's default comparison, so the fields come out in that order
            // rather than the order getFields returns.
            types.Sort();
            for (int i = 0; i < types.Count; i++)
            {
                val += StringTable.ew(-1053023824) + types[i].Name + StringTable.ew(-1053023844);
                val += StringTable.ew(-1053023851) + types[i].Name + StringTable.ew(-1053023865);
                val += StringTable.ew(-1053023758) + types[i].Type + StringTable.ew(-1053023787);
            }
            val += StringTable.ew(-1053023941);

            return val;
        }

        /// <summary>
        /// Creates the xaml mark up for the columns
        /// </summary>
        private string CreateColumnsMarkup()
        {
            // Adds one column piece per style, carrying that style's Width, in the order of the
            // selected list.
            string val = StringTable.ew(-1053023957);
            for (int i = 0; i < this.cellStyles.Count; i++)
            {
                val += StringTable.ew(-1053023983) + this.cellStyles[i].Width + StringTable.ew(-1053023882);
            }
            val += StringTable.ew(-1053023913);

            return val;
        }

        private string CreateResourcesMarkup()
        {
            // Heading styles come first, then data styles, each wrapped in fixed table pieces.
            return StringTable.ew(-1053024066) + this.CreateHeadingStylesMarkup() + StringTable.ew(-1053024005) + this.CreateDataStylesMarkup() + StringTable.ew(-1053024219);
        }

        private string CreateHeadingStylesMarkup()
        {
            string val = String.Empty;
            for (int i = 0; i < this.cellStyles.Count; i++)
            {
                // Heading styles are numbered from 2: the first style gets 2 and the third gets 4.
                // Each entry carries the font, heading size, weight and colour, border, heading
                // background and the four paddings.
                val += StringTable.ew(-1053024140) + (i + 2).ToString() + StringTable.ew(-1053016131);
                val += this.cellStyles[i].Name;
                val += StringTable.ew(-1053016122) + this.cellStyles[i].FontName + StringTable.ew(-1053016286) + this.cellStyles[i].HeadingRow.FontSize + StringTable.ew(-1053016319);
                val += StringTable.ew(-1053016211) + this.cellStyles[i].HeadingRow.FontWeight + StringTable.ew(-1053016232) + this.cellStyles[i].HeadingRow.FontColor + StringTable.ew(-1053016388);
                val += StringTable.ew(-1053016397) + (i + 2).ToString() + StringTable.ew(-1053016371);
                val += StringTable.ew(-1053016523) + this.cellStyles[i].BorderColor + StringTable.ew(-1053016556) + this.cellStyles[i].BorderStyle + StringTable.ew(-1053016573);
                val += StringTable.ew(-1053016476) + this.cellStyles[i].HeadingRow.BackgroundColor + StringTable.ew(-1053016500);
                val += StringTable.ew(-1053016651) + this.cellStyles[i].PaddingLeft + StringTable.ew(-1053016671) + this.cellStyles[i].PaddingRight + StringTable.ew(-1053016577) + this.cellStyles[i].PaddingTop + StringTable.ew(-1053016620) + this.cellStyles[i].PaddingBottom + StringTable.ew(-1053016782);
            }

            return val;
        }

        private string CreateDataStylesMarkup()
        {
            string val = String.Empty;
            for (int i = 0; i < this.cellStyles.Count; i++)
            {
                // Data styles are keyed by the field name instead of a number, and use the DataRow
                // values in place of HeadingRow.
                val += StringTable.ew(-1053016731) + this.cellStyles[i].Name + StringTable.ew(-1053016905);
                val += StringTable.ew(-1053016846);
                val += this.cellStyles[i].Name;
                val += StringTable.ew(-1053017042) + this.cellStyles[i].FontName + StringTable.ew(-1053016286) + this.cellStyles[i].DataRow.FontSize;
                val += StringTable.ew(-1053016319);
                val += StringTable.ew(-1053016211) + this.cellStyles[i].DataRow.FontWeight + StringTable.ew(-1053016232) + this.cellStyles[i].DataRow.FontColor + StringTable.ew(-1053016388);
                val += StringTable.ew(-1053017088) + this.cellStyles[i].Name + StringTable.ew(-1053016371);
                val += StringTable.ew(-1053016523) + this.cellStyles[i].BorderColor + StringTable.ew(-1053016556) + this.cellStyles[i].BorderStyle + StringTable.ew(-1053016573);
                val += StringTable.ew(-1053016476) + this.cellStyles[i].DataRow.BackgroundColor + StringTable.ew(-1053016500);
                val += StringTable.ew(-1053016651) + this.cellStyles[i].PaddingLeft + StringTable.ew(-1053016671) + this.cellStyles[i].PaddingRight + StringTable.ew(-1053016577) + this.cellStyles[i].PaddingTop + StringTable.ew(-1053016620) + this.cellStyles[i].PaddingBottom + StringTable.ew(-1053016782);
            }

            return val;
        }

        /// <summary>
        /// Create the xaml mark up for the data template
        /// </summary>
        private string CreateQuickInfoTemplate()
        {
            string val = StringTable.ew(-1053017209);
            for (int i = 0; i < this.cellStyles.Count; i++)
            {
                // The same fixed piece is repeated once per style; with three selected fields it
                // appears three times between the opening and closing pieces.
                val += StringTable.ew(-1053017131);
            }
            val += StringTable.ew(-1053017284);

            return val;
        }

        /// <summary>
        /// Maps true and false to one of two fixed table strings.
        /// </summary>
        private string BoolToText(bool selected)
        {
            if (selected)
            {
                return StringTable.ew(-1053017332);
            }
            return StringTable.ew(-1053017337);
        }

        /// <summary>
        /// Sets the values in the fonts combo box and selects the first item
        /// </summary>
        /// <param name="c">Combo box to set the values to</param>
        public void LoadFontFamilies(ComboBox c)
        {
            // Appends every installed font family, so the combo must be cleared first when it is
            // refilled. The items are FontFamily objects, and AddField and FindIndex compare them
            // through their string form.
            foreach (System.Windows.Media.FontFamily font in System.Windows.Media.Fonts.SystemFontFamilies)
            {
                c.Items.Add(font);
            }
            c.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the values in the List Box and selects the first item
        /// </summary>
        /// <param name="l">List box to set values to</param>
        public void LoadFieldNames(ListBox l)
        {
            // Adds every field name in getFields order and selects the first, so the add button
            // has a target at once.
            List<FieldType> types = QueryReport.getFields();
            for (int i = 0; i < types.Count; i++)
            {
                l.Items.Add(types[i].Name);
            }
            l.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps getFields order and skips names that getFields does not know. For example, items
        /// {B, A} with fields A, B, C gives A then B. Unlike LoadFieldNames, it sets no selection.
        /// </summary>
        public void LoadNamedFields(ListBox l, string[] items)
        {
            List<FieldType> types = QueryReport.getFields();
            for (int i = 0; i < types.Count; i++)
            {
                if (items.Contains(types[i].Name))
                {
                    l.Items.Add(types[i].Name);
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Converts a color to a hex ARGB value
        /// </summary>
        /// <param name="c">Color to convert</param>
        /// <param name="includeAlpha">whether or not the alpha channel should be included</param>
        /// <returns>A hexadecimal string representation of the color</returns>
        public static string ColorToHex(Color c, bool includeAlpha)
        {
            // Every channel uses the same format string. When includeAlpha is false the alpha slot
            // is an empty string, so only the red, green and blue parts remain.
            return string.Format(StringTable.ew(-1053017221), includeAlpha ? c.A.ToString(StringTable.ew(-1053017241)) : string.Empty, c.R.ToString(StringTable.ew(-1053017241)), c.G.ToString(StringTable.ew(-1053017241)), c.B.ToString(StringTable.ew(-1053017241)));
        }

        /// <summary>
        /// Converts a hex formatted color to a wpf Color
        /// </summary>
        /// <param name="c">Color in hex format</param>
        /// <returns>A Color with the new color</returns>
        public static Color ParseColor(string c)
        {
            // ColorConverter throws on text it can't read; UpdateSwatch catches that.
            return (Color)ColorConverter.ConvertFromString(c);
        }
        /// <summary>
        /// Sets and updates the heading font color
        /// </summary>
        private void OnHeadingFontColorChanged(object sender, TextChangedEventArgs e)
        {
            // The heading font colour box drives two swatches, one in the setup panel and one in
            // the style editor, so both always show the same colour.
            this.UpdateSwatch(this.HeadingFontColorSwatch, this.HeadingFontColorBox);
            this.UpdateSwatch(this.StyleHeadingFontSwatch, this.HeadingFontColorBox);
        }

        /// <summary>
        /// If the text is not yet a colour (for example, half typed), the swatch keeps its last
        /// fill.
        /// </summary>
        private void UpdateSwatch(Rectangle r, TextBox t)
        {
            try
            {
                r.Fill = new SolidColorBrush(ReportEditorControl.ParseColor(t.Text));
            }
            catch
            {
                //Do Nothing
            }
        }

        /// <summary>
        /// Sets and updates the data font color
        /// </summary>
        private void OnDataFontColorChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateSwatch(this.DataFontColorSwatch, this.DataFontColorBox);
            this.UpdateSwatch(this.StyleDataFontSwatch, this.DataFontColorBox);
        }

        /// <summary>
        /// Sets and updates the heading background color
        /// </summary>
        private void OnHeadingBackgroundChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateSwatch(this.HeadingBackgroundSwatch, this.HeadingBackgroundBox);
            this.UpdateSwatch(this.StyleHeadingBackgroundSwatch, this.HeadingBackgroundBox);
        }

        /// <summary>
        /// Sets and updates the data background color
        /// </summary>
        private void OnDataBackgroundChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateSwatch(this.DataBackgroundSwatch, this.DataBackgroundBox);
            this.UpdateSwatch(this.StyleDataBackgroundSwatch, this.DataBackgroundBox);
        }

        /// <summary>
        /// Sets and updates the border color
        /// </summary>
        private void OnBorderColorChanged(object sender, TextChangedEventArgs e)
        {
            // The border colour has no style-editor swatch, so only one swatch is updated.
            this.UpdateSwatch(this.BorderColorSwatch, this.BorderColorBox);
        }

        /// <summary>
        /// Each swatch opens the picker for its own text box.
        /// </summary>
        private void OnHeadingFontSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.HeadingFontColorSwatch, this.HeadingFontColorBox);
        }

        /// <summary>
        /// The dialog starts at the swatch's current colour. If Fill is not a SolidColorBrush, or
        /// ShowDialog returns null, the cast throws, the catch swallows it and nothing changes. On
        /// OK only the text box is written, without alpha; the swatch is repainted by UpdateSwatch
        /// when the matching changed handler runs.
        /// </summary>
        private void PickColor(Rectangle r, TextBox t)
        {
            try
            {
                ColorDialog cd = new ColorDialog();
                cd.SelectedColor = ((SolidColorBrush)r.Fill).Color;
                if ((bool)cd.ShowDialog())
                {
                    t.Text = ReportEditorControl.ColorToHex(cd.SelectedColor, false);
                }
            }
            catch
            {
                //Do Nothing
            }
        }

        private void OnDataFontSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.DataFontColorSwatch, this.DataFontColorBox);
        }

        private void OnHeadingBackgroundSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.HeadingBackgroundSwatch, this.HeadingBackgroundBox);
        }

        private void OnDataBackgroundSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.DataBackgroundSwatch, this.DataBackgroundBox);
        }

        private void OnBorderSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.BorderColorSwatch, this.BorderColorBox);
        }

        /// <summary>
        /// Closes the setup panels, rebuilds the report and saves the field settings
        /// </summary>
        private void OnCreateReportClick(object sender, RoutedEventArgs e)
        {
            // The preview is rebuilt before saving. The rebuild completes synchronously. A row count
            // that is not a number leaves the preview as it was, and the fields are still saved.
            this.SetupGrid.Visibility = Visibility.Hidden;
            this.ExtraOptionsGrid.Visibility = Visibility.Hidden;
            this.RefreshReport();

            // Saving sets the report flag, so the saved-settings constructors call LoadSavedFields
            // instead of SetDefaults for this collection.
            this.collection.setreptfields(this.cellStyles);
            this.collection.setreportset(true);
            this.MainGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Switches from the preview to the setup panel.
        /// </summary>
        private void OnShowEditorClick(object sender, RoutedEventArgs e)
        {
            this.SetupGrid.Visibility = Visibility.Visible;
            this.MainGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The button's content tells the mode. In add mode it adds the selected available field;
        /// otherwise it replaces the selected field's style with the current editor values.
        /// </summary>
        private void OnAddRemoveClick(object sender, RoutedEventArgs e)
        {
            if (this.AddRemoveButton.Content.Equals(StringTable.ew(-1053020739)))
            {
                if (this.AvailableFieldsList.SelectedIndex > -1)
                {
                    string fieldName = this.AvailableFieldsList.Items[this.AvailableFieldsList.SelectedIndex].ToString();
                    this.AddField(fieldName);
                }
            }
            else
            {
                // Update mode needs a selected field, whose index also picks its style.
                int i = this.SelectedFieldsList.SelectedIndex;
                if (i < 0)
                {
                    return;
                }

                ReportCellStyle cs = new ReportCellStyle(
                                        this.cellStyles[i].Name,
                                        this.FontFamilyCombo.Items[this.FontFamilyCombo.SelectedIndex].ToString(),
                                        this.PaddingLeftBox.Text,
                                        this.PaddingRightBox.Text,
                                        this.PaddingTopBox.Text,
                                        this.PaddingBottomBox.Text,
                                        this.BorderColorBox.Text,
                                        this.BorderStyleCombo.Items[this.BorderStyleCombo.SelectedIndex].ToString(),
                                        this.WidthBox.Text,
                                        this.HeadingSizeCombo.Items[this.HeadingSizeCombo.SelectedIndex].ToString(),
                                        this.HeadingWeightCombo.Items[this.HeadingWeightCombo.SelectedIndex].ToString(),
                                        this.HeadingFontColorBox.Text,
                                        this.HeadingBackgroundBox.Text,
                                        this.DataSizeCombo.Items[this.DataSizeCombo.SelectedIndex].ToString(),
                                        this.DataWeightCombo.Items[this.DataWeightCombo.SelectedIndex].ToString(),
                                        this.DataFontColorBox.Text,
                                        this.DataBackgroundBox.Text
                                    );

                // A new style object replaces the old one at the same index, keeping the field
                // name, so the list and cellStyles stay aligned.
                this.cellStyles[i] = cs;
            }
        }

        private void OnAvailableFieldsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the other list's selection keeps only one list active, so the add/update
            // button acts on a single field. The cleared list still raises its own
            // SelectionChanged; both handlers return at once when their own list has no
            // selection, so neither clears the pick just made.
            if (this.AvailableFieldsList.SelectedIndex < 0)
                return;
            this.SelectedFieldsList.SelectedIndex = -1;
            this.AddRemoveButton.Content = StringTable.ew(-1053020739);
        }

        private void OnSelectedFieldsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting AvailableFieldsList.SelectedIndex to -1 raises its SelectionChanged, which
            // returns at once because that list then has no selection.
            if (this.SelectedFieldsList.SelectedIndex < 0)
                return;
            this.AvailableFieldsList.SelectedIndex = -1;
            this.AddRemoveButton.Content = StringTable.ew(-1053017256);

            // If anything below throws, the empty catch turns that into "leave the editor controls
            // as they are".
            try
            {
                var i = this.SelectedFieldsList.SelectedIndex;
                // FindIndex returns 0 for a value it can't find, so a saved font that is no longer
                // installed shows as the first system font.
                this.FontFamilyCombo.SelectedIndex = this.FindIndex(this.FontFamilyCombo, this.cellStyles[i].FontName);
                this.PaddingLeftBox.Text = this.cellStyles[i].PaddingLeft;
                this.PaddingRightBox.Text = this.cellStyles[i].PaddingRight;
                this.PaddingTopBox.Text = this.cellStyles[i].PaddingTop;
                this.PaddingBottomBox.Text = this.cellStyles[i].PaddingBottom;
                this.BorderStyleCombo.SelectedIndex = this.FindIndex(this.BorderStyleCombo, this.cellStyles[i].BorderStyle);
                this.BorderColorBox.Text = this.cellStyles[i].BorderColor;
                this.WidthBox.Text = this.cellStyles[i].Width;
                this.HeadingSizeCombo.SelectedIndex = this.FindIndex(this.HeadingSizeCombo, this.cellStyles[i].HeadingRow.FontSize);
                this.HeadingWeightCombo.SelectedIndex = this.FindIndex(this.HeadingWeightCombo, this.cellStyles[i].HeadingRow.FontWeight);
                this.HeadingFontColorBox.Text = this.cellStyles[i].HeadingRow.FontColor;
                this.HeadingBackgroundBox.Text = this.cellStyles[i].HeadingRow.BackgroundColor;
                this.DataSizeCombo.SelectedIndex = this.FindIndex(this.DataSizeCombo, this.cellStyles[i].DataRow.FontSize);
                this.DataWeightCombo.SelectedIndex = this.FindIndex(this.DataWeightCombo, this.cellStyles[i].DataRow.FontWeight);
                this.DataFontColorBox.Text = this.cellStyles[i].DataRow.FontColor;
                this.DataBackgroundBox.Text = this.cellStyles[i].DataRow.BackgroundColor;
            }
            catch
            {
                //Do nothing
            }
        }

        /// <summary>
        /// Returns the first item whose string form equals compare exactly, or 0 if none does,
        /// including when the combo is empty; the caller can't tell a miss from a match at index 0.
        /// </summary>
        private int FindIndex(ComboBox b, string compare)
        {
            for (int i = 0; i < b.Items.Count; i++)
            {
                if (b.Items[i].ToString().Equals(compare))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Moves the item up This is a helper method
        /// </summary>
        public void MoveFieldUp()
        {
            this.MoveField(-1);
        }

        /// <summary>
        /// Moves the item down This is a helper method
        /// </summary>
        public void MoveFieldDown()
        {
            this.MoveField(1);
        }

        /// <summary>
        /// Decides how to move the items up or down
        /// </summary>
        /// <param name="moveDirection">-1 is up 1 is down</param>
        public void MoveField(int moveDirection)
        {
            // Moves the selected field and its style by one place in both lists together.
            if (this.SelectedFieldsList.SelectedItem == null || this.SelectedFieldsList.SelectedIndex < 0)
                return; 

            // For example, with index 2 selected, moving up gives 1; moving past either end
            // returns without a change.
            int newIndex = this.SelectedFieldsList.SelectedIndex + moveDirection;

            if (newIndex < 0 || newIndex >= this.SelectedFieldsList.Items.Count)
                return; //index out of range

            object selected = this.SelectedFieldsList.SelectedItem;
            ReportCellStyle r = this.cellStyles[this.SelectedFieldsList.SelectedIndex];

            // Removing the selected item clears the selection, and that SelectionChanged returns
            // at once.
            this.SelectedFieldsList.Items.Remove(selected);
            this.cellStyles.Remove(r);

            this.SelectedFieldsList.Items.Insert(newIndex, selected);
            this.cellStyles.Insert(newIndex, r);
            // Reselecting the moved item reloads its style into the editor and lets repeated
            // clicks keep moving it.
            this.SelectedFieldsList.SelectedIndex = newIndex;
        }

        private void OnMoveUpClick(object sender, RoutedEventArgs e)
        {
            this.MoveFieldUp();
        }

        private void OnMoveDownClick(object sender, RoutedEventArgs e)
        {
            this.MoveFieldDown();
        }

        /// <summary>
        /// Requires a selected field.
        /// </summary>
        private void OnRemoveClick(object sender, RoutedEventArgs e)
        {
            if (this.SelectedFieldsList.SelectedItem == null || this.SelectedFieldsList.SelectedIndex < 0)
            {
                return;
            }

            int i = this.SelectedFieldsList.SelectedIndex;
            // The name is read before the style is removed and goes back to the end of the
            // available list, not to its original place.
            this.AvailableFieldsList.Items.Add(this.cellStyles[i].Name);
            this.cellStyles.RemoveAt(i);
            this.SelectedFieldsList.Items.RemoveAt(i);
        }

        private void OnResetClick(object sender, RoutedEventArgs e)
        {
            this.ResetReport();
        }

        /// <summary>
        /// Enables printing before calling Print, which opens the print dialog for the document
        /// shown in the reader.
        /// </summary>
        private void OnPrintClick(object sender, RoutedEventArgs e)
        {
            this.PreviewReader.IsPrintEnabled = true;
            this.PreviewReader.Print();
        }

        private void OnCloseOptionsClick(object sender, RoutedEventArgs e)
        {
            this.ExtraOptionsGrid.Visibility = Visibility.Hidden;
        }

        private void OnOpenOptionsClick(object sender, RoutedEventArgs e)
        {
            this.ExtraOptionsGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The same toggle as OnShowDetailCheckedChanged. An indeterminate check box makes the cast
        /// throw, and the catch leaves the visibility unchanged.
        /// </summary>
        private void OnShowDetailClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((bool)this.ShowDetailCheck.IsChecked)
                {
                    this.DetailTextBox.Visibility = Visibility.Visible;
                }
                else
                {
                    this.DetailTextBox.Visibility = Visibility.Hidden;
                }
            }
            catch
            {
                //Do nothing
            }
        }

        /// <summary>
        /// Hidden keeps the box's layout space, so the panel does not shift when it toggles.
        /// </summary>
        private void OnShowDetailCheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((bool)this.ShowDetailCheck.IsChecked)
                {
                    this.DetailTextBox.Visibility = Visibility.Visible;
                }
                else
                {
                    this.DetailTextBox.Visibility = Visibility.Hidden;
                }
            }
            catch
            {
                //Do Nothing
            }
        }

        /// <summary>
        /// Builds the first preview once the grid has loaded, using the fields and sizes set by the
        /// constructor.
        /// </summary>
        private void OnGridLoaded(object sender, RoutedEventArgs e)
        {
            this.RefreshReport();
        }

        /// <summary>
        /// The style editor's swatches write to the same colour boxes as the setup panel, so both
        /// sets of swatches stay in step.
        /// </summary>
        private void OnStyleDataFontSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.StyleDataFontSwatch, this.DataFontColorBox);
        }

        private void OnStyleDataBackgroundSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.StyleDataBackgroundSwatch, this.DataBackgroundBox);
        }

        private void OnStyleHeadingFontSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.StyleHeadingFontSwatch, this.HeadingFontColorBox);
        }

        private void OnStyleHeadingBackgroundSwatchMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PickColor(this.StyleHeadingBackgroundSwatch, this.HeadingBackgroundBox);
        }

        /// <summary>
        /// Overwrites the font, the heading and data sizes and weights, and the four colours of
        /// every selected style in place. Width, padding and border stay as they were. With no
        /// fields selected it only closes the panel.
        /// </summary>
        private void OnApplyStyleClick(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.cellStyles.Count; i++)
            {               
                // SelectedValue is null when the combo has no selection, and ToString then throws;
                // nothing here catches that.
                this.cellStyles[i].FontName = this.StyleFontCombo.SelectedValue.ToString();

                //{\Headings Font Settings}
                this.cellStyles[i].HeadingRow.FontSize = this.StyleHeadingSizeCombo.SelectedValue.ToString();
                this.cellStyles[i].HeadingRow.FontWeight = this.StyleHeadingWeightCombo.SelectedValue.ToString();
                this.cellStyles[i].HeadingRow.BackgroundColor = this.HeadingBackgroundBox.Text;
                this.cellStyles[i].HeadingRow.FontColor = this.HeadingFontColorBox.Text;

                //{\Data Font Settings}
                this.cellStyles[i].DataRow.FontSize = this.StyleDataSizeCombo.SelectedValue.ToString();
                this.cellStyles[i].DataRow.FontWeight = this.StyleDataWeightCombo.SelectedValue.ToString();
                this.cellStyles[i].DataRow.BackgroundColor = this.DataBackgroundBox.Text;
                this.cellStyles[i].DataRow.FontColor = this.DataFontColorBox.Text;
            }

            // The preview is not rebuilt here; the new styles show at the next refresh, and they
            // are saved only by OnCreateReportClick.
            this.StyleEditorGrid.Visibility = Visibility.Hidden;
        }

        private void OnCloseStyleClick(object sender, RoutedEventArgs e)
        {
            this.StyleEditorGrid.Visibility = Visibility.Hidden;
        }

        private void OnOpenStyleClick(object sender, RoutedEventArgs e)
        {
            this.StyleEditorGrid.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
