/*
 * Shows the running version and the license state, lets the user install a key file, opens a help
 * viewer, and navigates back to a collection panel. Both constructors call InitializeComponent
 * before setlicenses because setlicenses writes to named controls. Help content is loaded from an
 * embedded pack resource: LoadHelpProject builds the URI and CreateProjectFromURI decompresses and
 * deserializes it. After a key file is installed, setlicenses runs again so the text and buttons
 * reflect the new state. The held collection is only passed on when navigating back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// Interaction logic for AboutPanel.xaml
    /// </summary>
    public sealed partial class AboutPanel : UserControl
    {
        /// <summary>
        /// Replaced on each help click by the project deserialized from the embedded package, so
        /// the initial empty instance is never shown.
        /// </summary>
        helpwriterlibrary.HWProject helpprojecttoshow = new helpwriterlibrary.HWProject();
        /// <summary>
        /// Starts as an empty collection so the parameterless constructor still has something to
        /// hand to CollectionPanel; the two-argument constructor replaces it.
        /// </summary>
        CBLibrary2.CBCollection myCBCollection = new CBLibrary2.CBCollection();



        public AboutPanel()
        {
            InitializeComponent();
            setlicenses();
        }

        /// <summary>
        /// setlicenses runs before the showlicense check, so passing false hides backButton even
        /// when the registered branch has just made it visible.
        /// </summary>
        public AboutPanel(CBLibrary2.CBCollection tCBC, bool showlicense = true)
        {
            InitializeComponent();
            setlicenses();
            if (showlicense == false)
            {
                backButton.Visibility = System.Windows.Visibility.Hidden;
            }
            myCBCollection = tCBC;
        }


        private void setlicenses()
        {
            System.Reflection.Assembly ExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Reads the version from the assembly file at its Location on disk, not from the
            // loaded assembly's own name.
            versionLabel.Content = System.Reflection.AssemblyName.GetAssemblyName(ExecutingAssembly.Location).Version.ToString();
            // One of three states is shown: registered, trial or expired. The registered branch
            // replaces the text outright; the trial and expired branches append to whatever
            // registrationText already holds.
            if (LicenseProvider.GetLicenseApplication().startupregistered())
            {
                registrationText.Text = "This Product is currently registered to: \r\n" + LicenseProvider.GetLicenseApplication().getregisteredname() + "\r\n" + LicenseProvider.GetLicenseApplication().getregisteredemail() + "\r\n" + "Order ID: " + LicenseProvider.GetLicenseApplication().getorderid() + "\r\n" + "On " + LicenseProvider.GetLicenseApplication().getorderdate();
                installKeyButton.Visibility = System.Windows.Visibility.Hidden;
                backButton.Visibility = System.Windows.Visibility.Visible;
                // The maintenance line appears only under a year: 365 days left prints it, 366
                // does not.
                if (LicenseProvider.GetLicenseApplication().DaysLeft() < 366)
                {
                    registrationText.Text = registrationText.Text + "\r\n" + "You have " + LicenseProvider.GetLicenseApplication().DaysLeft() + " days left of maintanence";
                }
            }
            else if (LicenseProvider.GetLicenseApplication().startuptrial())
            {
                registrationText.Text = registrationText.Text + "\r\n" + "You have " + LicenseProvider.GetLicenseApplication().DaysLeft() + " days left of your evaluation license. Please purchase to continue";
            }
            else
            {
                registrationText.Text = registrationText.Text + "\r\n" + "Your evaluation time period has expired. Please purchase to continue";
            }
        }

        private void l_btn_ShowHelp(object sender, RoutedEventArgs e)
        {


            helpprojecttoshow = LoadHelpProject("Resources/help/Comic_Book_Millennium.HelpPackage", null);
            DThelpwriterlibrary.HelpViewer helpwindow = new DThelpwriterlibrary.HelpViewer(helpprojecttoshow) { ViewerTitle = "Comic Book Millennium", Width = 800, Height = 600, Background = Brushes.Blue, };
            helpwindow.Show();
        }

        /// <summary>
        /// With a null assembly the caller's assembly is used, which for l_btn_ShowHelp is this
        /// one. A leading slash is dropped so the path joins ";component/" cleanly. An empty
        /// resourcepath throws at the index check.
        /// </summary>
        public helpwriterlibrary.HWProject LoadHelpProject(string resourcepath, System.Reflection.Assembly associatedAssembly)
        {
            if (associatedAssembly == null)
            {
                associatedAssembly = System.Reflection.Assembly.GetCallingAssembly();
            }
            if (resourcepath[0] == '/')
            {
                resourcepath = resourcepath.Substring(1);
            }
            Uri projectUri = new Uri("pack://application:,,,/" + associatedAssembly.GetName().Name + ";component/" + resourcepath, UriKind.Absolute);
            return CreateProjectFromURI(projectUri);
        }

        private helpwriterlibrary.HWProject CreateProjectFromURI(Uri modelURI)
        {
            System.Windows.Resources.StreamResourceInfo SRIHelpProject = System.Windows.Application.GetResourceStream(modelURI);
            helpwriterlibrary.HWProject project = new helpwriterlibrary.HWProject();

            // The resource bytes are raw Deflate data wrapping a ProtoBuf-serialized HWProject.
            // Disposing the DeflateStream also closes the underlying resource stream.
            using (System.IO.Stream UnzipStream = SRIHelpProject.Stream)
            {
                using (System.IO.Compression.DeflateStream DecompressStream = new System.IO.Compression.DeflateStream(UnzipStream, System.IO.Compression.CompressionMode.Decompress))
                {
                    project = ProtoBuf.Serializer.Deserialize<helpwriterlibrary.HWProject>(DecompressStream);
                }

            }
            return project;
        }

        private void btn_reload_screen(object sender, RoutedEventArgs e)
        {
            Navigation.Navigate(new CollectionPanel(myCBCollection));
        }

        private void OnClickCreateKeyLoad(object sender, RoutedEventArgs e)
        {
            bool loadKeyset = true;
            Microsoft.Win32.OpenFileDialog dialogload = new Microsoft.Win32.OpenFileDialog();
            dialogload.DefaultExt = ".comickey";
            dialogload.Filter = "Comic Key Files (.comickey)|*.comickey";
            Nullable<bool> result = dialogload.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true goes on. Cancel
            // (false) and null both leave the panel unchanged.
            if (result == loadKeyset)
            {
                try
                {
                    // If installkey throws, the exception is swallowed and setlicenses is skipped,
                    // so the panel keeps its previous text.
                    LicenseProvider.GetLicenseApplication().installkey(dialogload.FileName);
                    setlicenses();
                }
                catch
                {

                }
            }
        }
    }
}
