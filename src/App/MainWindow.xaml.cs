/*
 * Hosts the app's page navigation. The constructors register the window as the navigation host
 * and, based on LicenseProvider's startup check, show either a collection panel or an about panel.
 * Navigation then calls SetContent or SetContentWithArgument to swap pages. Both recover from
 * errors by navigating to a CollectionPanel built from the current page's collection plus the
 * error text. The Closing handler uses the same current page to detect unsaved changes.
 */
using CBLibrary2;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace App {
    public sealed partial class StartupWindow : Window {
        /// <summary>
        /// Starts as a new empty collection; the second constructor replaces it only when the
        /// startup check passes.
        /// </summary>
        private CBLibrary2.CBCollection collection = new CBLibrary2.CBCollection();

        public StartupWindow() {
            InitializeComponent();
            Navigation.NavigationHost = this;
            if (LicenseProvider.GetLicenseApplication().startup()) {
                string filename = GetFileNameFromCommandLine();
                // An empty result means no usable file was given on the command line, so the panel
                // opens without a file.
                if (filename.Equals(string.Empty)) {
                    Navigation.Navigate(new CollectionPanel(collection));
                } else {
                    Navigation.Navigate(new CollectionPanel(filename, collection));
                }
            } else {
                Navigation.Navigate(new AboutPanel(collection, false));
            }
        }

        public StartupWindow(CBLibrary2.CBCollection cBCollection, string filepath) {
            InitializeComponent();
            if (LicenseProvider.GetLicenseApplication().startup()) {
                collection = cBCollection;
                Navigation.NavigationHost = this;
                Navigation.Navigate(new CollectionPanel(collection, filepath));
            } else {
                Navigation.Navigate(new AboutPanel(collection, false));
            }
        }

        public void SetContent(System.Windows.Controls.UserControl userControl) {
            try {
                this.Content = userControl;
            } catch (Exception e) {
                Navigation.Navigate(new CollectionPanel(Navigation.CurrentPage.GetCollection(), (StringTable.Get(-1053023254) + e.Message)));
            }
        }

        public void SetContentWithArgument(System.Windows.Controls.UserControl userControl, object parameters) {
            try {
                Content = userControl;
                // Pages that accept parameters implement IContextAware; the context is handed over
                // only after the control becomes the window content.
                IContextAware contextAware = userControl as IContextAware;
                if (contextAware != null) {
                    contextAware.SetContext(parameters);
                } else {
                    // Content has already been replaced at this point, so this exception reaches
                    // the catch, which navigates away from the page that cannot take its
                    // parameters.
                    throw new System.ArgumentException(StringTable.Get(-1053023282) + userControl.Name.ToString());
                }
            } catch (Exception e) {
                Navigation.Navigate(new CollectionPanel(Navigation.CurrentPage.GetCollection(), (StringTable.Get(-1053023254) + e.Message)));
            }
        }

        private void StartupWindow_Closing(object sender, CancelEventArgs e) {
            try {
                // Cancels the first close with unsaved changes and clears the flag, so a second
                // close goes through unless the collection changes again.
                if (Navigation.CurrentPage.GetCollection().getchanged()) {
                    e.Cancel = true;

                    var cbc = Navigation.CurrentPage.GetCollection();
                    cbc.setchanged(false);
                    CollectionPanel collectionPanel = new CollectionPanel(cbc);
                    collectionPanel.OpenFileDialogButton.Visibility = Visibility.Hidden;
                    collectionPanel.FileGrid.Visibility = Visibility.Visible;
                    // The save button is shown only when the collection already has a file name to
                    // save to.
                    if (cbc.getfilename() != string.Empty) {
                        collectionPanel.SaveButton.Visibility = Visibility.Visible;
                    }

                    Navigation.Navigate(collectionPanel);
                }
            } catch {
            }
        }

        private string GetFileNameFromCommandLine() {
            string[] args = Environment.GetCommandLineArgs();

            // args[0] is the program path, so the first user argument is at index 1. It is
            // accepted only if the file exists and its extension matches a string-table entry.
            if (args.Length > 1) {
                var fileName = args[1];
                if (File.Exists(fileName) && Path.GetExtension(fileName) == StringTable.Get(-1053022219)) {
                    return fileName;
                }
            }
            return string.Empty;
        }
    }
}
