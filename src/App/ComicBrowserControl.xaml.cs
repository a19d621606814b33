/*
 * Shows the comics of a collection in a data grid and the details of the selected comic beside it.
 * The constructor chooses which query fills the grid. When a row is selected, the handler looks up
 * the comic, then its issue, its title and its publisher in the collection, keeps them in the
 * current* fields, and ShowDetails paints labels and the decoded cover from them. Delete, the
 * filter combo boxes and Search all work on the shared queryItems list that the Load methods
 * replace. The report constructor binds reportItems instead and leaves queryItems null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CBLibrary2;

namespace App
{
    public sealed partial class ComicBrowserControl : UserControl, IBrowseView
    {
        /// <summary>
        /// Replaced by the source passed to every constructor that takes one; only the
        /// parameterless constructor keeps this fresh instance.
        /// </summary>
        private CBCollection collection = new CBCollection();

        /// <summary>
        /// Rows shown by the query constructors. It is null until a Load method runs, so it stays
        /// null in report mode and when no mode key matches; the filter helpers then fill nothing
        /// because their try blocks swallow the failure.
        /// </summary>
        private List<QueryType> queryItems;

        private List<QueryReport> reportItems;

        /// <summary>
        /// The four current* records start as fresh instances so that ShowDetails and the button
        /// handlers have objects to read before any row has been selected.
        /// </summary>
        private ComicsType currentComic = new ComicsType();

        private IssuesType currentIssue = new IssuesType();

        private TitlesType currentTitle = new TitlesType();

        private PublisherType currentPublisher = new PublisherType();

        /// <summary>
        /// Mode key passed in by the constructors; FillIssues compares it with a mode key to decide
        /// whether to fill the issue box.
        /// </summary>
        private string viewMode = StringTable.ew(-1053021175);

        /// <summary>
        /// The range bounds are stored only after the constructor has collapsed or swapped them, so
        /// rangeStart never sorts after rangeEnd.
        /// </summary>
        private string rangeStart = string.Empty;

        private string rangeEnd = string.Empty;

        /// <summary>
        /// Choices made in the filter combo boxes, which FindRowIndex reads when Search is pressed;
        /// ResetButton_Click sets them back to empty.
        /// </summary>
        private string selectedTitle = string.Empty;

        private string selectedVolume = string.Empty;

        private string selectedIssue = string.Empty;

        private System.Windows.Controls.DataGridRow selectedRow = new System.Windows.Controls.DataGridRow();

        /// <summary>
        /// True only while ResetButton_Click clears the combo boxes, so the SelectionChanged
        /// handlers ignore the changes that clearing causes.
        /// </summary>
        private bool isResetting;

        public ComicBrowserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads every comic into the grid. Only the second SelectRow call decides the final
        /// selection, and an out-of-range index just returns null.
        /// </summary>
        public ComicBrowserControl(CBCollection source, int selectedIndex = 0)
        {
            InitializeComponent();
            collection = source;
            LoadAllTable();
            comicsGrid.ItemsSource = queryItems;
            SelectRow(comicsGrid, 2);
            selectedRow = SelectRow(comicsGrid, selectedIndex);
        }

        /// <summary>
        /// Report mode: the grid shows reportItems from getalldata and queryItems is not loaded.
        /// </summary>
        public ComicBrowserControl(CBCollection source, string mode, int selectedIndex)
        {
            InitializeComponent();
            collection = source;
            viewMode = mode;
            reportItems = collection.getalldata();
            comicsGrid.ItemsSource = reportItems;
            toggleLayoutButton.Content = StringTable.ew(-1053017466);
            SelectRow(comicsGrid, 2);
            selectedRow = SelectRow(comicsGrid, selectedIndex);
        }

        public ComicBrowserControl(CBCollection source, string mode, string start, string end = "none", int selectedIndex = 0)
        {
            InitializeComponent();
            collection = source;
            viewMode = mode;
            // An end equal to the sentinel key, or an empty end, collapses the range to the single
            // key start.
            if (end.Equals(StringTable.ew(-1053022597)) || end == string.Empty)
            {
                end = start;
            }
            else
            {
                // A reversed range is swapped so that start sorts first, e.g. start "M", end "B"
                // becomes start "B", end "M".
                if (string.Compare(start, end) > 0)
                {
                    string swap = end;
                    end = start;
                    start = swap;
                }
            }
            // The mode key picks the query. A mode matching none of the keys leaves queryItems
            // null, and the grid is then given a null ItemsSource.
            if (mode.Equals(StringTable.ew(-1053021073)))
            {
                LoadTitleTable(start, end);
            }
            else if (mode.Equals(StringTable.ew(-1053021085)))
            {
                LoadPublisherTable(start, end);
            }
            else if (mode.Equals(StringTable.ew(-1053022335)))
            {
                LoadGenreTable(start, end);
            }
            else if (mode.Equals(StringTable.ew(-1053022135)))
            {
                LoadCharacterTable(start, end);
            }
            else if (mode.Equals(StringTable.ew(-1053022588)))
            {
                // The creator query takes a single name, so end is ignored here; the want and
                // subscription queries below use neither bound.
                LoadCreatorTable(start);
            }
            else if (mode.Equals(StringTable.ew(-1053021791)))
            {
                LoadWantTable();
            }
            else if (mode.Equals(StringTable.ew(-1053022640)))
            {
                LoadSubscriptionTable();
            }
            comicsGrid.ItemsSource = queryItems;
            SelectRow(comicsGrid, 2);
            selectedRow = SelectRow(comicsGrid, selectedIndex);
            rangeStart = start;
            rangeEnd = end;
        }

        /// <summary>
        /// Binds the grid two-way to the list queryItems points to now. Since each Load method
        /// assigns a new list, this has to run again after a reload to show it.
        /// </summary>
        public void BindGridItems()
        {
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            binding.Source = queryItems;
            comicsGrid.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, binding);
        }

        /// <summary>
        /// Each Load method copies the query result into a new list. The grid does not change until
        /// ItemsSource is assigned again.
        /// </summary>
        public void LoadAllTable()
        {
            queryItems = collection.gettable().ToList<QueryType>();
        }

        public void LoadTitleTable(string start, string end)
        {
            queryItems = collection.gettitletable(start, end).ToList<QueryType>();
        }

        public void LoadPublisherTable(string start, string end)
        {
            queryItems = collection.getpublishertable(start, end).ToList<QueryType>();
        }

        public void LoadGenreTable(string start, string end)
        {
            queryItems = collection.getgenretable(start, end).ToList<QueryType>();
        }

        public void LoadCharacterTable(string start, string end)
        {
            queryItems = collection.getcharactertable(start, end).ToList<QueryType>();
        }

        public void LoadCreatorTable(string creator)
        {
            queryItems = collection.getcreatortable(creator).ToList<QueryType>();
        }

        public void LoadWantTable()
        {
            queryItems = collection.getwanttable().ToList<QueryType>();
        }

        public void LoadSubscriptionTable()
        {
            queryItems = collection.getsubtable().ToList<QueryType>();
        }

        /// <summary>
        /// Resolves the row by title, volume, issue and condition, then follows each record's id to
        /// the next record. Any failure is swallowed and the previous details stay on screen, for
        /// example when ItemsSource is reset and SelectedItem becomes null.
        /// </summary>
        private void ComicsGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                QueryType item = (QueryType)comicsGrid.SelectedItem;
                currentComic = collection.findcomic(collection.findcomicid(item.Title, item.Volume, item.Issue, item.Condition));
                currentIssue = collection.findissue(currentComic.getissueid());
                currentTitle = collection.findtitle(currentIssue.gettitleid());
                currentPublisher = collection.findpublisher(currentTitle.getpublisherid());
                ShowDetails();
            }
            catch
            {
            }
        }

        /// <summary>
        /// An id of -1 is taken to mean no comic is selected; any other id opens the entry form on
        /// that comic.
        /// </summary>
        private void EditButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (currentComic.getid() != -1)
            {
                Navigation.Navigate(new ComicEntryForm(collection, StringTable.ew(-1053021175), currentComic.getid()));
            }
            else
            {
                ShowMessage(StringTable.ew(-1053017351));
            }
        }

        private void DismissMessageButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            messagePanel.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Encodes the control's source as a single PNG frame. A source that is not a BitmapSource
        /// becomes null through the as cast, and BitmapFrame.Create then throws.
        /// </summary>
        public byte[] ImageToBytes(System.Windows.Controls.Image image)
        {
            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
            BitmapSource bitmapImage = image.Source as BitmapSource;
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapImage));
            MemoryStream memoryStream = new MemoryStream();
            pngBitmapEncoder.Save(memoryStream);
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Writes the image as PNG and base64-encodes the bytes; Base64ToImage reverses this.
        /// </summary>
        private string ImageToBase64(System.Drawing.Image image)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                image.Save(memoryStream, ImageFormat.Png);
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        public System.Drawing.Image Base64ToImage(string base64)
        {
            // The stream is left open: a GDI+ image read from a stream needs that stream for its
            // whole lifetime.
            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(base64));
            return System.Drawing.Image.FromStream(memoryStream);
        }

        /// <summary>
        /// Round-trips through PNG bytes. The stream is not disposed because a Bitmap built from a
        /// stream keeps reading from it.
        /// </summary>
        private System.Drawing.Image ToDrawingImage(System.Windows.Controls.Image image)
        {
            return new Bitmap(new MemoryStream(ImageToBytes(image)));
        }

        /// <summary>
        /// Draws from its own Bitmap copy, so the caller may dispose the image it passed in. That
        /// copy is disposed when the using block ends, so the returned Source must not depend on
        /// it, and the size is taken from the original image.
        /// </summary>
        private System.Windows.Controls.Image ToControlImage(System.Drawing.Image image)
        {
            using (Bitmap bitmap = new Bitmap(image))
            {
                return new System.Windows.Controls.Image
                {
                    Source = BitmapToSource(bitmap),
                    Width = image.Width,
                    Height = image.Height,
                    Stretch = System.Windows.Media.Stretch.Fill
                };
            }
        }

        public static BitmapSource BitmapToSource(Bitmap bitmap)
        {
            // ImageCodec releases the GDI handle once the bitmap source is made.
            return ImageCodec.ToBitmapSource(bitmap);
        }

        /// <summary>
        /// Creator names and the villain come from ids on the issue, genre and character from ids
        /// on the title, and price, value, purchase and location fields from the comic itself.
        /// </summary>
        private void ShowDetails()
        {
            writerLabel.Content = collection.findcreator(currentIssue.getwriterid()).getname();
            artistLabel.Content = collection.findcreator(currentIssue.getartistid()).getname();
            editorLabel.Content = collection.findcreator(currentIssue.geteditorid()).getname();
            lettererLabel.Content = collection.findcreator(currentIssue.getlettererid()).getname();
            coloristLabel.Content = collection.findcreator(currentIssue.getcoloristid()).getname();
            genreLabel.Content = collection.findgenre(currentTitle.getgenreid()).getname();
            villainLabel.Content = collection.findVillain(currentIssue.getVillainid()).getname();
            characterLabel.Content = collection.findcharacter(currentTitle.getcharacterid()).getname();
            storyTitleLabel.Content = currentIssue.getstorytitle();
            storyDescriptionText.Text = currentIssue.getstorydescription();
            coverPriceLabel.Content = currentIssue.getcoverprice();
            paidLabel.Content = currentComic.getpaid();
            valueLabel.Content = currentComic.getvalue();
            yearBeganLabel.Content = currentTitle.getyearbegan();
            yearEndedLabel.Content = currentTitle.getyearended();
            comicDescriptionText.Text = currentComic.getdescription();
            purchaseDateLabel.Content = currentComic.getpurchasedate();
            locationLabel.Content = currentComic.getlocation();
            mintLabel.Content = currentIssue.getmint();
            nearMintLabel.Content = currentIssue.getnearmint();
            veryFineLabel.Content = currentIssue.getveryfine();
            fineLabel.Content = currentIssue.getfine();
            veryGoodLabel.Content = currentIssue.getverygood();
            goodLabel.Content = currentIssue.getgood();
            fairLabel.Content = currentIssue.getfair();
            poorLabel.Content = currentIssue.getpoor();
            coverlessLabel.Content = currentIssue.getcoverless();
            comicIdLabel.Content = currentComic.getid();
            // An empty scan clears the cover, and so does a scan that fails to decode.
            if (currentIssue.getscan() != string.Empty)
            {
                try
                {
                    // The decoded image can be disposed at the end of this block because
                    // ToControlImage works from a copy of it.
                    using (System.Drawing.Image scan = Base64ToImage(currentIssue.getscan()))
                    {
                        coverImage.Source = ToControlImage(scan).Source;
                    }
                }
                catch
                {
                    ClearCover();
                }
            }
            else
            {
                ClearCover();
            }
        }

        /// <summary>
        /// A new Image has a null Source, so assigning it blanks the cover.
        /// </summary>
        private void ClearCover()
        {
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            coverImage.Source = image.Source;
        }

        private void AddButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Navigation.Navigate(new ComicEntryForm(collection, StringTable.ew(-1053021175)));
        }

        /// <summary>
        /// The comic is removed from the collection first. If that fails, the message shows the
        /// comic and issue ids and the grid is left unchanged.
        /// </summary>
        private void DeleteButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The row is read before the removal. The grid's view may be sorted, so the row is
            // removed from queryItems as an item, not by its index in the view.
            QueryType selectedItem = comicsGrid.SelectedItem as QueryType;
            if (!collection.RemoveComic(currentComic.getid()))
            {
                ShowMessage(StringTable.ew(-1053017386) + currentComic.getid().ToString() + StringTable.ew(-1053021339) + currentIssue.getid());
            }
            else
            {
                // A List raises no change notifications, so ItemsSource is set to null and back to
                // make the grid redraw without the removed row. The current* fields still hold the
                // deleted comic.
                queryItems.Remove(selectedItem);
                comicsGrid.ItemsSource = null;
                comicsGrid.ItemsSource = queryItems;
            }
        }

        /// <summary>
        /// With row virtualization the container of an off-screen row may not exist, so the row is
        /// scrolled into view and looked up again. It can still be null, yet SelectedIndex is set
        /// anyway. An index beyond Items throws at the indexer, and the catch returns null without
        /// changing the selection.
        /// </summary>
        public static System.Windows.Controls.DataGridRow SelectRow(System.Windows.Controls.DataGrid grid, int index)
        {
            try
            {
                System.Windows.Controls.DataGridRow dataGridRow = (System.Windows.Controls.DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                if (dataGridRow == null)
                {
                    grid.ScrollIntoView(grid.Items[index]);
                    dataGridRow = (System.Windows.Controls.DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                }
                if (dataGridRow != null)
                {
                    dataGridRow.IsSelected = true;
                }
                grid.SelectedIndex = index;
                return dataGridRow;
            }
            catch
            {
                return null;
            }
        }

        private void ToolButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Navigation.Navigate(new CollectionPanel(collection));
        }

        /// <summary>
        /// The button text records the layout. In one state the details row is 120 high and the
        /// list 160; in the other the details row collapses to 0 and the list grows to 280, and the
        /// label flips.
        /// </summary>
        private void ToggleLayoutButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.GridLength listHeight; System.Windows.GridLength detailsHeight;
            if (toggleLayoutButton.Content.ToString() == StringTable.ew(-1053017538))
            {
                detailsHeight = new System.Windows.GridLength(120.0);
                listHeight = new System.Windows.GridLength(160.0);
                toggleLayoutButton.Content = StringTable.ew(-1053017466);
            }
            else
            {
                detailsHeight = new System.Windows.GridLength(0.0);
                listHeight = new System.Windows.GridLength(280.0);
                toggleLayoutButton.Content = StringTable.ew(-1053017538);
            }
            detailsRow.Height = detailsHeight;
            listRow.Height = listHeight;
        }

        private void ShowMessage(string message)
        {
            messageText.Text = message;
            messagePanel.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Takes the title of every row. FillComboBox removes duplicates and sorts them.
        /// </summary>
        private void FillTitles()
        {
            try
            {
                List<string> titles = new List<string>();
                for (int i = 0; i < queryItems.Count; i++)
                {
                    titles.Add(queryItems[i].Title);
                }
                FillComboBox(titles, ref titleBox, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches titles exactly and case-sensitively. Volumes are sorted as strings, so "10"
        /// comes before "2".
        /// </summary>
        private void FillVolumes(string title)
        {
            try
            {
                List<string> list = new List<string>();
                for (int i = 0; i < queryItems.Count; i++)
                {
                    if (queryItems[i].Title == title)
                    {
                        list.Add(queryItems[i].Volume.ToString());
                    }
                }
                FillComboBox(list, ref volumeBox, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the issue box from the collection using the selectedTitle and selectedVolume
        /// fields. This happens unless viewMode equals the key that the constructor maps to the
        /// subscription table.
        /// </summary>
        private void FillIssues(string title, string volume)
        {
            try
            {
                if (!viewMode.Equals(StringTable.ew(-1053022640)) || viewMode.Equals(StringTable.ew(-1053021791)))
                {
                    FillComboBox(collection.getissues(selectedTitle, selectedVolume), ref issueBox, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Searches in three passes that each ask less: title, volume and issue; then title and
        /// volume; then title alone. The first match in list order wins. A volume or issue that
        /// does not parse becomes -1 and matches only rows holding -1. For example "x-men", "2",
        /// "abc" fails the first pass and returns the first X-MEN volume 2 row. No match, or an
        /// exception such as a null row title, gives 0.
        /// </summary>
        private int FindRowIndex(string title, string volume, string issue)
        {
            try
            {
                int volumeNumber;
                if (!int.TryParse(volume, out volumeNumber))
                {
                    volumeNumber = -1;
                }
                int issueNumber;
                if (!int.TryParse(issue, out issueNumber))
                {
                    issueNumber = -1;
                }
                title = title.ToUpper();
                for (int i = 0; i < queryItems.Count; i++)
                {
                    // Both titles are upper-cased before comparing, so the match ignores case.
                    if (queryItems[i].Title.ToUpper().Equals(title) && queryItems[i].Volume == volumeNumber && queryItems[i].Issue == issueNumber)
                    {
                        return i;
                    }
                }
                for (int i = 0; i < queryItems.Count; i++)
                {
                    if (queryItems[i].Title.ToUpper().Equals(title) && queryItems[i].Volume == volumeNumber)
                    {
                        return i;
                    }
                }
                for (int i = 0; i < queryItems.Count; i++)
                {
                    if (queryItems[i].Title.ToUpper().Equals(title))
                    {
                        return i;
                    }
                }
            }
            catch
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Choosing a title refills the volume box. The issue box keeps its old items until a
        /// volume is chosen.
        /// </summary>
        private void TitleBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!isResetting && titleBox.SelectedValue != null)
            {
                selectedTitle = titleBox.SelectedValue.ToString();
                FillVolumes(selectedTitle);
            }
        }

        private void VolumeBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!isResetting && volumeBox.SelectedValue != null)
            {
                selectedVolume = volumeBox.SelectedValue.ToString();
                FillIssues(selectedTitle, selectedVolume);
            }
        }

        /// <summary>
        /// Hides the filter panel and selects the best match. When nothing matched, FindRowIndex
        /// gives 0, so the first row is selected.
        /// </summary>
        private void SearchButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            filterPanel.Visibility = System.Windows.Visibility.Hidden;
            int selectedIndex = FindRowIndex(selectedTitle, selectedVolume, selectedIssue);
            selectedRow = SelectRow(comicsGrid, selectedIndex);
        }

        private void IssueBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!isResetting && issueBox.SelectedValue != null)
            {
                selectedIssue = issueBox.SelectedValue.ToString();
            }
        }

        private void CloseFiltersButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            filterPanel.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// The flag stays set while text and items are cleared, so the three handlers skip the
        /// changes. The title box items are not cleared here, but FillTitles clears and rebuilds
        /// them before the panel is shown.
        /// </summary>
        private void ResetButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            isResetting = true;
            titleBox.Text = string.Empty;
            volumeBox.Text = string.Empty;
            issueBox.Text = string.Empty;
            volumeBox.Items.Clear();
            issueBox.Items.Clear();
            selectedTitle = string.Empty;
            selectedVolume = string.Empty;
            selectedIssue = string.Empty;
            isResetting = false;
            FillTitles();
            filterPanel.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Distinct keeps the first occurrence of each value in its original order. The optional
        /// sort uses the default string comparer, so numbers stored as text sort by character, not
        /// by value.
        /// </summary>
        private void FillComboBox(List<string> values, ref System.Windows.Controls.ComboBox box, bool sort)
        {
            box.Items.Clear();
            values = values.Distinct<string>().ToList<string>();
            if (sort)
            {
                values.Sort();
            }
            for (int index = 0; index < values.Count; index++)
            {
                box.Items.Add(values[index]);
            }
        }

        public void OnContextAssigned(object sender)
        {
        }

        public string GetViewName()
        {
            return StringTable.ew(-1053017551);
        }

        public CBCollection GetCollection()
        {
            return collection;
        }
    }
}
