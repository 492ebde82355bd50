using System.Globalization;

/// <summary>
/// Looks up the program's hidden strings by key. No table ships with the source, so each key
/// stands for itself: the result is the key's decimal text.
/// </summary>
public static class StringLookup
{
    public static string db(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }

    public static string gh(int key)
    {
        return db(key);
    }

    public static string Decode(int key)
    {
        return db(key);
    }
}
