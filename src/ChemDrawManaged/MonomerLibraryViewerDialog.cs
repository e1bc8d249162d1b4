/*
 * Hosts the Monomer Manager window: a details list of monomers, filter and library controls, and a
 * preview pane, with user actions passed as calls that take a native presenter pointer. Selecting
 * a row hands the row's monomer template pointer to the presenter, refreshes the buttons and
 * rebuilds the preview at the picture box's size. Column widths are recomputed from the list's
 * width when the form loads and whenever it resizes. Clicking a column header sorts on that
 * column, and clicking it again reverses the order. The copy/move, deprecate and selection actions
 * all go through static presenter functions, each given the same presenter field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace ChemDrawManaged
{
    internal partial class MonomerLibraryViewerDialog : Form
    {
        /// <summary>
        /// Starts with no sort column, so the first header click always sorts ascending, and
        /// selection changes are forwarded to the presenter until this flag is cleared.
        /// </summary>
        public MonomerLibraryViewerDialog()
        {
            sortColumnIndex = -1;
            updatePresenter = true;
            unsafe
            {
                // Pointer fields can only be assigned in an unsafe context. Every presenter call
                // in this class passes this pointer unchanged.
                presenter = null;
            }
            bool success = false;
            // If InitializeComponent throws, the partly built form is disposed before the
            // exception propagates, so handles already created are released.
            try
            {
                InitializeComponent();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // Calls the base Form's Dispose directly rather than the override, so
                    // DisposeComponents does not run on a half-built form.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Lets this method run even when native presenter code has raised a corrupted-state
        /// exception, which managed code would otherwise not see here.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes sure the base form is still disposed when disposing the
                // components throws.
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path only the base form is disposed, and the managed components
                // are left alone, following the usual dispose pattern.
                base.Dispose(false);
            }
        }

        private void DisposeComponents()
        {
            if (components != null)
            {
                // The tool tip was created with this container, so it is disposed here along with
                // the container.
                components.Dispose();
            }
        }

        /// <summary>
        /// Called with a native vector from the presenter side; the vector is passed straight
        /// through to LoadMonomers.
        /// </summary>
        public unsafe void MonomerCollectionChangedHandler(NativeInterop.MonomerTemplateVector* monomers)
        {
            LoadMonomers(monomers);
        }

        /// <summary>
        /// Builds, positions and wires every control. Layout is suspended, and the picture box is
        /// held in BeginInit/EndInit, while the properties are set, so layout runs once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            showFilterDialogButton = new Button();
            polymerTypeComboBox = new ComboBox();
            filterTextBox = new PerkinElmer.ChemDraw.ChemDrawDotNET.Controls.TextBox();
            createMonomerButton = new Button();
            monomerLibraryLabel = new Label();
            targetLibraryComboBox = new ComboBox();
            copyOrMoveMonomerButton = new Button();
            resetFiltersButton = new Button();
            resultsListView = new ListView();
            columnHeaderSymbol = new ColumnHeader();
            columnHeaderName = new ColumnHeader();
            columnHeaderAnalog = new ColumnHeader();
            columnHeaderType = new ColumnHeader();
            columnHeaderVersion = new ColumnHeader();
            columnHeaderDeprecated = new ColumnHeader();
            cancelButton = new Button();
            namespaceComboBox = new ComboBox();
            namespaceLabel = new Label();
            polymerTypeLabel = new Label();
            previewPictureBox = new PictureBox();
            namespaceReadOnlyLabel = new Label();
            editMonomerButton = new Button();
            showDeprecatedCheckBox = new CheckBox();
            toolTip = new ToolTip(components);
            copyMoveDropdown = new ComboBox();
            activateDeprecateButton = new Button();
            ((ISupportInitialize)previewPictureBox).BeginInit();
            SuspendLayout();
            showFilterDialogButton.AutoSize = true;
            showFilterDialogButton.Location = new Point(199, 64);
            showFilterDialogButton.Name = "showFilterDialogButton";
            showFilterDialogButton.Size = new Size(26, 24);
            showFilterDialogButton.TabIndex = 16;
            showFilterDialogButton.Text = "…";
            toolTip.SetToolTip(showFilterDialogButton, "Show filter options");
            showFilterDialogButton.UseVisualStyleBackColor = true;
            showFilterDialogButton.Click += showFilterDialogButton_Click;
            polymerTypeComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            polymerTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            polymerTypeComboBox.FormattingEnabled = true;
            polymerTypeComboBox.Items.AddRange(new object[] { "Peptide", "RNA", "Chemistry", "Blob" });
            polymerTypeComboBox.Location = new Point(56, 39);
            polymerTypeComboBox.Name = "polymerTypeComboBox";
            polymerTypeComboBox.Size = new Size(180, 21);
            polymerTypeComboBox.TabIndex = 13;
            polymerTypeComboBox.SelectedIndexChanged += polymerTypeComboBox_SelectedIndexChanged;
            filterTextBox.Location = new Point(12, 66);
            filterTextBox.Name = "filterTextBox";
            filterTextBox.Size = new Size(180, 20);
            filterTextBox.TabIndex = 15;
            toolTip.SetToolTip(filterTextBox, "Filter on monomer symbol or name");
            filterTextBox.TextChanged += filterTextBox_TextChanged;
            createMonomerButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            createMonomerButton.AutoSize = true;
            createMonomerButton.Cursor = Cursors.Default;
            createMonomerButton.Location = new Point(583, 394);
            createMonomerButton.Name = "createMonomerButton";
            createMonomerButton.Size = new Size(112, 24);
            createMonomerButton.TabIndex = 6;
            createMonomerButton.Text = "Create Monomer...";
            createMonomerButton.UseVisualStyleBackColor = true;
            createMonomerButton.Click += createMonomerButton_Click;
            monomerLibraryLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            monomerLibraryLabel.AutoSize = true;
            monomerLibraryLabel.Location = new Point(74, 399);
            monomerLibraryLabel.Name = "monomerLibraryLabel";
            monomerLibraryLabel.Size = new Size(110, 17);
            monomerLibraryLabel.TabIndex = 2;
            monomerLibraryLabel.Text = "selected monomer to";
            targetLibraryComboBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            targetLibraryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            targetLibraryComboBox.FormattingEnabled = true;
            targetLibraryComboBox.Location = new Point(187, 395);
            targetLibraryComboBox.Name = "targetLibraryComboBox";
            targetLibraryComboBox.Size = new Size(180, 21);
            targetLibraryComboBox.TabIndex = 3;
            targetLibraryComboBox.SelectedIndexChanged += targetLibraryComboBox_SelectedIndexChanged;
            copyOrMoveMonomerButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            copyOrMoveMonomerButton.AutoSize = true;
            copyOrMoveMonomerButton.Enabled = false;
            copyOrMoveMonomerButton.Location = new Point(374, 394);
            copyOrMoveMonomerButton.Name = "copyOrMoveMonomerButton";
            copyOrMoveMonomerButton.Size = new Size(56, 24);
            copyOrMoveMonomerButton.TabIndex = 4;
            copyOrMoveMonomerButton.Text = "Copy";
            copyOrMoveMonomerButton.UseVisualStyleBackColor = true;
            copyOrMoveMonomerButton.Click += copyOrMoveMonomerButton_Click;
            resetFiltersButton.AutoSize = true;
            resetFiltersButton.Location = new Point(231, 64);
            resetFiltersButton.Name = "resetFiltersButton";
            resetFiltersButton.Size = new Size(75, 24);
            resetFiltersButton.TabIndex = 17;
            resetFiltersButton.Text = "Reset Filter";
            toolTip.SetToolTip(resetFiltersButton, "Clears all filter information");
            resetFiltersButton.UseVisualStyleBackColor = true;
            resetFiltersButton.Click += resetFilterButton_Click;
            resultsListView.Alignment = ListViewAlignment.SnapToGrid;
            resultsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            resultsListView.Columns.AddRange(new ColumnHeader[] { columnHeaderSymbol, columnHeaderName, columnHeaderAnalog, columnHeaderType, columnHeaderVersion, columnHeaderDeprecated });
            resultsListView.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            resultsListView.FullRowSelect = true;
            resultsListView.HideSelection = false;
            resultsListView.Location = new Point(12, 93);
            resultsListView.MultiSelect = false;
            resultsListView.Name = "resultsListView";
            resultsListView.ShowItemToolTips = true;
            resultsListView.Size = new Size(576, 296);
            resultsListView.TabIndex = 0;
            resultsListView.UseCompatibleStateImageBehavior = false;
            resultsListView.View = View.Details;
            resultsListView.ColumnClick += resultsListView_ColumnClick;
            resultsListView.SelectedIndexChanged += resultsListView_SelectedIndexChanged;
            columnHeaderSymbol.Text = "Symbol";
            columnHeaderSymbol.Width = 65;
            columnHeaderName.Text = "Name";
            columnHeaderName.Width = 195;
            columnHeaderAnalog.Text = "Analog";
            columnHeaderAnalog.TextAlign = HorizontalAlignment.Center;
            columnHeaderAnalog.Width = 65;
            columnHeaderType.Text = "Type";
            columnHeaderType.TextAlign = HorizontalAlignment.Center;
            columnHeaderType.Width = 100;
            columnHeaderVersion.Text = "Version";
            columnHeaderVersion.TextAlign = HorizontalAlignment.Center;
            columnHeaderVersion.Width = 65;
            columnHeaderDeprecated.Text = "Deprecated";
            columnHeaderDeprecated.TextAlign = HorizontalAlignment.Center;
            columnHeaderDeprecated.Width = 80;
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.AutoSize = true;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(819, 394);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 24);
            cancelButton.TabIndex = 8;
            cancelButton.Text = "Close";
            cancelButton.UseVisualStyleBackColor = true;
            namespaceComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            namespaceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            namespaceComboBox.FormattingEnabled = true;
            namespaceComboBox.Location = new Point(56, 12);
            namespaceComboBox.Name = "namespaceComboBox";
            namespaceComboBox.Size = new Size(180, 21);
            namespaceComboBox.TabIndex = 10;
            namespaceComboBox.SelectedIndexChanged += namespaceComboBox_SelectedIndexChanged;
            namespaceLabel.AutoSize = true;
            namespaceLabel.Location = new Point(9, 16);
            namespaceLabel.Name = "namespaceLabel";
            namespaceLabel.Size = new Size(42, 17);
            namespaceLabel.TabIndex = 9;
            namespaceLabel.Text = "Library:";
            polymerTypeLabel.AutoSize = true;
            polymerTypeLabel.Location = new Point(19, 43);
            polymerTypeLabel.Name = "polymerTypeLabel";
            polymerTypeLabel.Size = new Size(33, 17);
            polymerTypeLabel.TabIndex = 12;
            polymerTypeLabel.Text = "Type:";
            previewPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            previewPictureBox.BackColor = Color.White;
            previewPictureBox.BorderStyle = BorderStyle.FixedSingle;
            previewPictureBox.Location = new Point(596, 93);
            previewPictureBox.Name = "previewPictureBox";
            previewPictureBox.Size = new Size(297, 296);
            previewPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            previewPictureBox.TabIndex = 6;
            previewPictureBox.TabStop = false;
            previewPictureBox.SizeChanged += previewPictureBox_SizeChanged;
            namespaceReadOnlyLabel.AutoSize = true;
            namespaceReadOnlyLabel.Location = new Point(241, 16);
            namespaceReadOnlyLabel.Name = "namespaceReadOnlyLabel";
            namespaceReadOnlyLabel.Size = new Size(51, 17);
            namespaceReadOnlyLabel.TabIndex = 11;
            namespaceReadOnlyLabel.Text = "read only";
            namespaceReadOnlyLabel.Visible = false;
            editMonomerButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            editMonomerButton.AutoSize = true;
            editMonomerButton.Cursor = Cursors.Default;
            editMonomerButton.Location = new Point(701, 394);
            editMonomerButton.Name = "editMonomerButton";
            editMonomerButton.Size = new Size(112, 24);
            editMonomerButton.TabIndex = 7;
            editMonomerButton.Text = "Edit Monomer...";
            editMonomerButton.UseVisualStyleBackColor = true;
            editMonomerButton.Click += editMonomerButton_Click;
            showDeprecatedCheckBox.AutoSize = true;
            showDeprecatedCheckBox.Location = new Point(244, 42);
            showDeprecatedCheckBox.Name = "showDeprecatedCheckBox";
            showDeprecatedCheckBox.Size = new Size(111, 18);
            showDeprecatedCheckBox.TabIndex = 14;
            showDeprecatedCheckBox.Text = "Show deprecated";
            showDeprecatedCheckBox.UseVisualStyleBackColor = true;
            showDeprecatedCheckBox.CheckedChanged += showDeprecatedCheckBox_CheckedChanged;
            copyMoveDropdown.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            copyMoveDropdown.DropDownStyle = ComboBoxStyle.DropDownList;
            copyMoveDropdown.FormattingEnabled = true;
            copyMoveDropdown.Location = new Point(12, 395);
            copyMoveDropdown.Name = "copyMoveDropdown";
            copyMoveDropdown.Size = new Size(56, 21);
            copyMoveDropdown.TabIndex = 1;
            copyMoveDropdown.SelectedIndexChanged += copyMoveDropdown_SelectedIndexChanged;
            activateDeprecateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            activateDeprecateButton.AutoSize = true;
            activateDeprecateButton.Location = new Point(503, 394);
            activateDeprecateButton.Name = "activateDeprecateButton";
            activateDeprecateButton.Size = new Size(75, 24);
            activateDeprecateButton.TabIndex = 5;
            activateDeprecateButton.Text = "Deprecate";
            activateDeprecateButton.UseVisualStyleBackColor = true;
            activateDeprecateButton.Click += activateDeprecateButton_Click;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            CausesValidation = false;
            ClientSize = new Size(905, 429);
            Controls.Add(activateDeprecateButton);
            Controls.Add(copyMoveDropdown);
            Controls.Add(showDeprecatedCheckBox);
            Controls.Add(editMonomerButton);
            Controls.Add(namespaceReadOnlyLabel);
            Controls.Add(previewPictureBox);
            Controls.Add(resultsListView);
            Controls.Add(polymerTypeLabel);
            Controls.Add(targetLibraryComboBox);
            Controls.Add(copyOrMoveMonomerButton);
            Controls.Add(namespaceLabel);
            Controls.Add(showFilterDialogButton);
            Controls.Add(namespaceComboBox);
            Controls.Add(createMonomerButton);
            Controls.Add(resetFiltersButton);
            Controls.Add(filterTextBox);
            Controls.Add(cancelButton);
            Controls.Add(polymerTypeComboBox);
            Controls.Add(monomerLibraryLabel);
            DoubleBuffered = true;
            Location = new Point(3, 3);
            MaximizeBox = true;
            MinimizeBox = false;
            MinimumSize = new Size(900, 369);
            Name = "MonomerLibraryViewerDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Monomer Manager";
            Load += dialog_Load;
            SizeChanged += dialog_SizeChanged;
            ((ISupportInitialize)previewPictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The percentage widths depend on the list's current client width, so columns are sized
        /// when the form loads and again on every resize.
        /// </summary>
        private void dialog_Load(object sender, EventArgs e)
        {
            LayoutColumns();
        }

        private void dialog_SizeChanged(object sender, EventArgs e)
        {
            LayoutColumns();
        }

        private unsafe void resultsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When updatePresenter is false, selection changes made by code update only the
            // buttons and preview, not the presenter.
            if (updatePresenter && resultsListView.SelectedItems.Count > 0)
            {
                // The monomer pointer is read from the ListItemInfo kept in the first selected
                // item's Tag. MultiSelect is off, so there is at most one selected item.
                cceMonomerTemplate* ptr = ((ListViewSupport.ListItemInfo)resultsListView.SelectedItems[0].Tag).monomer;
                MonomerLibraryViewerDialogPresenter.select_monomer(presenter, ptr);
            }
            // Runs whether or not the presenter was told, so the buttons match the list's current
            // selection either way.
            UpdateUI();
            // Clears the old preview first so that a stale image is neither left showing nor drawn
            // again on a resize when the selection becomes empty.
            ClearPreview();
            if (resultsListView.SelectedItems.Count > 0)
            {
                // The generated image is kept in a field so that a later resize can rebuild the
                // preview from it through ShowPreview.
                currentPreviewImage = GenerateEMFForSelectedMonomer();
                ShowPreview();
            }
        }

        /// <summary>
        /// Example: starting from no sort column, two clicks on column 1 give ascending, then
        /// descending. A later click on column 3 sorts ascending on column 3.
        /// </summary>
        private void resultsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking a new column sorts it ascending. Clicking the same column again switches
            // between ascending and descending.
            if (sortColumnIndex != e.Column)
            {
                sortColumnIndex = e.Column;
                resultsListView.Sorting = SortOrder.Ascending;
            }
            else if (resultsListView.Sorting == SortOrder.Ascending)
            {
                resultsListView.Sorting = SortOrder.Descending;
            }
            else
            {
                resultsListView.Sorting = SortOrder.Ascending;
            }
            resultsListView.Sort();
            // Assigning a comparer makes the ListView sort again using this column and direction.
            resultsListView.ListViewItemSorter = new ListViewSupport.ListViewItemComparer(e.Column, resultsListView.Sorting);
            // The selected row may have moved during the sort, so the list is scrolled to keep it
            // in view.
            if (resultsListView.SelectedItems.Count > 0)
            {
                resultsListView.SelectedItems[0].EnsureVisible();
            }
        }

        private unsafe void copyOrMoveMonomerButton_Click(object sender, EventArgs e)
        {
            // Only the presenter pointer is passed. The copy or move runs with the mode last
            // chosen in copyMoveDropdown and whatever else the presenter holds.
            MonomerLibraryViewerDialogPresenter.copy_or_move_monomer(presenter);
        }

        private unsafe void copyMoveDropdown_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 while nothing is chosen, and then the mode and the button text
            // stay unchanged.
            if (copyMoveDropdown.SelectedIndex >= 0)
            {
                // This is a reference comparison with the string literals, not a comparison of the
                // text.
                if (copyMoveDropdown.SelectedItem == (object)"Copy")
                {
                    MonomerLibraryViewerDialogPresenter.set_copy_mode(
                        presenter,
                        MonomerLibraryViewerDialogPresenter.CopyMode.Copy);
                }
                else if (copyMoveDropdown.SelectedItem == (object)"Move")
                {
                    MonomerLibraryViewerDialogPresenter.set_copy_mode(
                        presenter,
                        MonomerLibraryViewerDialogPresenter.CopyMode.Move);
                }
                // The action button takes the chosen word as its label, for example "Move".
                copyOrMoveMonomerButton.Text = copyMoveDropdown.SelectedItem.ToString();
            }
        }

        private unsafe void activateDeprecateButton_Click(object sender, EventArgs e)
        {
            // Like copy/move, this passes no monomer, so the presenter acts on its own current
            // selection, which is set through select_monomer.
            MonomerLibraryViewerDialogPresenter.toggle_deprecation_status_of_monomers(presenter);
        }

        private void previewPictureBox_SizeChanged(object sender, EventArgs e)
        {
            // The box's size decides the rendered size, so the image is regenerated rather than
            // scaled by the box.
            ShowPreview();
        }

        /// <summary>
        /// Divides the list width in percent. The name column gets 40% and each of the other five
        /// gets 12%, which adds up to 100%. For a width of 600, name is 240 and the others are 72
        /// each.
        /// </summary>
        private void LayoutColumns()
        {
            // ClientSize excludes the border and any vertical scroll bar, so the columns fit
            // inside the visible area.
            int width = resultsListView.ClientSize.Width;
            foreach (ColumnHeader columnHeader in resultsListView.Columns)
            {
                int percent = 12;
                if (columnHeader == columnHeaderName)
                {
                    percent = 40;
                }
                // Multiplying before dividing keeps integer precision. For example, with width 605
                // a 12% column gets 12 * 605 / 100 = 7260 / 100 = 72, and the 0.6 is dropped.
                columnHeader.Width = percent * width / 100;
            }
            // A width of -2 stretches the last column to fill the remaining space, which absorbs
            // rounding from the integer division.
            resultsListView.Columns[resultsListView.Columns.Count - 1].Width = -2;
        }

        /// <summary>
        /// The image is rebuilt at the picture box's current size on every resize, so the preview
        /// stays sized to the box.
        /// </summary>
        private void ShowPreview()
        {
            // Nothing is drawn until an image has been generated for a selection.
            if (currentPreviewImage != null)
            {
                Image image = currentPreviewImage.get_resized_image(
                    previewPictureBox.Width,
                    previewPictureBox.Height);
                // The new image is assigned before the old one is disposed, so the picture box
                // never holds a disposed image.
                Image oldImage = previewPictureBox.Image;
                previewPictureBox.Image = image;
                if (oldImage != null)
                {
                    oldImage.Dispose();
                }
            }
        }

        private void SelectMonomerWithIndex(uint monomerIndex)
        {
            // Comparing as uint rejects any index at or past the item count, so an out-of-range
            // index selects nothing.
            if (monomerIndex < (uint)resultsListView.Items.Count)
            {
                // Setting Selected raises SelectedIndexChanged, which updates the buttons and the
                // preview and, while updatePresenter is true, also calls select_monomer.
                resultsListView.Items[(int)monomerIndex].Selected = true;
                resultsListView.Items[(int)monomerIndex].EnsureVisible();
            }
        }

        private Button showFilterDialogButton;
        private ComboBox polymerTypeComboBox;
        private PerkinElmer.ChemDraw.ChemDrawDotNET.Controls.TextBox filterTextBox;
        private Button createMonomerButton;
        private ListView resultsListView;
        private ColumnHeader columnHeaderSymbol;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderAnalog;
        private Button resetFiltersButton;
        private ColumnHeader columnHeaderType;
        private Button cancelButton;
        private ColumnHeader columnHeaderVersion;
        private Label monomerLibraryLabel;
        private ComboBox targetLibraryComboBox;
        private Button copyOrMoveMonomerButton;
        private ColumnHeader columnHeaderDeprecated;
        private ComboBox namespaceComboBox;
        private Label namespaceLabel;
        private Label polymerTypeLabel;
        private PictureBox previewPictureBox;
        private Label namespaceReadOnlyLabel;
        private Button editMonomerButton;
        private CheckBox showDeprecatedCheckBox;
        private ToolTip toolTip;
        private ComboBox copyMoveDropdown;
        private Button activateDeprecateButton;
        private IContainer components;
        /// <summary>
        /// Holds the column the list was last sorted on, or -1 when it has not been sorted yet.
        /// </summary>
        private int sortColumnIndex;
        /// <summary>
        /// Set to true in the constructor. While it is true, list selection changes are sent to the
        /// presenter through select_monomer.
        /// </summary>
        private bool updatePresenter;
        private ValueType nativeDialog;
        /// <summary>
        /// Holds the preview source for the current selection. ShowPreview renders it at the box's
        /// size and never shows it directly.
        /// </summary>
        private Image currentPreviewImage;
        /// <summary>
        /// Native presenter passed as the first argument to every
        /// MonomerLibraryViewerDialogPresenter call in this class.
        /// </summary>
        private unsafe MonomerLibraryViewerDialogPresenter* presenter;
    }
}
