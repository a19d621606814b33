/*
 * Checks how NavigationHistory keeps an ordered list of panel names with a current place. The
 * place starts on the first name added, and moving back or forward past either end stays put.
 * Adding a name that is already held is ignored. Removing a name keeps the place on the same name,
 * or moves it when that name is the one removed.
 */
using App;
using Xunit;

public class NavigationHistoryTests
{
    private static NavigationHistory Panels(params string[] names)
    {
        NavigationHistory history = new NavigationHistory();
        foreach (string name in names)
        {
            history.AddItem(name);
        }
        return history;
    }

    [Fact]
    public void StepsThroughThePanelsAndStaysPutAtTheEnds()
    {
        // The place starts on the first name, so MoveBack at the start returns "root" and doesn't
        // move.
        NavigationHistory history = Panels("root", "copy", "comic");
        Assert.True(history.IsAtStart());
        Assert.Equal("root", history.MoveBack());
        Assert.Equal("copy", history.MoveForward());
        Assert.False(history.IsAtStart());
        Assert.False(history.IsAtEnd());
        Assert.Equal("comic", history.MoveForward());
        Assert.True(history.IsAtEnd());
        Assert.Equal("comic", history.MoveForward());
        Assert.Equal("copy", history.MoveBack());
    }

    [Fact]
    public void ANameIsHeldOnce()
    {
        // The second "root" is ignored, leaving two names, so one step forward reaches the end.
        NavigationHistory history = Panels("root", "copy", "root");
        history.MoveForward();
        Assert.True(history.IsAtEnd());
    }

    [Fact]
    public void AddingAndRemovingKeepThePlaceOnTheSameName()
    {
        NavigationHistory history = Panels("root", "copy", "comic", "story");
        history.MoveForward();
        history.MoveForward();
        // The place is on "comic". After "copy" is removed the place is still on "comic", so one
        // step back gives "root".
        history.RemoveItem("copy");
        Assert.Equal("root", history.MoveBack());
        history.MoveForward();
        // The new name goes at the end, after "story".
        history.AddItem("title");
        Assert.Equal("story", history.MoveForward());
        history.RemoveItem("title");
        // Removing a name that isn't held changes nothing.
        history.RemoveItem("missing");
        Assert.True(history.IsAtEnd());
        Assert.Equal("comic", history.MoveBack());
    }

    [Fact]
    public void RemovingTheCurrentNameMovesOntoTheNextOrTheLast()
    {
        NavigationHistory history = Panels("root", "copy", "comic");
        history.MoveForward();
        // Removing the current name moves the place onto the name after it, "comic", which is now
        // last.
        history.RemoveItem("copy");
        Assert.True(history.IsAtEnd());
        Assert.Equal("root", history.MoveBack());
        Assert.Equal("comic", history.MoveForward());
        // "comic" is both current and last, so the place falls back to "root", the only name left.
        history.RemoveItem("comic");
        Assert.True(history.IsAtStart());
        Assert.Equal("root", history.MoveForward());
    }
}
