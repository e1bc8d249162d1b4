// Stand-in for the host's monomer editor, which Create and Edit open. The host's structure
// editor is not rebuilt: this is a plain form that sets the monomer's symbol, name, analog,
// type and version.
using System.Drawing;
using System.Windows.Forms;

internal static class MonomerEditor
{
    /// <summary>
    /// Shows the editor on monomer; returns true when the user accepted the changes.
    /// </summary>
    public static unsafe bool Edit(cceMonomerTemplate* monomer, IWin32Window owner)
    {
        string[] labels = { "Symbol:", "Name:", "Analog:", "Type:", "Version:" };
        string[] values = { monomer->Symbol, monomer->Name, monomer->Analog, monomer->Type, monomer->Version.ToString() };
        using (Form form = new Form())
        {
            TextBox[] boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                form.Controls.Add(new Label { Text = labels[i], Location = new Point(10, 13 + 28 * i), AutoSize = true });
                boxes[i] = new TextBox { Name = labels[i].TrimEnd(':'), Text = values[i], Location = new Point(80, 10 + 28 * i), Width = 200 };
                form.Controls.Add(boxes[i]);
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(124, 155) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(205, 155) };
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.Text = "Monomer Editor";
            form.ClientSize = new Size(295, 190);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            int version;
            if (form.ShowDialog(owner) != DialogResult.OK || !int.TryParse(boxes[4].Text, out version))
            {
                return false;
            }
            monomer->Symbol = boxes[0].Text;
            monomer->Name = boxes[1].Text;
            monomer->Analog = boxes[2].Text;
            monomer->Type = boxes[3].Text;
            monomer->Version = version;
            return true;
        }
    }
}
