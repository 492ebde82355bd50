/// <summary>
/// What to do with a counted batch on a machine that already holds data. ChoiceDialog names the
/// choices after its buttons and the main window after their effect; each pair is one value.
/// </summary>
public enum ClearanceAction
{
    Cancel,
    OpenExistingJob = Cancel,
    Append,
    MoreDetail = Append,
    Overwrite,
    NewJob = Overwrite,
    OverwriteAndReset,
    Resume = OverwriteAndReset
}
