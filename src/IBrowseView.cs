/// <summary>
/// A page that shows a collection; the main window reads the collection back through it.
/// </summary>
public interface IBrowseView
{
    CBLibrary2.CBCollection GetCollection();
}
