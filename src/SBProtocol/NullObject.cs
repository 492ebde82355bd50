namespace SBProtocol
{
    /// <summary>
    /// Marks a null value when XMLBase saves an object, so the node still has a type to restore.
    /// </summary>
    public class NullObject
    {
    }
}
