// Stand-in for the help library: an empty help project and a plain window that shows its title.
using System.Windows;
using ProtoBuf;

namespace helpwriterlibrary
{
    [ProtoContract]
    public class HWProject
    {
    }
}

namespace DThelpwriterlibrary
{
    public class HelpViewer : Window
    {
        public HelpViewer(helpwriterlibrary.HWProject project)
        {
        }

        public string ViewerTitle
        {
            get { return Title; }
            set { Title = value; }
        }
    }
}
