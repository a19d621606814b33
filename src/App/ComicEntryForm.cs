/*
 * Runs a WPF entry form that adds or edits publishers, titles, issues and owned comics in a
 * CBCollection, and can add a run of issue numbers in one save. The constructors set a mode and a
 * visual mode, fill the combo boxes from the collection, and load the NavigationHistory tabs with
 * an ordered list of panel keys. The next and back handlers step through that list, and showadd
 * makes the grid for the returned key visible. Typing or choosing a title, volume, issue number or
 * publisher runs the establish lookups, which copy a stored record into the fields and add or
 * remove tab keys depending on whether a match exists. The save handler picks the add, edit or
 * range path from the visual mode, then either shows the joined failure messages or navigates to a
 * fresh form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using CBLibrary2;
using LicenseApp;

namespace App
{
    /// <summary>
    /// Interaction logic for ComicEntryForm.xaml
    /// </summary>
    public sealed partial class ComicEntryForm : UserControl, IBrowseView
    {

        /// <summary>
        /// Satisfies IBrowseView. The body is empty, so a call leaves the control and its data
        /// context unchanged.
        /// </summary>
        public void SetDataContext(object o)
        {

        }

        /// <summary>
        /// Returns the mode string given to the constructor. After the parameterless constructor it
        /// is the empty string.
        /// </summary>
        public string GetMode()
        {
            return this.mode;
        }

        /// <summary>
        /// Returns the collection that every lookup and save in this form works on. After the
        /// parameterless constructor it is the instance created by the field initializer.
        /// </summary>
        public CBCollection GetCollection()
        {
            return this.collection;
        }

        /// <summary>
        /// Passed to allbuttons for panels that have only one navigation button of their own, so
        /// the ref parameter still has a Button to set.
        /// </summary>
        private Button noButton = new Button();
        private CBCollection collection = new CBCollection();
        /// <summary>
        /// Selects which panels and tab keys setupform builds and which branch editrecords and
        /// addrecords run. It is compared against StringTable strings, and any value that matches
        /// none of them falls through to the plain GridRoot layout.
        /// </summary>
        private string mode = string.Empty;
        /// <summary>
        /// Ordered panel keys. MoveForward and MoveBack return the key that showadd displays, and
        /// IsAtStart and IsAtEnd decide which navigation buttons allbuttons hides.
        /// </summary>
        private NavigationHistory tabs = new NavigationHistory();
        /// <summary>
        /// The initial value sends addbtn to addrecords. The record-opening constructors replace it
        /// with the value that sends addbtn to editrecords, and the mode-only constructor can
        /// switch it to the value that runs RunRanges.
        /// </summary>
        private string visualmode = StringTable.ew(-1053020739);

        /// <summary>
        /// Base64 cover image handed to addissues and editissues. It is written by changecomiccover
        /// and replaced by setissuevalues when a stored issue is loaded.
        /// </summary>
        private string scan = string.Empty;
        /// <summary>
        /// Path of the last file picked in changecomiccover.
        /// </summary>
        private string coverfilename = string.Empty;

        /// <summary>
        /// A value of -1 means the form has no fixed record of that kind. When a constructor sets
        /// one, the establish methods use it in place of a search by field text, and the edit
        /// methods save to it.
        /// </summary>
        private int comicid = -1;
        private int titleid = -1;
        private int issueid = -1;
        private int publisherid = -1;

        /// <summary>
        /// Parallel to rangeends and to the rows of ListRanges. Entry i in each describes the same
        /// range, so every add or remove must touch all three at the same index.
        /// </summary>
        private List<int> rangestarts = new List<int>();
        private List<int> rangeends = new List<int>();

        /// <summary>
        /// Builds only the month and year lists. setupform and intializelists are not run, so no
        /// tab keys exist and the other combos stay empty.
        /// </summary>
        public ComicEntryForm()
        {
            this.InitializeComponent();

            this.createmonths();
            this.createyears();

        }

        /// <summary>
        /// Opens the form for new entries. addbtn also uses it after a successful save to reset the
        /// form with the same collection and mode.
        /// </summary>
        public ComicEntryForm(CBCollection _collection, string _mode = "All")
        {
            this.InitializeComponent();
            this.collection = _collection;

            // Lists are filled before mode is assigned and before setupform runs, so the combos
            // already hold their items when the panels are shown.
            this.intializelists();
            this.mode = _mode;
            // These are the two modes for which setupform adds the GridSearchPanel key. Switching
            // visualmode makes addbtn run RunRanges over the listed issue ranges instead of saving
            // one issue.
            if (mode.Equals(StringTable.ew(-1053020745)) || mode.Equals(StringTable.ew(-1053020761)))
                visualmode = StringTable.ew(-1053020777);
            // Runs after mode and visualmode are final, because setupform branches on both.
            setupform();

        }

        /// <summary>
        /// Opens one stored comic by id. The ids are resolved before the field text is set, and the
        /// lookups run from text changes check these ids first. That way they load this record
        /// rather than searching by the typed text.
        /// </summary>
        public ComicEntryForm(CBCollection _collection, string _mode, int comicid)
        {
            this.InitializeComponent();
            this.collection = _collection;
            this.mode = _mode;
            visualmode = StringTable.ew(-1053020791);
            intializelists();
            setupform();

            this.comicid = comicid;
            // Walks comic to issue to title, so each id comes from the record found in the step
            // before.
            this.issueid = collection.findcomic(this.comicid).getissueid();
            this.titleid = collection.findissue(this.issueid).gettitleid();
            string titlestring = collection.findtitle(this.titleid).gettitle();
            string volumestring = collection.findtitle(this.titleid).getvolume().ToString();
            string issuestring = collection.findissue(this.issueid).getissue().ToString();
            TextSeriesVolume.Text = volumestring;
            TextIssueNumber.Text = issuestring;
            ComboSeriesTitle.Text = titlestring;




        }

        /// <summary>
        /// Opens a record by publisher and names. With an issue number, the comic is found first
        /// and the issue and title ids are taken from it. Without one, each id is looked up
        /// directly.
        /// </summary>
        public ComicEntryForm(CBCollection _collection, string _mode, string publishername, string titlename, string titlevolume = "", string issuenumber = "")
        {
            this.InitializeComponent();
            this.collection = _collection;
            this.mode = _mode;
            visualmode = StringTable.ew(-1053020791);
            intializelists();
            setupform();
            if (issuenumber != string.Empty)
            {
                // titlename and titlevolume go through stoi here, so text that is not a whole
                // number is passed as 0.
                this.comicid = collection.findcomicid(publishername, stoi(titlename), stoi(titlevolume), issuenumber);
                this.issueid = collection.findcomic(this.comicid).getissueid();
                this.titleid = collection.findissue(this.issueid).gettitleid();
            }
            else
            {
                this.comicid = collection.findcomicid(publishername, stoi(titlename), stoi(titlevolume));
                this.titleid = collection.findtitleid(publishername, stoi(titlename));
                this.issueid = collection.findissueid(publishername, stoi(titlename), stoi(titlevolume));
            }
            

            
            TextSeriesVolume.Text = titlename;
            TextIssueNumber.Text = titlevolume;
            ComboSeriesTitle.Text = publishername;




        }

        /// <summary>
        /// Like the name-based constructor, but a known comic id is used directly. The name lookups
        /// run only when _comicid is -1.
        /// </summary>
        public ComicEntryForm(CBCollection _collection, string _mode, string publishername, string titlename, string titlevolume, int _comicid)
        {
            this.InitializeComponent();
            this.collection = _collection;
            this.mode = _mode;
            visualmode = StringTable.ew(-1053020791);
            intializelists();
            setupform();
            if (_comicid != -1)
            {
                this.comicid = _comicid;
                this.issueid = collection.findcomic(this.comicid).getissueid();
                this.titleid = collection.findissue(this.issueid).gettitleid();
            }
            else
            {
                this.comicid = collection.findcomicid(publishername, stoi(titlename), stoi(titlevolume));
                this.titleid = collection.findtitleid(publishername, stoi(titlename));
                this.issueid = collection.findissueid(publishername, stoi(titlename), stoi(titlevolume));
            }



            TextSeriesVolume.Text = titlename;
            TextIssueNumber.Text = titlevolume;
            ComboSeriesTitle.Text = publishername;




        }
        /// <summary>
        /// Opens on a publisher. publisherid comes from a name lookup, and editpublisher later
        /// saves to that id.
        /// </summary>
        public ComicEntryForm(CBCollection _collection, string _mode, string publishername)
        {
            this.InitializeComponent();
            this.collection = _collection;
            this.mode = _mode;
            visualmode = StringTable.ew(-1053020791);
            intializelists();
            setupform();
            ComboPublisher.Text = publishername;
            this.publisherid = collection.findpubid(publishername);

        }
        /// <summary>
        /// Adds the twelve month names in calendar order. cbx_month turns a number into a name from
        /// the same English list, so the two sets of names match.
        /// </summary>
        private void createmonths()
        {

            ComboCoverMonth.Items.Add("January");
            ComboCoverMonth.Items.Add("February");
            ComboCoverMonth.Items.Add("March");
            ComboCoverMonth.Items.Add("April");
            ComboCoverMonth.Items.Add("May");
            ComboCoverMonth.Items.Add("June");
            ComboCoverMonth.Items.Add("July");
            ComboCoverMonth.Items.Add("August");
            ComboCoverMonth.Items.Add("September");
            ComboCoverMonth.Items.Add("October");
            ComboCoverMonth.Items.Add("November");
            ComboCoverMonth.Items.Add("December");

           


        }
        /// <summary>
        /// Lists years from the current one down to 1801, newest first. cbx_year depends on these
        /// being plain year strings.
        /// </summary>
        private void createyears()
        {
            // The year is read from the local clock each time the form is built.
            DateTime date = DateTime.Now;
            int year = date.Year;
            

            // Counts down, so the newest year is first. With a current year of Y the list holds Y
            // minus 1800 entries.
            for (int i = year; i > 1800; i--)
            {
                ComboCoverYear.Items.Add(i.ToString());

            }
        
        
            
            }

        /// <summary>
        /// Adds the keys that showadd maps to GridRoot, GridPublisherPanel and GridComicPanel, in
        /// that order, which becomes the first part of the next and back sequence.
        /// </summary>
        private void settabtitles()
        {
            tabs.AddItem(StringTable.ew(-1053020830));
            tabs.AddItem(StringTable.ew(-1053020855));
            tabs.AddItem(StringTable.ew(-1053020996));
        }
        /// <summary>
        /// Adds the keys that showadd maps to GridIssuePanel, GridTitlePanel, GridIssueDetail and
        /// GridCoverPanel. The establish methods call it again when no stored issue matches.
        /// </summary>
        private void enabledefaultissue()
        {
            tabs.AddItem(StringTable.ew(-1053021016));
            tabs.AddItem(StringTable.ew(-1053021031));
            tabs.AddItem(StringTable.ew(-1053021052));
            tabs.AddItem(StringTable.ew(-1053020939));
        }
        /// <summary>
        /// Adds the key for GridPublisherDetail. establishtitleid calls it again when no stored
        /// title matches.
        /// </summary>
        private void enabledefaulttitle()
        {
            tabs.AddItem(StringTable.ew(-1053020954));
        }
        /// <summary>
        /// Adds the key for GridCollectionPanel. establishpublisherid calls it again when no stored
        /// publisher matches.
        /// </summary>
        private void enabledefaultpublisher()
        {
            tabs.AddItem(StringTable.ew(-1053020969));
        }
        /// <summary>
        /// Adds the key for GridTitleDetail, used by the modes that open on that panel.
        /// </summary>
        private void settabtitledetail()
        {
            tabs.AddItem(StringTable.ew(-1053021124));
        }

        /// <summary>
        /// When a stored issue matches, its four panel keys are removed so that next and back skip
        /// them. In the record-opening visual mode nothing is removed and every panel stays
        /// reachable.
        /// </summary>
        private void disabledefaultissue()
        {
            if (visualmode != StringTable.ew(-1053020791))
            {
                tabs.RemoveItem(StringTable.ew(-1053021016));
                tabs.RemoveItem(StringTable.ew(-1053021031));
                tabs.RemoveItem(StringTable.ew(-1053021052));
                tabs.RemoveItem(StringTable.ew(-1053020939));
            }
        }
        /// <summary>
        /// Same rule as disabledefaultissue, for the GridPublisherDetail key.
        /// </summary>
        private void disabledefaulttitle()
        {
            if (visualmode != StringTable.ew(-1053020791))
            {
                tabs.RemoveItem(StringTable.ew(-1053020954));
            }
        }
        /// <summary>
        /// Same rule as disabledefaultissue, for the GridCollectionPanel key.
        /// </summary>
        private void disabledefaultpublisher()
        {
            if (visualmode != StringTable.ew(-1053020791))
            {
                tabs.RemoveItem(StringTable.ew(-1053020969));
            }
        }

        /// <summary>
        /// Hides every grid first, then shows the one whose key equals vis. A key that matches no
        /// branch leaves all eleven grids hidden. Each branch passes that panel's button pair to
        /// allbuttons.
        /// </summary>
        private void showadd(string vis)
        {
            hideallpanels();

            if (vis.Equals(StringTable.ew(-1053020830)))
            {
                GridRoot.Visibility = Visibility.Visible;
            }
            else if (vis.Equals(StringTable.ew(-1053020855)))
            {
                GridPublisherPanel.Visibility = Visibility.Visible;
                allbuttons(ref ButtonPublisherNext, ref ButtonPublisherPrev);
            }
            else if (vis.Equals(StringTable.ew(-1053020996)))
            {
                GridComicPanel.Visibility = Visibility.Visible;
                allbuttons(ref ButtonIssueNext, ref ButtonIssuePrev);
            }
            else if (vis.Equals(StringTable.ew(-1053021016)))
            {
                GridIssuePanel.Visibility = Visibility.Visible;
                allbuttons(ref ButtonTitleEdit, ref ButtonTitleAdd);
            }
            else if (vis.Equals(StringTable.ew(-1053021031)))
            {
                GridTitlePanel.Visibility = Visibility.Visible;
                allbuttons(ref ButtonIssueSave, ref ButtonIssueAdd);
            }
            else if (vis.Equals(StringTable.ew(-1053021052)))
            {
                GridIssueDetail.Visibility = Visibility.Visible;
                allbuttons(ref ButtonComicAdd, ref ButtonComicSave);
            }
            else if (vis.Equals(StringTable.ew(-1053020939)))
            {
                GridCoverPanel.Visibility = Visibility.Visible;
                allbuttons(ref ButtonCoverNext, ref ButtonCoverPrev);
            }
            else if (vis.Equals(StringTable.ew(-1053020954)))
            {
                GridPublisherDetail.Visibility = Visibility.Visible;
                allbuttons(ref ButtonPrevRecord, ref ButtonNextRecord);
            }
            else if (vis.Equals(StringTable.ew(-1053020969)))
            {
                GridCollectionPanel.Visibility = Visibility.Visible;
                allbuttons(ref ButtonPublisherSave, ref noButton);
            }
            else if (vis.Equals(StringTable.ew(-1053021124)))
            {
                GridTitleDetail.Visibility = Visibility.Visible;
                allbuttons(ref noButton, ref ButtonCoverBrowse);
            }
            else if (vis.Equals(StringTable.ew(-1053021146)))
            {
                GridSearchPanel.Visibility = Visibility.Visible;
                allbuttons(ref ButtonSearchPrev, ref ButtonSearchNext);
            }

        }

        /// <summary>
        /// Covers all eleven panel grids. GridWarning is not touched, so a shown warning stays
        /// visible across navigation.
        /// </summary>
        private void hideallpanels()
        {
            GridRoot.Visibility = Visibility.Hidden;
            GridTitleDetail.Visibility = Visibility.Hidden;
            GridPublisherPanel.Visibility = Visibility.Hidden;
            GridComicPanel.Visibility = Visibility.Hidden;
            GridIssuePanel.Visibility = Visibility.Hidden;
            GridTitlePanel.Visibility = Visibility.Hidden;
            GridIssueDetail.Visibility = Visibility.Hidden;
            GridCoverPanel.Visibility = Visibility.Hidden;
            GridPublisherDetail.Visibility = Visibility.Hidden;
            GridCollectionPanel.Visibility = Visibility.Hidden;
            GridSearchPanel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// b is hidden at the first tab key and b2 at the last. For example, on the first of
        /// several keys, b is hidden and b2 is shown. With a single key, both are hidden.
        /// </summary>
        private void allbuttons(ref Button b, ref Button b2)
        {
            if (tabs.IsAtStart())
            {
                b.Visibility = Visibility.Hidden;
            }
            else
            {
                b.Visibility = Visibility.Visible;
            }
            if (tabs.IsAtEnd())
            {
                b2.Visibility = Visibility.Hidden;
            }else
            {
                b2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Replaces one StringTable substring with another in seven labels. Content is turned into
        /// a string first, so each label ends up holding plain text.
        /// </summary>
        private void setedittabs()
        {
            LabelComicHeader.Content = LabelComicHeader.Content.ToString().Replace(StringTable.ew(-1053021163), StringTable.ew(-1053020791));
            LabelTitleHeader.Content = LabelTitleHeader.Content.ToString().Replace(StringTable.ew(-1053021163), StringTable.ew(-1053020791));
            LabelSeries.Content = LabelSeries.Content.ToString().Replace(StringTable.ew(-1053021163), StringTable.ew(-1053020791));
            LabelPublisherName.Content = LabelPublisherName.Content.ToString().Replace(StringTable.ew(-1053021163), StringTable.ew(-1053020791));
            LabelCollectionHeader.Content = LabelCollectionHeader.Content.ToString().Replace(StringTable.ew(-1053021163), StringTable.ew(-1053020791));
            LabelIssueHeader.Content = LabelIssueHeader.Content.ToString().Replace(StringTable.ew(-1053021163), StringTable.ew(-1053020791));
            LabelPublisherLabel.Content = LabelPublisherLabel.Content.ToString().Replace(StringTable.ew(-1053021163), StringTable.ew(-1053020791));
        }

        /// <summary>
        /// The visual mode is handled first so that the labels are rewritten before the mode branch
        /// shows a panel. A mode that matches no branch adds no tab keys, which leaves next and
        /// back with an empty list.
        /// </summary>
        private void setupform()
        {
            if (visualmode.Equals(StringTable.ew(-1053020791)))
            {
                setedittabs();

            }
            // Full flow: starts on GridRoot and adds the root, publisher and comic keys, then the
            // issue, title and publisher detail keys. The publisher link controls are hidden.
            if (mode.Equals(StringTable.ew(-1053021175)))
            {
                GridRoot.Visibility = Visibility.Visible;
                LabelPublisherHeader.Visibility = Visibility.Hidden;
                ComboPublisherLink.Visibility = Visibility.Hidden;
                settabtitles();
                enabledefaultissue();
                enabledefaulttitle();
                enabledefaultpublisher();
            }
            else if (mode.Equals(StringTable.ew(-1053020745)))
            {
                GridRoot.Visibility = Visibility.Visible;
                LabelPublisherHeader.Visibility = Visibility.Hidden;
                ComboPublisherLink.Visibility = Visibility.Hidden;
                settabtitles();
                tabs.AddItem(StringTable.ew(-1053021146));
                enabledefaultissue();
                enabledefaulttitle();
                enabledefaultpublisher();
                TextIssueNumber.Visibility = Visibility.Hidden;
                LabelYear.Visibility = Visibility.Hidden;
                TextIssueNumber.Text = StringTable.ew(-1053021181);
            }
            else if (mode.Equals(StringTable.ew(-1053021061)))
            {
                GridTitleDetail.Visibility = Visibility.Visible;
                ButtonTitleEdit.Visibility = Visibility.Hidden;
                settabtitledetail();
                enabledefaultissue();
                enabledefaulttitle();
                enabledefaultpublisher();
            }
            else if (mode.Equals(StringTable.ew(-1053020761)))
            {
                GridTitleDetail.Visibility = Visibility.Visible;
                ButtonTitleEdit.Visibility = Visibility.Hidden;
                settabtitledetail();
                tabs.AddItem(StringTable.ew(-1053021146));
                enabledefaultissue();
                enabledefaulttitle();
                enabledefaultpublisher();
                TextIssueNumber.Visibility = Visibility.Hidden;
                LabelYear.Visibility = Visibility.Hidden;
                TextIssueNumber.Text = StringTable.ew(-1053021181);
            }
            else if (mode.Equals(StringTable.ew(-1053021073)))
            {
                // Gives GridTitleDetail the user control's own visibility, and hides the issue
                // number and previous-record controls. Only the title detail, publisher detail and
                // collection keys are added.
                GridTitleDetail.Visibility = this.Visibility;
                LabelIssueLabel.Visibility = Visibility.Hidden;
                TextIssueNumberEdit.Visibility = Visibility.Hidden;
                ButtonPrevRecord.Visibility = Visibility.Hidden;
                settabtitledetail();
                enabledefaulttitle();
                enabledefaultpublisher();
            }
            else if (mode.Equals(StringTable.ew(-1053021085)))
            {
                // Opens on GridCollectionPanel with the title, volume and issue fields hidden.
                // Only the collection key is added.
                GridCollectionPanel.Visibility = Visibility.Visible;
                ComboTitleName.Visibility = Visibility.Hidden;
                TextTitleVolume.Visibility = Visibility.Hidden;
                TextIssueNumberEdit.Visibility = Visibility.Hidden;
                LabelIssueLabel.Visibility = Visibility.Hidden;
                LabelIssueNumber.Visibility = Visibility.Hidden;
                LabelTitleVolume.Visibility = Visibility.Hidden;
                ButtonPublisherSave.Visibility = Visibility.Hidden;
                enabledefaultpublisher();
            }
            else
            {
                // Fallback for an unknown or empty mode: shows GridRoot with no tab keys.
                GridRoot.Visibility = Visibility.Visible;
            }



        }
        /// <summary>
        /// The handlers without a leading underscore step tabs forward, and those with one step
        /// back. Each shows the panel for the key it lands on.
        /// </summary>
        private void addnew(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }
        private void cancel(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }
        private void _addnew(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }

        private void _cancel(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }

        private void returningtitle(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }

        private void _returningtitle(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }

        private void returningissue(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }
        private void _returningissue(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }

        private void returningpublisher(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }
        private void _returningpublisher(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }

        private void returningcomic(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }

        private void _returningcomic(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }

        private void returningvillain(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }

        private void _returningvillain(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }

        private void returningcover(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }

        /// <summary>
        /// Each save step runs even when an earlier one failed. Every failure sets isrequired and
        /// appends its own message. Publishers still go through addpublishers, which adds or
        /// updates by name, while titles, issues and comics are saved to the fixed ids.
        /// </summary>
        private void editrecords(ref bool isrequired, ref string message)
        {
            if (mode.Equals(StringTable.ew(-1053021175)))
            {
                if (!addpublishers())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021101);
                }
                if (!edittitle())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021263);
                }
                if (!editissue())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021285);
                }
                if (!editcomic())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021187);
                }
            }
            else if (mode.Equals(StringTable.ew(-1053021085)))
            {
                if (!editpublisher())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021216);
                }
            }
            else if (mode.Equals(StringTable.ew(-1053021073)))
            {
                if (!addpublishers())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021101);
                }
                if (!edittitle())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021241);
                }
            }
            else if (mode.Equals(StringTable.ew(-1053021061)))
            {
                if (!addpublishers())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021101);
                }
                if (!edittitle())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021263);
                }
                if (!editissue())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021398);
                }
            }
        }

        /// <summary>
        /// Order is publisher, title, issue, comic. Each later record is given the name or title of
        /// an earlier one, such as the title's publisher name or the comic's title. As in
        /// editrecords, a failure does not stop the later steps.
        /// </summary>
        private void addrecords(ref bool isrequired, ref string message)
        {
            if (mode.Equals(StringTable.ew(-1053021175)) || mode.Equals(StringTable.ew(-1053020745)))
            {
                if (!addpublishers())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021101);
                }
                if (!addtitles())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021263);
                }
                if (!addissue())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021285);
                }
                if (!createnewcomic())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021427);
                }
            }
            else if (mode.Equals(StringTable.ew(-1053021085)))
            {
                if (!addpublishers())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021101);
                }
            }
            else if (mode.Equals(StringTable.ew(-1053021073)))
            {
                if (!addpublishers())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021101);
                }
                if (!addtitles())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021263);
                }
            }
            else if (mode.Equals(StringTable.ew(-1053021061)) || mode.Equals(StringTable.ew(-1053020761)))
            {
                if (!addpublishers())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021101);
                }
                if (!addtitles())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021263);
                }
                if (!addissue())
                {
                    isrequired = true;
                    message += StringTable.ew(-1053021285);
                }
            }
        }

        /// <summary>
        /// isreq and message gather failures from whichever path runs. A visual mode that matches
        /// none of the three branches saves nothing and then navigates as on success.
        /// </summary>
        private void addbtn(Object sender, RoutedEventArgs e)
        {


            bool isreq = false;
            string message = string.Empty;

            if (visualmode.Equals(StringTable.ew(-1053020739)))
            {
                 addrecords(ref isreq, ref message);
            }
            else if (visualmode.Equals(StringTable.ew(-1053020791)))
            {
                 editrecords(ref isreq, ref message);
            }
            else if (visualmode.Equals(StringTable.ew(-1053020777)))
            {
                 RunRanges(ref isreq, ref message);
            }

            if (isreq)
            {
                // The warning stays up until toreq hides it.
                GridWarning.Visibility = Visibility.Visible;
                LabelWarning.Content = message;
            }
            else
            {
                // On success the form is rebuilt through the mode-only constructor. This clears
                // every field and the range lists and resets visualmode from the mode.
                Navigation.Navigate(new ComicEntryForm(collection, mode));
            }
            
            

        }

        /// <summary>
        /// The creator list fills six combos, and the title and publisher lists fill two each.
        /// Conditions are left unsorted so they keep the order the collection returns.
        /// </summary>
        private void intializelists()
        {
            filllist(collection.gettitles(), ref ComboSeriesTitle, true);
            filllist(collection.gettitles(), ref ComboTitleName, true);
            filllist(collection.getcharacters(), ref ComboCharacter, true);
            filllist(collection.getVillains(), ref ComboVillain, true);
            filllist(collection.getgenres(), ref ComboGenre, true);
            filllist(collection.getcreators(), ref ComboWriter, true);
            filllist(collection.getcreators(), ref ComboArtist, true);
            filllist(collection.getcreators(), ref ComboEditor, true);
            filllist(collection.getcreators(), ref ComboColorist, true);
            filllist(collection.getcreators(), ref ComboLetterer, true);
            filllist(collection.getcreators(), ref ComboInker, true);
            filllist(collection.getpublishers(), ref ComboPublisher, true);
            filllist(collection.getpublishers(), ref ComboPublisherLink, true);
            filllist(collection.getconditions(), ref ComboCondition, false);
            createmonths();
            createyears();
        }

        /// <summary>
        /// Clears the box, removes duplicates, and optionally sorts before adding. Distinct and
        /// ToList build a new list, so the caller's list is not reordered. For example, b, a, b
        /// becomes a, b when sorted.
        /// </summary>
        private void filllist(List<string> items, ref ComboBox box, bool sort)
        {
            box.Items.Clear();
            items = items.Distinct().ToList();
            if (sort)
            {
                items.Sort();
            }
            for (int i = 0; i < items.Count; i++)
            {
                box.Items.Add(items[i]);
            }
        }

        /// <summary>
        /// Saves to the fixed titleid. Blank or non-numeric numbers become 0 through stoi, and the
        /// years are turned back into strings, so a blank year is saved as 0. An empty character or
        /// genre is replaced by the defaultname text.
        /// </summary>
        private bool edittitle()
        {
            string titletitle = ComboSeriesTitle.Text;
            int titlestartingvolume = stoi(TextSeriesVolume.Text);
            string publishingcompany = ComboPublisher.Text;
            int titlefirstissue = stoi(TextFirstIssue.Text);
            int titlelastissue = stoi(TextLastIssue.Text);
            int titleyearbegins = stoi(TextYearBegan.Text);
            int titleyearends = stoi(TextYearEnded.Text);
            string titlecharacter = defaultname(ComboCharacter.Text);
            string titlegenre = defaultname(ComboGenre.Text);

            return collection.edittitle(titleid, titletitle, titlestartingvolume, publishingcompany, titleyearbegins.ToString(), titleyearends.ToString(), titlefirstissue, titlelastissue, titlecharacter, titlegenre);
        }

        /// <summary>
        /// Adds when no title has this name and volume, and otherwise edits the existing one. An
        /// exception becomes false, so it ends up as a failure message instead of stopping the
        /// save.
        /// </summary>
        private bool addtitles()
        {
            string str_title = ComboSeriesTitle.Text;
            int num_startingvolume = stoi(TextSeriesVolume.Text);
            string str_publishingcompany = ComboPublisher.Text;

            int num_firstissue = stoi(TextFirstIssue.Text);
            int num_lastissue = stoi(TextLastIssue.Text);
            int num_yearbegins = stoi(TextYearBegan.Text);
            int num_yearends = stoi(TextYearEnded.Text);

            string str_character = defaultname(ComboCharacter.Text);
            string str_genre = defaultname(ComboGenre.Text);


            try
            {
                if (collection.findtitleid(str_title, num_startingvolume) == -1)
                {
                    return collection.addtitle(str_title, num_startingvolume, str_publishingcompany, num_yearbegins.ToString(), num_yearends.ToString(), num_firstissue, num_lastissue, str_character, str_genre);
                }
                else
                {
                    int existingtitleid = collection.findtitleid(str_title, num_startingvolume);
                    return collection.edittitle(existingtitleid, str_title, num_startingvolume, str_publishingcompany, num_yearbegins.ToString(), num_yearends.ToString(), num_firstissue, num_lastissue, str_character, str_genre);

                }
            }
            catch { return false; }
            
        }

        /// <summary>
        /// For example, "12" gives 12, while "12a", empty text or null give 0. Callers therefore
        /// cannot tell a typed 0 from unreadable input.
        /// </summary>
        private int stoi(string text)
        {
            int value;
            if (int.TryParse(text, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Parses with current-culture rules. Text that does not parse gives 0.
        /// </summary>
        private double stod(string text)
        {
            double value;
            if (double.TryParse(text, out value))
            {
                return value;
            }
            return 0d;
        }

        /// <summary>
        /// Only exactly empty text is replaced. Whitespace is kept as typed.
        /// </summary>
        private string defaultname(string text)
        {
            if (text == string.Empty)
            {
                return StringTable.ew(-1053021321);
            }
            return text;
        }

        /// <summary>
        /// Unparseable or blank text gives the current local time, so an empty purchase date is
        /// saved as the moment of saving.
        /// </summary>
        private DateTime stodat(string text)
        {
            DateTime value;
            if (DateTime.TryParse(text, out value))
            {
                return value;
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Saves to the fixed issueid. The cover date comes straight from TextCoverDate, unlike
        /// addissue, which prefers the month and year combos.
        /// </summary>
        private bool editissue()
        {
            string issuetitle = ComboSeriesTitle.Text;
            int issuevolume = stoi(TextSeriesVolume.Text);
            int startissue = stoi(TextIssueNumber.Text);
            string issuestorytitle = TextStoryTitle.Text;
            string issuedate = TextCoverDate.Text;
            string issueprice = TextCoverPrice.Text;

            string issuewriter = defaultname(ComboWriter.Text);
            string issueartist = defaultname(ComboArtist.Text);
            string issuecolourist = defaultname(ComboColorist.Text);
            string issueeditor = defaultname(ComboEditor.Text);
            string issueletterer = defaultname(ComboLetterer.Text);
            string issuedesc = TextStoryDescription.Text;
            string issuevillain = defaultname(ComboVillain.Text);
            double issuemint = stod(TextMint.Text);
            double issuenear = stod(TextNearMint.Text);
            double issuedfine = stod(TextVeryFine.Text);
            double issuefine = stod(TextFine.Text);
            double issuevg = stod(TextVeryGood.Text);
            double issueg = stod(TextGood.Text);
            double issuep = stod(TextPoor.Text);
            double issuef = stod(TextFair.Text);
            double issuec = stod(TextCoverless.Text);

            return collection.editissues(issueid, issuetitle, issuevolume, startissue, issuestorytitle, issuedate, issueprice, scan, issuewriter, issueartist, issuecolourist, issueeditor, issueletterer, issuedesc, issuevillain, issuemint, issuenear, issuedfine, issuefine, issuevg, issueg, issuep, issuef, issuec);
        }

        /// <summary>
        /// Adds the issue or, when the title, volume and number are already stored, edits it in
        /// place. The scan is the base64 image held in the scan field, and is empty when no cover was
        /// chosen or loaded.
        /// </summary>
        private bool addissue()
        {
            string issuetitle = ComboSeriesTitle.Text;
            int issuevolume = stoi(TextSeriesVolume.Text);
            int startissue = stoi(TextIssueNumber.Text);
            string issuestorytitle = TextStoryTitle.Text;
            string issuedate;
            // With nothing selected in either combo, SelectedValue is null and ToString throws.
            // The catch then falls back to the typed TextCoverDate.
            try
            {
                issuedate = ComboCoverMonth.SelectedValue.ToString() + StringTable.ew(-1053021339) + ComboCoverYear.SelectedValue.ToString();
            }
            catch
            {
                issuedate = TextCoverDate.Text;
            }
            string issueprice = TextCoverPrice.Text;
            
            string issuewriter = defaultname(ComboWriter.Text);
            string issueartist = defaultname(ComboArtist.Text);
            string issuecolourist = defaultname(ComboColorist.Text);
            string issueeditor = defaultname(ComboEditor.Text);
            string issueletterer = defaultname(ComboLetterer.Text);
            string issuedesc = TextStoryDescription.Text;
            string issuevillain = defaultname(ComboVillain.Text);

            double issuemint = stod(TextMint.Text);
            double issuenear = stod(TextNearMint.Text);
            double issuedfine = stod(TextVeryFine.Text);
            double issuefine = stod(TextFine.Text);
            double issuevg = stod(TextVeryGood.Text);
            double issueg = stod(TextGood.Text);
            double issuep = stod(TextPoor.Text);
            double issuef = stod(TextFair.Text);
            double issuec = stod(TextCoverless.Text);

            // Adds when no issue has this title, volume and number, and otherwise edits the stored
            // one. An exception becomes false.
            try
            {
                if (collection.findissueid(issuetitle, issuevolume, startissue) == -1)
                {
                    return collection.addissues(issuetitle, issuevolume, startissue, issuestorytitle, issuedate, issueprice, scan, issuewriter, issueartist, issuecolourist, issueeditor, issueletterer, issuedesc, issuevillain, issuemint, issuenear, issuedfine, issuefine, issuevg, issueg, issuep, issuef, issuec);
                }
                else
                {
                    int existingissueid = collection.findissueid(issuetitle, issuevolume, startissue);
                    return collection.editissues(existingissueid, issuetitle, issuevolume, startissue, issuestorytitle, issuedate, issueprice, scan, issuewriter, issueartist, issuecolourist, issueeditor, issueletterer, issuedesc, issuevillain, issuemint, issuenear, issuedfine, issuefine, issuevg, issueg, issuep, issuef, issuec);

                }
            }
            catch { return false; }


        }

        /// <summary>
        /// Saves to publisherid, which only the publisher constructor sets. Every field is passed
        /// as typed text.
        /// </summary>
        private bool editpublisher()
        {

            string pubname = ComboPublisher.Text;
            string pubwebsite = TextWebsite.Text;
            string pubemail = TextEmail.Text;
            string pubfirstissue = TextFirstTitle.Text;
            string publastissue = TextLastTitle.Text;
            string pubyearbegan = TextPublisherYearBegan.Text;
            string pubyearended = TextPublisherYearEnded.Text;

            return collection.editpublisher(publisherid, pubname, pubwebsite, pubemail, pubfirstissue, publastissue, pubyearbegan, pubyearended);
        }

        /// <summary>
        /// Looks up the publisher by name, adding it when the lookup gives -1 and updating the
        /// found record otherwise. An exception becomes false.
        /// </summary>
        private bool addpublishers()
        {

            string str_publisher = ComboPublisher.Text;
            string str_website = TextWebsite.Text;
            string str_email = TextEmail.Text;
            string str_firstissue = TextFirstTitle.Text;
            string str_lastissue = TextLastTitle.Text;
            string str_begin = TextPublisherYearBegan.Text;
            string str_end = TextPublisherYearEnded.Text;

            try
            {
                int existingpublisherid = collection.findpubid(str_publisher);
                if (existingpublisherid == -1)
                {
                    return collection.addpublisher(str_publisher, str_website, str_email, str_firstissue, str_lastissue, str_begin, str_end);
                }
                else
                {
                    return collection.editpublisher(existingpublisherid, str_publisher, str_website, str_email, str_firstissue, str_lastissue, str_begin, str_end);
                }

            }
            catch { return false; }
        }

        /// <summary>
        /// Saves to the fixed comicid. Quantity and prices pass through stoi and stod, so blank or
        /// unreadable text is saved as 0.
        /// </summary>
        private bool editcomic()
        {

            string titletitle = ComboSeriesTitle.Text;
            int issuevolume = stoi(TextSeriesVolume.Text);
            int issueissue = stoi(TextIssueNumber.Text);


            double comicpaid = stod(TextPaidPrice.Text);
            double comicvalue = stod(TextValue.Text);
            DateTime comicpurchase = stodat(TextPurchaseDate.Text);
            string comiccondition = ComboCondition.Text;
            string comicwhiteness = TextWhiteness.Text;
            string comicdescription = TextDescription.Text;
            int comicquantity = stoi(TextQuantity.Text);
            string comiclocation = TextLocation.Text;

            return collection.editcomic(comicid, titletitle, issuevolume, issueissue, comicpaid, comicvalue, comicpurchase, comiccondition, comicwhiteness, comicdescription, comicquantity, comiclocation);
        }

        /// <summary>
        /// Adds without first looking for an existing comic, unlike addtitles and addissue. An
        /// exception becomes false.
        /// </summary>
        private bool createnewcomic()
        {

            string titletitle = ComboSeriesTitle.Text;
            int issuevolume = stoi(TextSeriesVolume.Text);
            int issueissue = stoi(TextIssueNumber.Text);
            double comicpaid = stod(TextPaidPrice.Text);
            double comicvalue = stod(TextValue.Text);
            DateTime comicpurchase = stodat(TextPurchaseDate.Text);
            string comiccondition = ComboCondition.Text;
            string comicwhiteness = TextWhiteness.Text;
            string comicdescription = TextDescription.Text;
            int comicquantity = stoi(TextQuantity.Text);
            string comiclocation = TextLocation.Text;

            try
            {
                return (collection.addcomic(titletitle, issuevolume, issueissue, comicpaid, comicvalue, comicpurchase, comiccondition, comicwhiteness, comicdescription, comicquantity, comiclocation));
            }
            catch { return false; }

        }


        /// <summary>
        /// Dismisses the warning panel shown by addbtn.
        /// </summary>
        private void toreq(object sender, RoutedEventArgs e)
        {
            GridWarning.Visibility = Visibility.Hidden;
        }



        /// <summary>
        /// Runs the three lookups in order. Each one re-reads the main fields itself.
        /// </summary>
        private void cbtitles(object sender, SelectionChangedEventArgs e)
        {
            establishtitleid();
            establishissuetid();
            establishcomicid();
        }

        /// <summary>
        /// Does nothing until both title and volume are filled. A fixed titleid wins over the name
        /// and volume search. When neither gives a record, the title detail key is added back and
        /// temptitle stays a new, empty TitlesType.
        /// </summary>
        private void establishtitleid()
        {
            if (ComboSeriesTitle.Text != string.Empty && TextSeriesVolume.Text != string.Empty)
            {
                // Starts as an empty record, so that if no title matches, settitlevalues gets a
                // blank title.
                TitlesType temptitle = new TitlesType();
                string titletitle = ComboSeriesTitle.Text;
                int titlevolume = stoi(TextSeriesVolume.Text);

                int temptitleid = collection.findtitleid(titletitle, titlevolume);

                if (titleid != -1)
                {
                    temptitle = collection.findtitle(titleid);

                    disabledefaulttitle();

                    // Makes the later check count the fixed title as found.
                    temptitleid = titleid;
                }
                else if (temptitleid != -1)
                {
                    temptitle = collection.findtitle(temptitleid);
                    disabledefaulttitle();
                }
                else
                {
                    enabledefaulttitle();
                }




                // In edit mode, and when the form opened on a detail panel, the fields are filled
                // only when a stored title was found, so text typed for a new record is not wiped
                // by a blank one.
                if (visualmode != StringTable.ew(-1053020791) && !openedondetailpanel() || temptitleid != -1)
                {
                    settitlevalues(temptitle);

                }
            }
        }

        private void establishissuetid()
        {
            // Needs title, volume and issue number to be filled before any lookup.
            if (ComboSeriesTitle.Text != string.Empty && TextSeriesVolume.Text != string.Empty && TextIssueNumber.Text != string.Empty)
            {
                IssuesType tempissue = new IssuesType();
                string titletitle = ComboSeriesTitle.Text;
                int issuevolume = stoi(TextSeriesVolume.Text);
                int issueissue = stoi(TextIssueNumber.Text);
                int tempissueid;

                tempissueid = collection.findissueid(titletitle, issuevolume, issueissue);

                if (issueid != -1)
                {


                    tempissue = collection.findissue(tempissueid);
                    disabledefaultissue();
                    tempissueid = issueid;
                }


                // This check decides the tab keys: a stored issue removes its four panel keys, and
                // no match adds them back.
                if (tempissueid != -1)
                {
                    tempissue = collection.findissue(tempissueid);
                    disabledefaultissue();

                }
                else
                {
                    enabledefaultissue();
                }

                // Same rule as in establishtitleid. When a stored issue is found, setissuevalues
                // also loads its scan and cover image.
                if (visualmode != StringTable.ew(-1053020791) && !openedondetailpanel() || tempissueid != -1)
                {
                    setissuevalues(tempissue);

                }



            }
        }

        private void establishcomicid()
        {
            // Needs title, volume and issue number. Unlike the title and issue lookups, this one
            // adds or removes no tab keys.
            if (ComboSeriesTitle.Text != string.Empty && TextSeriesVolume.Text != string.Empty && TextIssueNumber.Text != string.Empty)
            {

                ComicsType tempcomic = new ComicsType();
                string titletitle = ComboSeriesTitle.Text;
                int issuevolume = stoi(TextSeriesVolume.Text);
                int issueissue = stoi(TextIssueNumber.Text);
                int tempcomicid = 0;
                // A fixed comicid wins. Otherwise the comic is searched by title, volume and issue
                // number.
                if (comicid != -1)
                {
                    tempcomic = collection.findcomic(comicid);
                    tempcomicid = comicid;
                }
                else
                {
                    tempcomicid = collection.findcomicid(titletitle, issuevolume, issueissue);
                    tempcomic = collection.findcomic(tempcomicid);

                }


                if (visualmode != StringTable.ew(-1053020791) && !openedondetailpanel() || tempcomicid != -1)
                {
                    setcomicvalues(tempcomic);
                }

            }
        }

        /// <summary>
        /// Unlike the other lookups, this runs even when the publisher field is empty. A fixed
        /// publisherid wins over the name search, and with no match the collection panel key is
        /// added back.
        /// </summary>
        private void establishpublisherid()
        {
            PublisherType temppublisher = new PublisherType();

            string publisher = ComboPublisher.Text;

            int temppublisherid = collection.findpubid(publisher);



            if (publisherid != -1)
            {


                temppublisher = collection.findpublisher(publisherid);
                disabledefaultpublisher();
                temppublisherid = publisherid;
            }
            else if (temppublisherid != -1)
            {
                temppublisher = collection.findpublisher(temppublisherid);
                disabledefaultpublisher();

            }
            else
            {

                enabledefaultpublisher();


            }

            // In the default visual mode on the main panel, the fields are filled even with an
            // empty record. Elsewhere they are filled only when a publisher was found.
            if (visualmode != StringTable.ew(-1053020791) && !openedondetailpanel() || temppublisherid != -1)
            {
                setpublishervalues(temppublisher);
            }


        }

        /// <summary>
        /// Writes the publisher name into ComboPublisher, then the title's numbers and years.
        /// Character and genre are shown by name, each looked up from the id stored on the title.
        /// </summary>
        private void settitlevalues(TitlesType _title)
        {
            PublisherType temppublisher = collection.findpublisher(_title.getpublisherid());


            ComboPublisher.Text = temppublisher.getpublisher();
            // In the full-flow mode the detail copies of publisher, title and volume are left
            // alone. Every other mode mirrors them.
            if (!mode.Equals(StringTable.ew(-1053021175)))
            {
                ComboPublisherLink.Text = temppublisher.getpublisher();
                ComboTitleName.Text = _title.gettitle();
                TextTitleVolume.Text = _title.getvolume().ToString();
            }
            TextFirstIssue.Text = _title.getfirstissue().ToString();
            TextLastIssue.Text = _title.getlastissue().ToString();
            TextYearBegan.Text = _title.getyearbegan().ToString();
            TextYearEnded.Text = _title.getyearended().ToString();
            ComboCharacter.Text = collection.findcharacter(_title.getcharacterid()).getname();
            ComboGenre.Text = collection.findgenre(_title.getgenreid()).getname();
        }

        /// <summary>
        /// Loads the issue's text, creator and villain names, and grade prices. It also takes over
        /// the issue's scan, so that image is saved again on the next save unless a new cover is
        /// picked.
        /// </summary>
        private void setissuevalues(IssuesType _issues)
        {

            TitlesType temptitle = collection.findtitle(_issues.gettitleid());
            if (!mode.Equals(StringTable.ew(-1053021175)))
            {
                ComboTitleName.Text = temptitle.gettitle();
                TextTitleVolume.Text = temptitle.getvolume().ToString();
                
                TextIssueNumberEdit.Text = _issues.getissue().ToString();
            }
            TextStoryTitle.Text = _issues.getstorytitle();
            TextCoverDate.Text = _issues.getcoverdate();
            TextCoverPrice.Text = _issues.getcoverprice();
            ComboWriter.Text = collection.findcreator(_issues.getwriterid()).getname();
            ComboArtist.Text = collection.findcreator(_issues.getartistid()).getname();
            ComboColorist.Text = collection.findcreator(_issues.getcoloristid()).getname();
            ComboEditor.Text = collection.findcreator(_issues.geteditorid()).getname();
            ComboLetterer.Text = collection.findcreator(_issues.getlettererid()).getname();
            TextStoryDescription.Text = _issues.getstorydescription();
            ComboVillain.Text = collection.findVillain(_issues.getVillainid()).getname();
            TextMint.Text = _issues.getmint().ToString();
            TextNearMint.Text = _issues.getnearmint().ToString();
            TextVeryFine.Text = _issues.getveryfine().ToString();
            TextFine.Text = _issues.getfine().ToString();
            TextVeryGood.Text = _issues.getverygood().ToString();
            TextGood.Text = _issues.getgood().ToString();
            TextPoor.Text = _issues.getpoor().ToString();
            TextFair.Text = _issues.getfair().ToString();
            TextCoverless.Text = _issues.getcoverless().ToString();
            

            
            scan = _issues.getscan();
            // An empty scan leaves ImageCover showing whatever image it already had.
            if (scan != string.Empty)
            {
                ImageCover.Source = ImageCodec.BitmapToWpfImage(ImageCodec.Base64ToImage(scan)).Source;
            }
        }

        /// <summary>
        /// ComboPublisher itself is not written, so the text the lookup was based on stays as
        /// typed.
        /// </summary>
        private void setpublishervalues(PublisherType _publisher)
        {
            if (!mode.Equals(StringTable.ew(-1053021175)))
            {
                
                ComboPublisherLink.Text = _publisher.getpublisher();
            }
            
            TextWebsite.Text = _publisher.getwebsite();
            TextEmail.Text = _publisher.getemail();
            TextFirstTitle.Text = _publisher.getfirsttitle();
            TextLastTitle.Text = _publisher.getlasttitle();
            TextPublisherYearBegan.Text = _publisher.getyearbegan();
            TextPublisherYearEnded.Text = _publisher.getyearended();


        }


        /// <summary>
        /// The purchase date is written with DateTime's current-culture format, which stodat reads
        /// back on save.
        /// </summary>
        private void setcomicvalues(ComicsType _comics)
        {

            TextPaidPrice.Text = _comics.getpaid().ToString();
            TextValue.Text = _comics.getvalue().ToString();
            TextPurchaseDate.Text = _comics.getpurchasedate().ToString();
            ComboCondition.Text = _comics.getcondition();
            TextWhiteness.Text = _comics.getwhiteness();
            TextDescription.Text = _comics.getdescription();

            TextQuantity.Text = _comics.getquantity().ToString();
            TextLocation.Text = _comics.getlocation();

        }

        /// <summary>
        /// Text edits in the title field run the same three lookups as a selection change.
        /// </summary>
        private void cbtitletext(object sender, TextChangedEventArgs e)
        {
 
            establishtitleid();
            establishissuetid();
            establishcomicid();

            
        }

        /// <summary>
        /// In the range visual mode no lookup runs, so changing the volume there does not pull a
        /// stored record into the fields.
        /// </summary>
        private void titlevolumechanged(object sender, TextChangedEventArgs e)
        {
            if (!visualmode.Equals(StringTable.ew(-1053020777)))
            {
                establishtitleid();
                establishissuetid();
                establishcomicid();
            }

           


        }



        /// <summary>
        /// True in the modes that setupform opens on a detail panel instead of the main fields.
        /// </summary>
        private bool openedondetailpanel()
        {
            // False only for the two modes that start on GridRoot. Every other mode, including an
            // empty one, counts as opened on a detail panel.
            return !mode.Equals(StringTable.ew(-1053021175)) && !mode.Equals(StringTable.ew(-1053020745));
        }

        /// <summary>
        /// A selection change in the publisher combo runs the publisher lookup.
        /// </summary>
        private void establishpubentry(object sender, SelectionChangedEventArgs e)
        {

            establishpublisherid();
        }

        /// <summary>
        /// Copies the title into the main field only when that field is empty, in edit mode, or
        /// when the form opened on a detail panel. Setting it raises the main field's change
        /// handler, which runs the lookups.
        /// </summary>
        private void establishtitleentry(object sender, SelectionChangedEventArgs e)
        {
            if (ComboSeriesTitle.Text == string.Empty || visualmode == StringTable.ew(-1053020791) || openedondetailpanel())
            {
                ComboSeriesTitle.Text = ComboTitleName.Text;
            }


        }

        /// <summary>
        /// Text-changed version of the rule above for the detail title name.
        /// </summary>
        private void establishtitleentry(object sender, TextChangedEventArgs e)
        {
            if (ComboSeriesTitle.Text == string.Empty || visualmode == StringTable.ew(-1053020791) || openedondetailpanel())
            {
                ComboSeriesTitle.Text = ComboTitleName.Text;
            }

        }

        /// <summary>
        /// Copies the detail volume into the main volume field under the same rule as the title
        /// name.
        /// </summary>
        private void establishtitlevolumeentry(object sender, TextChangedEventArgs e)
        {
            if (TextSeriesVolume.Text == string.Empty || visualmode == StringTable.ew(-1053020791) || openedondetailpanel())
            {
                TextSeriesVolume.Text = TextTitleVolume.Text;
            }


        }

        /// <summary>
        /// Copies the detail issue number into the main issue field under the same rule.
        /// </summary>
        private void establishissueissueentry(object sender, TextChangedEventArgs e)
        {
            if (TextIssueNumber.Text == string.Empty || visualmode == StringTable.ew(-1053020791) || openedondetailpanel())
            {
                TextIssueNumber.Text = TextIssueNumberEdit.Text;
            }
        }

        /// <summary>
        /// Copies the linked publisher into the main publisher field and then runs the lookup,
        /// under the same rule as the title copies.
        /// </summary>
        private void establishpubcopyentry(object sender, SelectionChangedEventArgs e)
        {
            if (ComboPublisher.Text == string.Empty || visualmode == StringTable.ew(-1053020791) || openedondetailpanel())
            {
                ComboPublisher.Text = ComboPublisherLink.Text;
                establishpublisherid();
            }
        }

        /// <summary>
        /// Text-changed version of establishpubcopyentry, with the same rule.
        /// </summary>
        private void pubtext(object sender, TextChangedEventArgs e)
        {
            if (ComboPublisher.Text == string.Empty || visualmode == StringTable.ew(-1053020791) || openedondetailpanel())
            {
                ComboPublisher.Text = ComboPublisherLink.Text;
                establishpublisherid();
            }


        }

        /// <summary>
        /// Every text change in the main publisher field re-runs the publisher lookup.
        /// </summary>
        private void pubtextchanged(object sender, TextChangedEventArgs e)
        {
            establishpublisherid();
        }


        /// <summary>
        /// Navigates to CollectionPanel with the same collection. Anything typed here and not saved
        /// stays with this form instance.
        /// </summary>
        private void opennewwriters(object sender, RoutedEventArgs e)
        {
             Navigation.Navigate(new CollectionPanel(collection));

        }

        /// <summary>
        /// Leaving the publisher field runs the lookup once more.
        /// </summary>
        private void publisherlostfocus(object sender, RoutedEventArgs e)
        {
            establishpublisherid();
        }

        /// <summary>
        /// Does nothing when the dialog is cancelled. The image is shown in ImageCover before it is
        /// encoded, because the PNG base64 in scan is made from that control's current image.
        /// </summary>
        private void changecomiccover(object sender, RoutedEventArgs e)
        {
            OpenFileDialog bookfinder = new OpenFileDialog();
            bookfinder.Filter = StringTable.ew(-1053021347);
            bookfinder.Title = StringTable.ew(-1053021541);
            if (bookfinder.ShowDialog() == true)
            {
                
                ImageSource imgsrc = new BitmapImage(new Uri(bookfinder.FileName));
                ImageCover.Source = imgsrc;
                scan = ImageCodec.ToBase64Png(ImageCodec.WpfToBitmap(ImageCover));
                coverfilename = bookfinder.FileName;
               

            }
        }



        /// <summary>
        /// These cover panel handlers step tabs back and forward like the other navigation pairs.
        /// </summary>
        private void disablecovercomic(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveBack());
        }

        private void enablecovercomic(object sender, RoutedEventArgs e)
        {
            showadd(tabs.MoveForward());
        }

        /// <summary>
        /// Both numbers go through stoi, so blank text counts as 0. A range is kept only when end
        /// is greater than start, so 3 to 5 is added while 5 to 5 or 5 to 3 is ignored. The list
        /// row shows the current title with the two numbers.
        /// </summary>
        private void addtolistbox(object sender, RoutedEventArgs e)
        {

            int start = stoi(TextRangeStart.Text);
            int end = stoi(TextRangeEnd.Text);
            if (end > start)
            {
                rangestarts.Add(start);
                rangeends.Add(end);
                ListRanges.Items.Add(ComboSeriesTitle.Text + StringTable.ew(-1053021339) + start.ToString() + StringTable.ew(-1053021457) + end.ToString());
            }


        }

        /// <summary>
        /// Removes the same index from both range lists and from ListRanges so that they stay
        /// aligned.
        /// </summary>
        private void removeissue(object sender, RoutedEventArgs e)
        {
            int selectedissue = ListRanges.SelectedIndex;
            if (selectedissue != -1)
            {
                rangestarts.RemoveAt(selectedissue);
                rangeends.RemoveAt(selectedissue);
                ListRanges.Items.RemoveAt(selectedissue);
            }
        }

        /// <summary>
        /// Walks the ranges in the order they were added. rangestarts, rangeends and ListRanges
        /// must stay the same length and in the same order, because index i of each describes the
        /// same range.
        /// </summary>
        public void RunRanges(ref bool isRequired, ref string message)
        {
            // The loop is bounded by the ListRanges row count, and each row's numbers are read
            // from the range lists at the same index.
            for (int i = 0; i < ListRanges.Items.Count; i++)
            {
                RunRange(rangestarts[i], rangeends[i], ref isRequired, ref message);
            }
        }

        /// <summary>
        /// Saves every issue number from first to last inclusive; a range of 3 to 5 saves issues 3, 4
        /// and 5. Each pass writes the number into TextIssueNumber and runs the same add path as a
        /// single entry, so the other fields are shared by every issue in the range. Failures from
        /// each pass are added to the same message, so one bad issue does not stop the rest of the
        /// range.
        /// </summary>
        public void RunRange(int first, int last, ref bool isRequired, ref string message)
        {

            for (int i = first; i <= last; i++)
            {
                // Writing the number is how each pass selects its issue, because addrecords reads
                // TextIssueNumber.
                TextIssueNumber.Text = i.ToString();

                addrecords(ref isRequired, ref message);

               

            }
        }


        /// <summary>
        /// Joins the selected month and year with the StringTable separator. When either combo has
        /// no selection, SelectedValue is null and ToString throws, so the catch builds the text
        /// from the combos' typed text instead.
        /// </summary>
        private void cbtype(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TextCoverDate.Text = ComboCoverMonth.SelectedValue.ToString() + StringTable.ew(-1053021339) + ComboCoverYear.SelectedValue.ToString();
            }
            catch
            {
                TextCoverDate.Text = ComboCoverMonth.Text + StringTable.ew(-1053021339) + ComboCoverYear.Text;
            }
        }

        /// <summary>
        /// Maps TextCoverDate back onto the two combos. Text with the separator is split on spaces
        /// into month name and year. Other text is split on a slash, so "3/85" gives the month name
        /// for 3 and a year resolved by cbx_year. Text with neither is left alone.
        /// </summary>
        private void cbx_text(object sender, TextChangedEventArgs e)
        {
            string cov = TextCoverDate.Text;
            string[] covs;
            if(cov.Contains(StringTable.ew(-1053021339)))
            {

                covs = cov.Split(' ');
            ComboCoverMonth.Text = covs[0];
            ComboCoverYear.Text = cbx_year(covs[1]);

            }else{
             covs = cov.Split('/');
             if (covs.Length < 2)
             {
                 return;
             }
            ComboCoverMonth.Text = cbx_month(covs[0]);
            ComboCoverYear.Text = cbx_year(covs[1]);
            }
        }

       
        
        /// <summary>
        /// Returns the text unchanged when it is already a listed year. Otherwise a number n is
        /// tried as 2000 plus n and then as 1900 plus n, and the first that is in the year list
        /// wins. Text that does not parse, or matches neither, is returned as typed.
        /// </summary>
        private string cbx_year(string txt)
        {
            try
            {
                if (ComboCoverYear.Items.Contains(txt))
                {
                    return txt;
                }
                else if (ComboCoverYear.Items.Contains((int.Parse(txt) + 2000).ToString()))
                {
                    return (int.Parse(txt) + 2000).ToString();
                }
                else if (ComboCoverYear.Items.Contains((int.Parse(txt) + 1900).ToString()))
                {
                    return (int.Parse(txt) + 1900).ToString();
                }
                else
                {

                    return txt;

                }

            }
            catch
            {
                return txt;
            }

        }
        /// <summary>
        /// A numeric month becomes its month name; with this format info, "3" gives "March". Text
        /// that is not a number, or is not a month from 1 to 12, is returned as it was typed.
        /// </summary>
        private string cbx_month(string txt)
        {
            // A DateTimeFormatInfo built with new is culture-independent, so its month names are
            // English and match the items from createmonths.
            System.Globalization.DateTimeFormatInfo dateInfo = new System.Globalization.DateTimeFormatInfo();
            int month;
            if (!int.TryParse(txt, out month) || month < 1 || month > 12)
            {
                return txt;
            }
            return dateInfo.GetMonthName(month);
        }

        

      
    }

 
}
