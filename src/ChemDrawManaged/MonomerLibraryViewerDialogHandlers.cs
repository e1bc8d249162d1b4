/*
 * Connects the monomer-manager dialog's controls to the presenter it holds by pointer. User
 * actions call the presenter's setters and commands, and the presenter answers by handing a vector
 * of visible monomers back to the view, where LoadMonomers rebuilds the list. UpdateUI then
 * enables actions from the view's selection and the presenter's read-only and copy/move rules.
 * Each list row's Tag carries the native monomer pointer that the other methods use to find the
 * monomer again. Also holds an aspect-preserving image resize and a column comparer that sorts
 * numbers numerically.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChemDrawManaged
{
    internal partial class MonomerLibraryViewerDialog
    {
        /// <summary>
        /// Joins the dialog to its presenter and fills the library, target and copy/move lists;
        /// choosing their first entries shows the first library's monomers.
        /// </summary>
        public unsafe void SetPresenter(MonomerLibraryViewerDialogPresenter* dialogPresenter)
        {
            presenter = dialogPresenter;
            // The view must be registered first, so the presenter's notifications have a place to
            // go.
            MonomerLibraryViewerDialogPresenter.set_view(presenter, this);
            string[] libraries = MonomerLibraryViewerDialogPresenter.library_names(presenter);
            namespaceComboBox.Items.AddRange(libraries);
            targetLibraryComboBox.Items.AddRange(libraries);
            copyMoveDropdown.Items.AddRange(new object[] { "Copy", "Move" });
            // namespaceComboBox needs at least one library and polymerTypeComboBox at least one
            // item, or setting SelectedIndex to 0 throws.
            namespaceComboBox.SelectedIndex = 0;
            polymerTypeComboBox.SelectedIndex = 0;
            targetLibraryComboBox.SelectedIndex = 0;
            copyMoveDropdown.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the monomers in the list, keeping the presenter's selection selected without
        /// handing it back to the presenter.
        /// </summary>
        private unsafe void LoadMonomers(NativeInterop.MonomerTemplateVector* monomers)
        {
            // The presenter's selection is read before the list is cleared, because clearing can
            // change the list's selection.
            cceMonomerTemplate* selected = MonomerLibraryViewerDialogPresenter.selected_monomer(presenter);
            updatePresenter = false;
            ClearPreview();
            // BeginUpdate and EndUpdate keep the list from repainting for every row added.
            resultsListView.BeginUpdate();
            resultsListView.Items.Clear();
            for (int i = 0; i < monomers->Count; i++)
            {
                cceMonomerTemplate* monomer = monomers->Begin[i];
                ListViewItem item = new ListViewItem(new[] {
                    monomer->Symbol, monomer->Name, monomer->Analog, monomer->Type,
                    monomer->Version.ToString(), monomer->Deprecated ? "Yes" : "No" });
                // The Tag keeps the native pointer. The list item does not own the monomer; the
                // presenter's monomer list does.
                item.Tag = new ListViewSupport.ListItemInfo { monomer = monomer };
                resultsListView.Items.Add(item);
            }
            resultsListView.EndUpdate();
            // Rows are matched to the selection by pointer identity. A selection of null, or one
            // that was not passed in, selects nothing.
            for (int i = 0; i < resultsListView.Items.Count; i++)
            {
                if (((ListViewSupport.ListItemInfo)resultsListView.Items[i].Tag).monomer == selected)
                {
                    SelectMonomerWithIndex((uint)i);
                }
            }
            // updatePresenter is restored before UpdateUI, so later selection changes by the user
            // are reported again.
            updatePresenter = true;
            UpdateUI();
        }

        /// <summary>
        /// Releases the preview shown and the image that it was made from.
        /// </summary>
        private void ClearPreview()
        {
            // The image is detached from the picture box before it is disposed, so the box never
            // holds a disposed image.
            Image shown = previewPictureBox.Image;
            previewPictureBox.Image = null;
            if (shown != null)
            {
                shown.Dispose();
            }
            if (currentPreviewImage != null)
            {
                currentPreviewImage.Dispose();
                currentPreviewImage = null;
            }
        }

        /// <summary>
        /// Nothing that changes a library is enabled on a read-only one.
        /// </summary>
        private unsafe void UpdateUI()
        {
            bool readOnly = MonomerLibraryViewerDialogPresenter.is_read_only(presenter);
            cceMonomerTemplate* selected = resultsListView.SelectedItems.Count > 0
                ? ((ListViewSupport.ListItemInfo)resultsListView.SelectedItems[0].Tag).monomer
                : null;
            namespaceReadOnlyLabel.Visible = readOnly;
            createMonomerButton.Enabled = !readOnly;
            // Edit and deprecate need both a selected row and a writable library.
            editMonomerButton.Enabled = selected != null && !readOnly;
            activateDeprecateButton.Enabled = selected != null && !readOnly;
            // The button reads "Activate" only for a selected deprecated monomer. With no
            // selection it reads "Deprecate" and is disabled.
            activateDeprecateButton.Text = selected != null && selected->Deprecated ? "Activate" : "Deprecate";
            // Copy/move uses the view's selection here, but can_copy_or_move checks the
            // presenter's own selection, mode and library pair.
            copyOrMoveMonomerButton.Enabled = selected != null && MonomerLibraryViewerDialogPresenter.can_copy_or_move(presenter);
        }

        private unsafe Image GenerateEMFForSelectedMonomer()
        {
            // Requires at least one selected row; with none, indexing SelectedItems throws.
            return MonomerRenderer.Render(((ListViewSupport.ListItemInfo)resultsListView.SelectedItems[0].Tag).monomer);
        }

        private unsafe void showFilterDialogButton_Click(object sender, EventArgs e)
        {
            // filter_options returns a copy, so cancelling the dialog leaves the presenter's
            // options unchanged.
            using (MonomerFilterDialog dialog = new MonomerFilterDialog(MonomerLibraryViewerDialogPresenter.filter_options(presenter)))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    MonomerLibraryViewerDialogPresenter.set_filter_options(presenter, dialog.Options);
                }
            }
        }

        private unsafe void polymerTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The polymer-type items must be strings for this cast.
            MonomerLibraryViewerDialogPresenter.set_polymer_type(presenter, (string)polymerTypeComboBox.SelectedItem);
        }

        private unsafe void filterTextBox_TextChanged(object sender, EventArgs e)
        {
            MonomerLibraryViewerDialogPresenter.set_filter_text(presenter, filterTextBox.Text);
        }

        private unsafe void createMonomerButton_Click(object sender, EventArgs e)
        {
            MonomerLibraryViewerDialogPresenter.create_monomer(presenter);
        }

        private unsafe void targetLibraryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // set_target_library does not notify, so UI state is refreshed here to re-evaluate the
            // copy/move button.
            MonomerLibraryViewerDialogPresenter.set_target_library(presenter, targetLibraryComboBox.SelectedIndex);
            UpdateUI();
        }

        private unsafe void resetFilterButton_Click(object sender, EventArgs e)
        {
            // The text box is emptied first so it agrees with the empty filter text that
            // reset_filters sets.
            filterTextBox.Text = "";
            MonomerLibraryViewerDialogPresenter.reset_filters(presenter);
        }

        private unsafe void namespaceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo's index equals the index into the presenter's library list, because both
            // were filled from library_names in the same order.
            MonomerLibraryViewerDialogPresenter.set_library(presenter, namespaceComboBox.SelectedIndex);
        }

        private unsafe void editMonomerButton_Click(object sender, EventArgs e)
        {
            MonomerLibraryViewerDialogPresenter.edit_monomer(presenter);
        }

        private unsafe void showDeprecatedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            MonomerLibraryViewerDialogPresenter.set_show_deprecated(presenter, showDeprecatedCheckBox.Checked);
        }
    }

    internal static class PreviewImage
    {
        /// <summary>
        /// The image scaled to fit width by height, keeping its proportions.
        /// </summary>
        public static Image get_resized_image(this Image image, int width, int height)
        {
            // Uses the smaller of the two ratios. For example, 400×200 into 100×100 gives
            // min(0.25, 0.5) = 0.25, or 100×50.
            double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
            // Math.Max keeps each side at least one pixel: 1000×1 scaled by 0.1 gives 100×1. The
            // caller owns and must dispose the new bitmap.
            Bitmap resized = new Bitmap(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
            using (Graphics graphics = Graphics.FromImage(resized))
            {
                graphics.DrawImage(image, 0, 0, resized.Width, resized.Height);
            }
            return resized;
        }
    }
}

namespace ChemDrawManaged.ListViewSupport
{
    internal unsafe class ListItemInfo
    {
        public cceMonomerTemplate* monomer;
    }

    /// <summary>
    /// Orders rows by the text of one column, as numbers when both are numbers.
    /// </summary>
    internal class ListViewItemComparer : System.Collections.IComparer
    {
        private readonly int column;
        private readonly SortOrder order;

        public ListViewItemComparer(int column, SortOrder order)
        {
            this.column = column;
            this.order = order;
        }

        public int Compare(object x, object y)
        {
            string left = ((ListViewItem)x).SubItems[column].Text;
            string right = ((ListViewItem)y).SubItems[column].Text;
            int leftNumber, rightNumber;
            // Compares numerically only when both cells parse as int, so "9" sorts before "10".
            // Otherwise it uses a culture-aware text comparison that ignores case.
            int result = int.TryParse(left, out leftNumber) && int.TryParse(right, out rightNumber)
                ? leftNumber.CompareTo(rightNumber)
                : string.Compare(left, right, StringComparison.CurrentCultureIgnoreCase);
            // Descending order simply negates the ascending result.
            return order == SortOrder.Descending ? -result : result;
        }
    }
}
