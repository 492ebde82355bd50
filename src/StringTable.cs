using System.Globalization;

/// <summary>
/// Looks up the program's hidden strings by key. No table ships with the source, so each key
/// stands for itself: the result is the key's decimal text.
/// </summary>
public static class StringTable
{
    public static string dr(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }
}
