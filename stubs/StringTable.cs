// Stand-in for the program's hidden string table. The program keeps its own strings behind
// these keys; they are not decoded here. Each key gives a placeholder that names it, the same for
// the same key and different for different keys, so comparisons between keys still hold, but no
// hidden text (file filters, extensions, page names, colours) is ever given.
public static class StringTable
{
    public static string ew(int key)
    {
        return "[" + key + "]";
    }

    public static string Get(int key)
    {
        return ew(key);
    }
}
