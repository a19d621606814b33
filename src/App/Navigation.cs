using System.Windows.Controls;

namespace App
{
    /// <summary>
    /// Swaps the pages shown in the main window and remembers the page that holds the collection.
    /// </summary>
    public static class Navigation
    {
        public static StartupWindow NavigationHost { get; set; }

        public static IBrowseView CurrentPage { get; private set; }

        /// <summary>
        /// A page without a collection (the about panel) leaves the current page as it was.
        /// </summary>
        public static void Navigate(UserControl page)
        {
            if (page is IBrowseView)
            {
                CurrentPage = (IBrowseView)page;
            }
            NavigationHost.SetContent(page);
        }
    }
}
