/*
 * Provides a WPF panel that acts as a hub over one CBCollection held in _collection. Its buttons
 * show and hide overlay grids, fill combo boxes from the collection and navigate to other views,
 * passing the current collection along. The button that opens a grid sets _mode, and _mode then
 * decides what the combo selection handlers and Submit_Click do with _selectedTitle,
 * _selectedVolume and _selectedIssue. The file handlers replace _collection by loading
 * deflate-compressed protobuf data or importing older formats, and they write it back the same
 * way. _reportMode and _showCount switch the navigation target and the kind of total shown.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CBLibrary2;
using Microsoft.Win32;
using OldDataFiles;
using ProtoBuf;

namespace App
{
    public sealed partial class CollectionPanel : UserControl, IContextAware, IBrowseView
    {
        /// <summary>
        /// Set only by Admin_Click, and nothing in this class clears it, so once set, the open and
        /// save handlers keep going to ReportEditorControl instead of ComicBrowserControl.
        /// </summary>
        private bool _reportMode;
        /// <summary>
        /// The collection that every handler reads and passes on. OpenFile_Click and
        /// NewCollection_Click replace the reference, so views that were handed the previous
        /// instance keep that one.
        /// </summary>
        private CBCollection _collection = new CBCollection();
        /// <summary>
        /// Holds one of the StringTable.ew strings. Submit_Click, VolumeComboBox_SelectionChanged
        /// and IssueComboBox_SelectionChanged compare against it, so each Show…/Add… handler must
        /// set it before the selection grid is used. It starts empty, which leads Submit_Click to
        /// its final else branch.
        /// </summary>
        private string _mode = string.Empty;
        /// <summary>
        /// The selection handlers fill these from the combos. They keep their last values when a
        /// later selection fails, so Submit_Click may use a pick left over from an earlier mode.
        /// </summary>
        private string _selectedTitle = string.Empty;
        private string _selectedVolume = string.Empty;
        private string _selectedIssue = string.Empty;
        /// <summary>
        /// Chooses between count and value in ShowTotal and ShowAllTotals. ShowCount_Click and
        /// ShowValue_Click set it, and it starts as count.
        /// </summary>
        private bool _showCount = true;

        public CollectionPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the caller's instance itself, so changes made through this panel are seen by the
        /// caller.
        /// </summary>
        public CollectionPanel(CBCollection collection)
        {
            InitializeComponent();
            _collection = collection;
        }

        /// <summary>
        /// Reads the collection from fileName with LoadCollection. An IO or deserialisation error
        /// propagates out of the constructor.
        /// </summary>
        public CollectionPanel(string fileName, CBCollection collection)
        {
            InitializeComponent();
            _collection = LoadCollection(fileName);
        }

        /// <summary>
        /// ShowMessage touches named XAML controls, so it can only run after InitializeComponent
        /// has created them.
        /// </summary>
        public CollectionPanel(CBCollection collection, string message)
        {
            InitializeComponent();
            _collection = collection;
            ShowMessage(message);
        }

        /// <summary>
        /// Each Open… handler builds a ComicEntryForm over the same collection. The StringTable
        /// string passed tells the form which view to open.
        /// </summary>
        private void OpenTitles_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021175)));
        }

        private void OpenIssues_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021061)));
        }

        private void OpenPublishers_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021085)));
        }

        private void OpenCreators_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021073)));
        }

        private void ShowAddPanel_Click(object sender, RoutedEventArgs e)
        {
            AddPanelGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Only sets the mode here. Making SelectionGrid visible fires
        /// SelectionGrid_IsVisibleChanged, which loads the titles.
        /// </summary>
        private void ShowVolumes_Click(object sender, RoutedEventArgs e)
        {
            SelectionGrid.Visibility = Visibility.Visible;
            _mode = StringTable.ew(-1053021611);
        }

        private void ShowIssues_Click(object sender, RoutedEventArgs e)
        {
            SelectionGrid.Visibility = Visibility.Visible;
            _mode = StringTable.ew(-1053021623);
        }

        /// <summary>
        /// The wants mode hides the issue combo. ShowMessage makes it visible again.
        /// </summary>
        private void ShowWants_Click(object sender, RoutedEventArgs e)
        {
            SelectionGrid.Visibility = Visibility.Visible;
            _mode = StringTable.ew(-1053021763);
            IssueComboBox.Visibility = Visibility.Hidden;
        }

        private void ShowSubscriptions_Click(object sender, RoutedEventArgs e)
        {
            PublisherGrid.Visibility = Visibility.Visible;
            _mode = StringTable.ew(-1053021775);
        }

        /// <summary>
        /// When nothing is selected, SelectedValue is null and ToString throws. The empty catch
        /// then leaves _selectedTitle and the volume list as they were. A successful pick refills
        /// the volumes for that title without sorting.
        /// </summary>
        private void TitleComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _selectedTitle = TitleComboBox.SelectedValue.ToString();
                FillComboBox(_collection.getvolumes(_selectedTitle), ref VolumeComboBox, false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes duplicates first, keeping the first occurrence of each. For example,
        /// ["B","A","B"] becomes ["B","A"], and with sort it becomes ["A","B"]. Distinct().ToList()
        /// builds a new list, so the caller's list is never reordered. The combo is cleared first,
        /// so its old items and selection are dropped.
        /// </summary>
        private void FillComboBox(List<string> items, ref ComboBox comboBox, bool sort)
        {
            comboBox.Items.Clear();
            items = items.Distinct().ToList();
            if (sort)
            {
                items.Sort();
            }
            foreach (string item in items)
            {
                comboBox.Items.Add(item);
            }
        }

        /// <summary>
        /// IsVisibleChanged fires on both show and hide. The check on Visibility makes the handler
        /// refill the titles only when the grid is being shown.
        /// </summary>
        private void SelectionGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SelectionGrid.Visibility == Visibility.Visible)
            {
                FillComboBox(_collection.gettitles(), ref TitleComboBox, true);
            }
        }

        /// <summary>
        /// After a volume is picked, the issue combo is filled from the collection in most modes.
        /// In the two modes compared here (the ones set by AddWants_Click and
        /// AddSubscription_Click) it is made editable so that a number can be typed.
        /// </summary>
        private void VolumeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _selectedVolume = VolumeComboBox.SelectedValue.ToString();
                if (_mode != StringTable.ew(-1053021791) && _mode != StringTable.ew(-1053021804))
                {
                    FillComboBox(_collection.getissues(_selectedTitle, _selectedVolume), ref IssueComboBox, false);
                }
                else
                {
                    IssueComboBox.IsEditable = true;
                }

                // In the subscription mode the next issue is suggested. If the last issue held for
                // the title and volume is 12, the text becomes "13". A volume that is not a
                // number, or a failing lookup, throws and is swallowed, and the text is left
                // unchanged.
                if (_mode.Equals(StringTable.ew(-1053021804)))
                {
                    IssueComboBox.Text = (_collection.getlastissue(_selectedTitle, int.Parse(_selectedVolume)).getissue() + 1).ToString();
                }
            }
            catch
            {
            }
        }

        private void ShowStatsGrid_Click(object sender, RoutedEventArgs e)
        {
            StatsGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds the message from two StringTable fragments around the name. It then appends
        /// either the count or the value, depending on _showCount.
        /// </summary>
        private void ShowTotal(int count, double value, string name)
        {
            if (_showCount)
            {
                ShowMessage(StringTable.ew(-1053021817) + name + StringTable.ew(-1053021718) + count.ToString());
            }
            else
            {
                ShowMessage(StringTable.ew(-1053021731) + name + StringTable.ew(-1053021753) + value.ToString());
            }
        }

        /// <summary>
        /// Dispatches on _mode. The first two modes open an entry form for the picked title, volume
        /// and issue. The total modes read from TitleComboBox.Text, because PrepareSelection reuses
        /// that combo for publishers, genres, characters and creators. Any mode not matched here,
        /// including the empty start value, opens the form used by OpenCreators_Click.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            if (_mode.Equals(StringTable.ew(-1053021611)))
            {
                Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021175), _selectedTitle, _selectedVolume, _selectedIssue, string.Empty));
            }
            else if (_mode.Equals(StringTable.ew(-1053021623)))
            {
                Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021061), _selectedTitle, _selectedVolume, _selectedIssue, string.Empty));
            }
            else if (_mode.Equals(StringTable.ew(-1053021893)))
            {
                // Needs a numeric volume in VolumeComboBox. With no volume picked, or one that is
                // not a number, no total is shown.
                int volume;
                if (!int.TryParse(VolumeComboBox.Text, out volume))
                {
                    return;
                }
                int count = _collection.gettitletotal(TitleComboBox.Text, volume);
                double value = _collection.gettitlevalue(TitleComboBox.Text, volume);
                ShowTotal(count, value, TitleComboBox.Text);
            }
            else if (_mode.Equals(StringTable.ew(-1053021916)))
            {
                int count = _collection.getpublishertotal(TitleComboBox.Text);
                double value = _collection.getpublishervalue(TitleComboBox.Text);
                ShowTotal(count, value, TitleComboBox.Text);
            }
            else if (_mode.Equals(StringTable.ew(-1053021935)))
            {
                int count = _collection.getgenretotal(TitleComboBox.Text);
                double value = _collection.getgenrevalue(TitleComboBox.Text);
                ShowTotal(count, value, TitleComboBox.Text);
            }
            else if (_mode.Equals(StringTable.ew(-1053021950)))
            {
                int count = _collection.getcharactertotal(TitleComboBox.Text);
                double value = _collection.getcharactervalue(TitleComboBox.Text);
                ShowTotal(count, value, TitleComboBox.Text);
            }
            else if (_mode.Equals(StringTable.ew(-1053021841)))
            {
                int count = _collection.getcreatortotal(TitleComboBox.Text);
                double value = _collection.getcreatorvalue(TitleComboBox.Text);
                ShowTotal(count, value, TitleComboBox.Text);
            }
            else if (_mode.Equals(StringTable.ew(-1053021791)))
            {
                // The volume and the typed issue must parse as integers, else nothing is added. The
                // text is cleared afterwards so the next wanted issue can be typed straight away.
                int volume, issue;
                if (!int.TryParse(_selectedVolume, out volume) || !int.TryParse(IssueComboBox.Text, out issue))
                {
                    return;
                }
                _collection.addwants(_selectedTitle, volume, issue);
                IssueComboBox.Text = string.Empty;
            }
            else if (_mode.Equals(StringTable.ew(-1053021804)))
            {
                // A volume or issue that is not a number adds nothing. A result of -1 means the
                // title and volume are not in the collection. The subscription is refused, and the
                // grid is hidden so the message can be seen.
                int volume, issue;
                if (!int.TryParse(_selectedVolume, out volume))
                {
                    return;
                }
                if (_collection.findtitleid(TitleComboBox.Text, volume) == -1)
                {
                    ShowMessage(StringTable.ew(-1053021862));
                    SelectionGrid.Visibility = Visibility.Hidden;
                    return;
                }
                if (!int.TryParse(IssueComboBox.Text, out issue))
                {
                    return;
                }
                _collection.addsubscription(_selectedTitle, volume, issue);
                IssueComboBox.Text = string.Empty;
            }
            else
            {
                Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021073), _selectedTitle, _selectedVolume, string.Empty, string.Empty));
            }
        }

        /// <summary>
        /// Besides showing the text, this hides the selection grid and makes the issue and volume
        /// controls visible again. It undoes what PrepareSelection and ShowWants_Click hid, so the
        /// next use of the selection grid starts with all of its fields.
        /// </summary>
        private void ShowMessage(string message)
        {
            MessageText.Text = message;
            MessageGrid.Visibility = Visibility.Visible;
            SelectionGrid.Visibility = Visibility.Hidden;
            IssueLabel.Visibility = Visibility.Visible;
            IssueComboBox.Visibility = Visibility.Visible;
            VolumeComboBox.Visibility = Visibility.Visible;
            VolumeLabel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// In the wants and subscription modes the combo is editable, so its Text is used. In other
        /// modes SelectedValue is used, and a null value there throws into the empty catch, which
        /// leaves _selectedIssue unchanged.
        /// </summary>
        private void IssueComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_mode != StringTable.ew(-1053021791) && _mode != StringTable.ew(-1053021804))
                {
                    _selectedIssue = IssueComboBox.SelectedValue.ToString();
                }
                else
                {
                    _selectedIssue = IssueComboBox.Text;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keys off PublisherGrid's own Visibility, so the sorted publisher list is reloaded each
        /// time ShowSubscriptions_Click shows the grid.
        /// </summary>
        private void PublisherComboBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (PublisherGrid.Visibility == Visibility.Visible)
            {
                FillComboBox(_collection.getpublishers(), ref PublisherComboBox, true);
            }
        }

        private void OpenPublisher_Click(object sender, RoutedEventArgs e)
        {
            // Passes whatever is in the publisher combo's text, which may be empty if nothing was
            // chosen.
            Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053021085), PublisherComboBox.Text));
        }

        private void OpenSettings_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053020745)));
        }

        private void ShowTitleDetails_Click(object sender, RoutedEventArgs e)
        {
            TitleDetailsGrid.Visibility = Visibility.Visible;
        }

        private void OpenReport_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new ComicEntryForm(_collection, StringTable.ew(-1053020761)));
        }

        private void ShowFilter_Click(object sender, RoutedEventArgs e)
        {
            FilterGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Report mode sends the user to the report editor. Otherwise the browser opens, with 0 as
        /// its last argument.
        /// </summary>
        private void OpenCollection_Click(object sender, RoutedEventArgs e)
        {
            if (_reportMode)
            {
                Navigation.Navigate(new ReportEditorControl(_collection, StringTable.ew(-1053021175)));
                return;
            }
            Navigation.Navigate(new ComicBrowserControl(_collection, 0));
        }

        /// <summary>
        /// Each Add… handler shows the entry grid, sets the label and _mode, and loads the same
        /// sorted list into both entry combos. SaveEntry_Click later passes both texts on.
        /// </summary>
        private void AddTitle_Click(object sender, RoutedEventArgs e)
        {
            EntryGrid.Visibility = Visibility.Visible;
            EntryLabel.Content = StringTable.ew(-1053021959);
            _mode = StringTable.ew(-1053021073);
            FillComboBox(_collection.gettitles(), ref EntryComboBox, true);
            FillComboBox(_collection.gettitles(), ref EntrySecondComboBox, true);
            EntrySecondComboBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Passes _mode and the two entry combo texts, so the view it opens depends on which Add…
        /// handler ran last.
        /// </summary>
        private void SaveEntry_Click(object sender, RoutedEventArgs e)
        {
            if (_reportMode)
            {
                Navigation.Navigate(new ReportEditorControl(_collection, _mode, EntryComboBox.Text, EntrySecondComboBox.Text));
                return;
            }
            Navigation.Navigate(new ComicBrowserControl(_collection, _mode, EntryComboBox.Text, EntrySecondComboBox.Text, 0));
        }

        private void AddPublisher_Click(object sender, RoutedEventArgs e)
        {
            EntryGrid.Visibility = Visibility.Visible;
            EntryLabel.Content = StringTable.ew(-1053022015);
            _mode = StringTable.ew(-1053021085);
            FillComboBox(_collection.getpublishers(), ref EntryComboBox, true);
            FillComboBox(_collection.getpublishers(), ref EntrySecondComboBox, true);
            EntrySecondComboBox.Visibility = Visibility.Visible;
        }

        private void AddCharacter_Click(object sender, RoutedEventArgs e)
        {
            EntryGrid.Visibility = Visibility.Visible;
            EntryLabel.Content = StringTable.ew(-1053022203);
            _mode = StringTable.ew(-1053022135);
            FillComboBox(_collection.getcharacters(), ref EntryComboBox, true);
            FillComboBox(_collection.getcharacters(), ref EntrySecondComboBox, true);
            EntrySecondComboBox.Visibility = Visibility.Visible;
        }

        private void AddGenre_Click(object sender, RoutedEventArgs e)
        {
            EntryGrid.Visibility = Visibility.Visible;
            EntryLabel.Content = StringTable.ew(-1053022279);
            _mode = StringTable.ew(-1053022335);
            FillComboBox(_collection.getgenres(), ref EntryComboBox, true);
            FillComboBox(_collection.getgenres(), ref EntrySecondComboBox, true);
            EntrySecondComboBox.Visibility = Visibility.Visible;
        }

        private void ShowFileGrid_Click(object sender, RoutedEventArgs e)
        {
            FileGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Expects raw deflate data with no gzip header wrapping a protobuf-net stream, which is
        /// the format SaveCollection and SaveCollectionAs write. A missing file or corrupt data
        /// throws to the caller.
        /// </summary>
        private CBCollection LoadCollection(string fileName)
        {
            CBCollection collection;
            using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
            using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Decompress))
            {
                collection = Serializer.Deserialize<CBCollection>(deflate);
            }
            return collection;
        }

        /// <summary>
        /// Always returns a collection. If the dialog is cancelled or the extension is not
        /// recognised, the current collection is returned, so OpenFile_Click keeps it.
        /// </summary>
        private CBCollection OpenCollectionFile()
        {
            // Starts from the current collection, so every path that does not load a file returns
            // it unchanged.
            OpenFileDialog dialog = new OpenFileDialog();
            CBCollection collection = _collection;
            dialog.DefaultExt = StringTable.ew(-1053022219);
            dialog.Filter = StringTable.ew(-1053022231);
            if (dialog.ShowDialog() == true)
            {
                // The name is lowercased so that extension matching ignores case. Only the
                // original FileName is used to open the file.
                string lowerName = dialog.FileName.ToLower();
                if (lowerName.EndsWith(StringTable.ew(-1053022219)))
                {
                    collection = LoadCollection(dialog.FileName);
                    // Only the native format records its file name here. The imported formats
                    // below do not call setfilename.
                    collection.setfilename(dialog.FileName);
                }
                else if (lowerName.EndsWith(StringTable.ew(-1053022454)))
                {
                    // FilterIndex is 1-based, so 1 means the first filter entry was chosen. It
                    // selects which of the two loaders reads a file with this extension.
                    if (dialog.FilterIndex == 1)
                    {
                        collection = new LoadOldData().LoadOldDBF(dialog.FileName);
                    }
                    else
                    {
                        collection = new LoadOldData().Loaddbf(dialog.FileName);
                    }
                }
                else if (lowerName.EndsWith(StringTable.ew(-1053022340)))
                {
                    collection = new LoadOldData().LoadCMB56file(dialog.FileName);
                }
                else
                {
                    // Only the button caption changes here. The collection returned is still the
                    // current one.
                    OpenFileButton.Content = dialog.FileName;
                }
            }
            return collection;
        }

        /// <summary>
        /// Does nothing if the dialog is cancelled. Otherwise the file name and a cleared changed
        /// flag are recorded on the collection before it is written.
        /// </summary>
        private void SaveCollectionAs()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = StringTable.ew(-1053022219);
            dialog.Filter = StringTable.ew(-1053022345);
            if (dialog.ShowDialog() == true)
            {
                _collection.setfilename(dialog.FileName);
                _collection.setchanged(false);
                // FileMode.Create truncates an existing file. The nested usings dispose the
                // DeflateStream first, which writes its final compressed block before the file is
                // closed.
                using (Stream stream = File.Open(dialog.FileName, FileMode.Create))
                using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Compress))
                {
                    Serializer.Serialize<CBCollection>(deflate, _collection);
                }
            }
        }

        /// <summary>
        /// Writes the same format as SaveCollectionAs to a known path, without a dialog.
        /// </summary>
        private void SaveCollection(string fileName)
        {
            _collection.setfilename(fileName);
            _collection.setchanged(false);
            using (Stream stream = File.Open(fileName, FileMode.Create))
            using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Compress))
            {
                Serializer.Serialize<CBCollection>(deflate, _collection);
            }
        }

        private void OpenFile_Click(object sender, RoutedEventArgs e)
        {
            // OpenCollectionFile returns the current collection on cancel, so assigning its result
            // never leaves _collection unset.
            _collection = OpenCollectionFile();
            FileGrid.Visibility = Visibility.Hidden;
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveCollectionAs();
            FileGrid.Visibility = Visibility.Hidden;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // A stored file name means Save writes straight back to it. With an empty name it
            // falls back to the Save As dialog.
            if (_collection.getfilename() != string.Empty)
            {
                SaveCollection(_collection.getfilename());
            }
            else
            {
                SaveCollectionAs();
            }
            FileGrid.Visibility = Visibility.Hidden;
        }

        private void ShowTotals_Click(object sender, RoutedEventArgs e)
        {
            TotalsGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// PrepareSelection sets the mode and layout, and then the title combo is loaded with the
        /// list that matches that mode.
        /// </summary>
        private void ShowTitleTotals_Click(object sender, RoutedEventArgs e)
        {
            PrepareSelection(StringTable.ew(-1053021893));
            FillComboBox(_collection.gettitles(), ref TitleComboBox, true);
        }

        private void CloseMessage_Click(object sender, RoutedEventArgs e)
        {
            MessageGrid.Visibility = Visibility.Hidden;
        }

        private void ShowPublisherTotals_Click(object sender, RoutedEventArgs e)
        {
            PrepareSelection(StringTable.ew(-1053021916));
            FillComboBox(_collection.getpublishers(), ref TitleComboBox, true);
        }

        private void ShowCharacterTotals_Click(object sender, RoutedEventArgs e)
        {
            PrepareSelection(StringTable.ew(-1053021950));
            FillComboBox(_collection.getcharacters(), ref TitleComboBox, true);
        }

        /// <summary>
        /// Sets up the selection grid for a totals mode. It hides the issue controls, and it hides
        /// the volume controls for every mode except title totals, which needs a volume for
        /// gettitletotal. The label shows the mode string with one StringTable fragment removed.
        /// </summary>
        private void PrepareSelection(string mode)
        {
            TotalsResultGrid.Visibility = Visibility.Hidden;
            SelectionGrid.Visibility = Visibility.Visible;
            IssueLabel.Visibility = Visibility.Hidden;
            IssueComboBox.Visibility = Visibility.Hidden;
            if (!mode.Equals(StringTable.ew(-1053021893)))
            {
                VolumeComboBox.Visibility = Visibility.Hidden;
                VolumeLabel.Visibility = Visibility.Hidden;
            }
            _mode = mode;
            SelectionLabel.Content = mode.Replace(StringTable.ew(-1053022391), string.Empty);
        }

        private void ShowGenreTotals_Click(object sender, RoutedEventArgs e)
        {
            PrepareSelection(StringTable.ew(-1053021935));
            FillComboBox(_collection.getgenres(), ref TitleComboBox, true);
        }

        private void AddCreator_Click(object sender, RoutedEventArgs e)
        {
            EntryGrid.Visibility = Visibility.Visible;
            EntryLabel.Content = StringTable.ew(-1053022531);
            _mode = StringTable.ew(-1053022588);
            FillComboBox(_collection.getcreators(), ref EntryComboBox, true);
            // Creators use a single list, so the second combo is hidden. The other Add…_Click
            // handlers show it again.
            EntrySecondComboBox.Visibility = Visibility.Hidden;
        }

        private void ShowCreatorTotals_Click(object sender, RoutedEventArgs e)
        {
            PrepareSelection(StringTable.ew(-1053021841));
            FillComboBox(_collection.getcreators(), ref TitleComboBox, true);
        }

        /// <summary>
        /// Totals for the whole collection. There is no selection involved, so the figure is shown
        /// directly through ShowMessage.
        /// </summary>
        private void ShowAllTotals_Click(object sender, RoutedEventArgs e)
        {
            TotalsResultGrid.Visibility = Visibility.Hidden;
            if (_showCount)
            {
                int count = _collection.getalltotal();
                ShowMessage(StringTable.ew(-1053022470) + count.ToString());
                return;
            }
            double value = _collection.getvalue();
            ShowMessage(StringTable.ew(-1053022526) + value.ToString());
        }

        /// <summary>
        /// Turns on report mode and opens the filter grid, so later open and save actions go to
        /// ReportEditorControl.
        /// </summary>
        private void Admin_Click(object sender, RoutedEventArgs e)
        {
            _reportMode = true;
            FilterGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the mode that Submit_Click uses to add a wanted issue. The selection grid then
        /// collects the title, volume and typed issue.
        /// </summary>
        private void AddWants_Click(object sender, RoutedEventArgs e)
        {
            AddPanelGrid.Visibility = Visibility.Hidden;
            _mode = StringTable.ew(-1053021791);
            SelectionGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Report mode opens the editor with a fixed list of four column strings. Otherwise the
        /// browser opens with the same StringTable value for both filter arguments.
        /// </summary>
        private void SaveWants_Click(object sender, RoutedEventArgs e)
        {
            if (_reportMode)
            {
                Navigation.Navigate(new ReportEditorControl(_collection, StringTable.ew(-1053021791), true, new string[] { StringTable.ew(-1053021073), StringTable.ew(-1053022714), StringTable.ew(-1053021061), StringTable.ew(-1053021085) }));
                return;
            }
            Navigation.Navigate(new ComicBrowserControl(_collection, StringTable.ew(-1053021791), StringTable.ew(-1053022597), StringTable.ew(-1053022597), 0));
        }

        private void HideSelection_Click(object sender, RoutedEventArgs e)
        {
            SelectionGrid.Visibility = Visibility.Hidden;
        }

        private void HidePublisher_Click(object sender, RoutedEventArgs e)
        {
            PublisherGrid.Visibility = Visibility.Hidden;
        }

        private void HideFilter_Click(object sender, RoutedEventArgs e)
        {
            FilterGrid.Visibility = Visibility.Hidden;
        }

        private void HideEntry_Click(object sender, RoutedEventArgs e)
        {
            EntryGrid.Visibility = Visibility.Hidden;
        }

        private void HideFileGrid_Click(object sender, RoutedEventArgs e)
        {
            FileGrid.Visibility = Visibility.Hidden;
        }

        private void HideDetails_Click(object sender, RoutedEventArgs e)
        {
            TitleDetailsGrid.Visibility = Visibility.Hidden;
        }

        private void HideStats_Click(object sender, RoutedEventArgs e)
        {
            StatsGrid.Visibility = Visibility.Hidden;
        }

        private void HideAddPanel_Click(object sender, RoutedEventArgs e)
        {
            AddPanelGrid.Visibility = Visibility.Hidden;
        }

        private void HideTotalsResult_Click(object sender, RoutedEventArgs e)
        {
            TotalsResultGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sets the mode for Submit_Click to add a subscription. The volume handler then suggests
        /// the next issue number.
        /// </summary>
        private void AddSubscription_Click(object sender, RoutedEventArgs e)
        {
            AddPanelGrid.Visibility = Visibility.Hidden;
            _mode = StringTable.ew(-1053021804);
            SelectionGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Applies the collection's subscriptions in one call, then shows a fixed message.
        /// </summary>
        private void AddSubscriptions_Click(object sender, RoutedEventArgs e)
        {
            _collection.addsubscriptions();
            ShowMessage(StringTable.ew(-1053022610));
            SubscriptionGrid.Visibility = Visibility.Hidden;
        }

        private void ShowSubscriptionGrid_Click(object sender, RoutedEventArgs e)
        {
            SubscriptionGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Follows the same pattern as SaveWants_Click, but uses the subscription mode string.
        /// </summary>
        private void SaveSubscription_Click(object sender, RoutedEventArgs e)
        {
            if (_reportMode)
            {
                Navigation.Navigate(new ReportEditorControl(_collection, StringTable.ew(-1053022640), true, new string[] { StringTable.ew(-1053021073), StringTable.ew(-1053022714), StringTable.ew(-1053021061), StringTable.ew(-1053021085) }));
                return;
            }
            Navigation.Navigate(new ComicBrowserControl(_collection, StringTable.ew(-1053022640), StringTable.ew(-1053022597), StringTable.ew(-1053022597), 0));
        }

        private void HideSubscriptionGrid_Click(object sender, RoutedEventArgs e)
        {
            SubscriptionGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Has no body, so setting the context has no effect on this panel.
        /// </summary>
        public void OnLoaded(object context)
        {
        }

        /// <summary>
        /// The explicit interface implementation forwards to the public OnLoaded, so both entry
        /// points behave the same.
        /// </summary>
        void IContextAware.SetContext(object context)
        {
            OnLoaded(context);
        }

        private void OpenImages_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new VolumeMergePage(_collection));
        }

        private void HideImages_Click(object sender, RoutedEventArgs e)
        {
            ImagesGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The images are removed from the collection in place, and nothing here marks it as
        /// changed.
        /// </summary>
        private void RemoveImages_Click(object sender, RoutedEventArgs e)
        {
            _collection.RemoveImages();
            SubscriptionGrid.Visibility = Visibility.Hidden;
            ShowMessage(StringTable.ew(-1053022646));
        }

        private void OpenImagesWindow_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new VolumeMergePage(_collection, StringTable.ew(-1053022811)));
        }

        /// <summary>
        /// ShowCount_Click and ShowValue_Click only set _showCount and swap grids. The total is
        /// computed later, when a totals mode is submitted or ShowAllTotals_Click runs.
        /// </summary>
        private void ShowCount_Click(object sender, RoutedEventArgs e)
        {
            _showCount = true;
            TotalsGrid.Visibility = Visibility.Hidden;
            TotalsResultGrid.Visibility = Visibility.Visible;
        }

        private void ShowValue_Click(object sender, RoutedEventArgs e)
        {
            _showCount = false;
            TotalsGrid.Visibility = Visibility.Hidden;
            TotalsResultGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The collection is marked as changed only when reindexcomics reports success. Each
        /// outcome shows its own message.
        /// </summary>
        private void Reindex_Click(object sender, RoutedEventArgs e)
        {
            SubscriptionGrid.Visibility = Visibility.Hidden;
            if (_collection.reindexcomics())
            {
                _collection.setchanged(true);
                ShowMessage(StringTable.ew(-1053022826));
                return;
            }
            ShowMessage(StringTable.ew(-1053022921));
        }

        /// <summary>
        /// Replaces the collection with an empty one without checking the changed flag, so unsaved
        /// edits to the previous instance are dropped.
        /// </summary>
        private void NewCollection_Click(object sender, RoutedEventArgs e)
        {
            _collection = new CBCollection();
            FileGrid.Visibility = Visibility.Hidden;
        }

        private void OpenOptions_Click(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new AboutPanel(_collection, true));
        }

        public string GetPageName()
        {
            return StringTable.ew(-1053022962);
        }

        /// <summary>
        /// Returns the current reference. A caller holding it will not see a later replacement made
        /// by OpenFile_Click or NewCollection_Click.
        /// </summary>
        public CBCollection GetCollection()
        {
            return _collection;
        }
    }
}
