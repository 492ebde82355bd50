// Stand-in for the LIDIX sorting counter SDK (LDX): its label control, named only in an alias.
namespace LDX.Controls
{
    public class Label : System.Windows.Forms.Label
    {
    }
}
