namespace GenericSaveForm
{
    /// <summary>
    /// An item of a saved command list, known by its instruction id.
    /// </summary>
    public interface ICommonItem
    {
        long InstructionId { get; set; }
    }
}
