/// <summary>
/// Contract for views that accept an arbitrary context object through SetContext.
/// </summary>
public interface IContextAware
{
    void SetContext(object p0);
}
