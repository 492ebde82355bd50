/// <summary>
/// Computes a 32-bit FNV-1a hash of a string, XOR-ing in each whole UTF-16 char rather than single
/// bytes; null gives 0.
/// </summary>
internal sealed class Fnv1aHasher
{
    internal static uint ComputeFnv1aHash(string text)
    {
        uint hash = default;
        if (text != null)
        {
            hash = 2166136261u;
            int i = 0;
            while (i < text.Length)
            {
                hash = (text[i] ^ hash) * 16777619u;
                i = i + 1;
            }
        }
        return hash;
    }
}
