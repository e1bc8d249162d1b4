/*
 * A small modal form that edits three filter strings (analog, type and version) and hands them
 * back in that order when the user accepts. The options array passed in fills the boxes, and the
 * Options property reads them back after ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ChemDrawManaged
{
    /// <summary>
    /// The monomer manager's filter options: analog, type and version, each matched exactly
    /// when it is not empty.
    /// </summary>
    internal class MonomerFilterDialog : Form
    {
        /// <summary>
        /// Index 0 is analog, 1 is type and 2 is version, the same order the presenter's
        /// FilterOptions use.
        /// </summary>
        private readonly TextBox[] optionBoxes = new TextBox[3];

        /// <summary>
        /// options must hold at least three entries, or indexing it throws.
        /// </summary>
        public MonomerFilterDialog(string[] options)
        {
            string[] labels = { "Analog:", "Type:", "Version:" };
            for (int i = 0; i < labels.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(10, 13 + 28 * i), AutoSize = true });
                // Each box is named after its label without the colon, for example "Version".
                optionBoxes[i] = new TextBox { Name = labels[i].TrimEnd(':'), Text = options[i], Location = new Point(70, 10 + 28 * i), Width = 150 };
                Controls.Add(optionBoxes[i]);
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(64, 96) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(145, 96) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            Text = "Filter Options";
            ClientSize = new Size(235, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
        }

        public string[] Options
        {
            // Returns a new array in box order with the text untrimmed; the presenter trims when
            // it matches.
            get { return System.Array.ConvertAll(optionBoxes, box => box.Text); }
        }
    }
}
