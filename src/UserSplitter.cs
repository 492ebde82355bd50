using System.Windows.Forms;

/// <summary>
/// The splitter between the machine panels and the live log.
/// </summary>
public class UserSplitter : Splitter
{
}
