// Stand-in for the host's controls library: its text box, here the plain Windows Forms one.
namespace PerkinElmer.ChemDraw.ChemDrawDotNET.Controls
{
    internal class TextBox : System.Windows.Forms.TextBox
    {
    }
}
