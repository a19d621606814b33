/// <summary>
/// Internal contract for objects that can be told to refresh themselves.
/// </summary>
internal interface IRefreshable
{
    void Refresh();
}
