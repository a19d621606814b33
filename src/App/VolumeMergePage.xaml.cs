/*
 * Offers two merge screens over a shared collection, chosen by a mode string. "MergeTitles" shows
 * two title/volume pairs and calls MergeTitles on the collection. "MergeIssues" shows a title,
 * volume and issue range and hands them to ReportEditorControl. Any other mode navigates straight
 * back. Title selection handlers refill the matching volume combo from the collection, and each
 * outcome, including errors, ends by navigating to a CollectionPanel with a status message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CBLibrary2;

namespace App
{
    /// <summary>
    /// Interaction logic for VolumeMergePage.xaml
    /// </summary>
    public sealed partial class VolumeMergePage : UserControl  ,IBrowseView
    {
        /// <summary>
        /// The parameterless constructor leaves this null and skips formload.
        /// </summary>
        CBLibrary2.CBCollection myCBCollection;
        /// <summary>
        /// These fields mirror the latest combo and text selections as their handlers fire; the
        /// navigation handlers read the controls directly.
        /// </summary>
        string curtitle = "";
        string curvol = "";
        string curfromissue = "";
        string curtoissue = "";
        /// <summary>
        /// This is the default mode, so the one-argument constructor opens the issue-export grid.
        /// </summary>
        string mergemode = "MergeIssues";

        public VolumeMergePage()
        {
            InitializeComponent();
        }

        public VolumeMergePage(CBCollection tCBL)
        {
            InitializeComponent();

            myCBCollection = tCBL;
            formload();
        }

        public VolumeMergePage(CBCollection tCBL, string mode)
        {
            InitializeComponent();

            myCBCollection = tCBL;
            mergemode = mode;
            formload();
        }

        private void formload()
        {
            if (mergemode.Equals("MergeTitles"))
            {
                setcombowithlist(myCBCollection.gettitles(), ref firstTitleBox, true);
                setcombowithlist(myCBCollection.gettitles(), ref secondTitleBox, true);
                // Selecting index 0 picks the first sorted title and raises SelectionChanged, so
                // the paired volume box gets filled.
                firstTitleBox.SelectedIndex = 10;
                firstTitleBox.SelectedIndex = 0;
                secondTitleBox.SelectedIndex = 10;
                secondTitleBox.SelectedIndex = 0;
                mergeGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else if (mergemode.Equals("MergeIssues"))
            {
                setcombowithlist(myCBCollection.gettitles(), ref exportTitleBox, true);
                exportTitleBox.SelectedIndex = 10;
                exportTitleBox.SelectedIndex = 0;
                exportGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Any mode other than the two known strings leaves this page at once.
                Navigation.Navigate(new CollectionPanel(myCBCollection, "Main Screen Reloaded"));
                return;
            }
        }

        /// <summary>
        /// Clears the combo, then adds the list with duplicates removed and optionally sorted. For
        /// example, ["B","A","B"] with sort true becomes A, B. Distinct().ToList() makes a new
        /// list, so the caller's list is not reordered.
        /// </summary>
        private void setcombowithlist(List<string> thelist, ref ComboBox thecombo, bool sort)
        {
            thecombo.Items.Clear();
            thelist = thelist.Distinct().ToList();
            if (sort == true)
            {
                thelist.Sort();
            }
            for (int counter = 0; counter < thelist.Count; counter++)
            {
                thecombo.Items.Add(thelist[counter]);
            }
        }

        private void combo_to_selected(object sender, SelectionChangedEventArgs e)
        {
            curfromissue = exportFromBox.Text;
        }

        private void on_click_removevolume(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new CollectionPanel(myCBCollection));
        }

        private void Change_to_selected_volume(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedValue is null until a title and volume are chosen; ToString then throws,
                // and the catch returns to the collection with the error text.
                Navigation.Navigate(new ReportEditorControl(true, "MergeIssues", exportTitleBox.SelectedValue.ToString(), exportVolumeBox.SelectedValue.ToString(), exportFromBox.Text, exportToBox.Text, this.myCBCollection));

            }
            catch (Exception err)
            {
                Navigation.Navigate(new CollectionPanel(this.myCBCollection, "You must select a row and choose volume to sort by. " + "\r\n" + "Error Message: " + err.Message + "\nPlease Select A Row or Use The F1 Help File"));
            }
        }

        private void combo_from_selected(object sender, SelectionChangedEventArgs e)
        {
            string c = firstTitleBox.SelectedItem.ToString();
            setcombowithlist(myCBCollection.getvolumes(c), ref firstVolumeBox, true);
        }

        private void combo_to_selected_methodcaller(object sender, SelectionChangedEventArgs e)
        {
            string c = secondTitleBox.SelectedItem.ToString();
            setcombowithlist(myCBCollection.getvolumes(c), ref secondVolumeBox, true);
        }

        private void OnClickDoMerge(object sender, RoutedEventArgs e)
        {
            bool mergereturn = false;
            try
            {
                // int.Parse throws on empty or non-numeric volume text, which lands in the catch
                // and shows the "typed correctly" message.
                mergereturn = myCBCollection.MergeTitles(firstTitleBox.Text, int.Parse(firstVolumeBox.Text), secondTitleBox.Text, int.Parse(secondVolumeBox.Text));
                // There are three outcomes: true gives "Titles Merged", false gives the failure
                // message, and an exception gives the verify message. Each return stops a second
                // Navigate.
                if (mergereturn == true)
                {
                    Navigation.Navigate(new CollectionPanel(myCBCollection, "Titles Merged"));
                    return;
                }

                Navigation.Navigate(new CollectionPanel(myCBCollection, "Merge failed - titles not merged"));
                return;
            }
            catch
            {
                Navigation.Navigate(new CollectionPanel(myCBCollection, "Merge failed - verify titles are typed correctly"));
            }
        }

        private void text_from_textchanged(object sender, TextCompositionEventArgs e)
        {
            // Refreshes the volumes without sorting while a title is typed; they keep getvolumes
            // order with duplicates dropped.
            setcombowithlist(myCBCollection.getvolumes(this.firstTitleBox.Text), ref firstVolumeBox, false);
        }


        private void text_to_textchanged(object sender, TextCompositionEventArgs e)
        {
            setcombowithlist(myCBCollection.getvolumes(this.secondTitleBox.Text), ref secondVolumeBox, false);
        }

        private void combo_list_issue_title_selected(object sender, SelectionChangedEventArgs e)
        {
            // A null SelectedItem throws inside the try and is ignored, leaving the volume box as
            // it was.
            try
            {
                curtitle = exportTitleBox.SelectedItem.ToString();
                setcombowithlist(myCBCollection.getvolumes(curtitle), ref exportVolumeBox, true);
            }
            catch
            {
            }
        }

        private void combo_list_issue_volumes_selected(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                curvol = exportVolumeBox.SelectedValue.ToString();
            }
            catch
            {
            }
        }

        private void text_merge_summary_textchanged(object sender, SelectionChangedEventArgs e)
        {
            curtoissue = exportToBox.Text;
        }

        public void SetContext(object Value) { }
        /// <summary>
        /// Returns "MergeTitles" in both modes.
        /// </summary>
        public string GetViewType() { return "MergeTitles"; }
        public CBLibrary2.CBCollection GetCollection() { return myCBCollection; }
    }
}
