/*
 * Drives the monomer library viewer dialog end to end. Five peptide templates in the Standard and
 * User libraries go to a presenter, together with a read-only Standard, a User and an empty Lab
 * library, and the shown dialog then uses that presenter. Each test works the dialog's controls by
 * name through FormDriver and reads the result list's rows, whose first column is the symbol.
 * Editors and the filter dialog are answered through Answering, whose callback fills in the form
 * the click opens. Dispose closes the dialog before destroying the presenter it was given, and
 * then the templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ChemDrawManaged;
using Xunit;
using static FormDriver;
using Presenter = ChemDrawManaged.MonomerLibraryViewerDialogPresenter;

public unsafe class MonomerManagerTests : IDisposable
{
    /// <summary>
    /// Templates are kept as IntPtr because pointer types cannot be list elements; Dispose destroys
    /// each one.
    /// </summary>
    private readonly List<IntPtr> monomers = new List<IntPtr>();
    private readonly Presenter* presenter;
    private readonly MonomerLibraryViewerDialog dialog = new MonomerLibraryViewerDialog();

    public MonomerManagerTests()
    {
        // Nal is deprecated and so absent from default listings; the versions 3 and 10 on Hyp and
        // Sar drive the filter and sort tests.
        Add("Standard", "A", "Alanine", 1, false);
        Add("Standard", "G", "Glycine", 2, false);
        Add("Standard", "Nal", "Naphthylalanine", 1, true);
        Add("User", "Hyp", "Hydroxyproline", 3, false);
        Add("User", "Sar", "Sarcosine", 10, false);
        // The library order sets the combo indices: 0 is Standard, 1 is User and 2 is Lab.
        presenter = Presenter.create(new List<Presenter.Library> {
            new Presenter.Library { Name = "Standard", ReadOnly = true },
            new Presenter.Library { Name = "User" },
            new Presenter.Library { Name = "Lab" } }, monomers);
        dialog.SetPresenter(presenter);
        dialog.Show();
    }

    public void Dispose()
    {
        dialog.Dispose();
        Presenter.destroy(presenter);
        monomers.ForEach(monomer => cceMonomerTemplate.Destroy((cceMonomerTemplate*)monomer));
    }

    private void Add(string library, string symbol, string name, int version, bool deprecated)
    {
        cceMonomerTemplate* monomer = cceMonomerTemplate.Create();
        monomer->Library = library;
        monomer->PolymerType = "Peptide";
        monomer->Symbol = symbol;
        monomer->Name = name;
        monomer->Analog = symbol;
        monomer->Type = "Backbone";
        monomer->Version = version;
        monomer->Deprecated = deprecated;
        monomers.Add((IntPtr)monomer);
    }

    private ListView List => Find<ListView>(dialog, "resultsListView");

    private string[] Rows => List.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();

    private void Choose(string comboBox, int index) => Find<ComboBox>(dialog, comboBox).SelectedIndex = index;

    private void Select(string symbol) => List.Items.Cast<ListViewItem>().Single(item => item.Text == symbol).Selected = true;

    private void Click(string button) => Find<Button>(dialog, button).PerformClick();

    [Fact]
    public void ListsFiltersPreviewsAndCopiesToAnotherLibrary()
    {
        // Standard is listed first, without the deprecated Nal.
        Assert.Equal(new[] { "A", "G" }, Rows);
        // The filter matches names regardless of case: "gly" finds Glycine, whose symbol G does
        // not contain it.
        Find<TextBox>(dialog, "filterTextBox").Text = "gly";
        Assert.Equal(new[] { "G" }, Rows);
        Select("G");
        Assert.NotNull(Find<PictureBox>(dialog, "previewPictureBox").Image);
        // Target index 1 is User; copying leaves G in Standard and keeps the filter.
        Choose("targetLibraryComboBox", 1);
        Click("copyOrMoveMonomerButton");
        Assert.Equal(new[] { "G" }, Rows);
        Click("resetFiltersButton");
        Assert.Equal(new[] { "A", "G" }, Rows);
        Choose("namespaceComboBox", 1);
        // The copy is appended after User's own monomers.
        Assert.Equal(new[] { "Hyp", "Sar", "G" }, Rows);
        // In User only G has version 2, since Hyp has 3 and Sar 10.
        Answering(() => Click("showFilterDialogButton"), form =>
        {
            Find<TextBox>(form, "Version").Text = "2";
            form.AcceptButton.PerformClick();
        });
        Assert.Equal(new[] { "G" }, Rows);
    }

    [Fact]
    public void MoveTakesTheMonomerOutOfItsLibrary()
    {
        Choose("namespaceComboBox", 1);
        Select("Hyp");
        // Index 1 of the dropdown switches the button to Move, and target index 2 is Lab.
        Choose("copyMoveDropdown", 1);
        Assert.Equal("Move", Find<Button>(dialog, "copyOrMoveMonomerButton").Text);
        Choose("targetLibraryComboBox", 2);
        Click("copyOrMoveMonomerButton");
        Assert.Equal(new[] { "Sar" }, Rows);
        Choose("namespaceComboBox", 2);
        Assert.Equal(new[] { "Hyp" }, Rows);
    }

    [Fact]
    public void DeprecatedMonomersShowOnlyWhenAskedFor()
    {
        Choose("namespaceComboBox", 1);
        Select("Sar");
        // Deprecating hides Sar while show-deprecated is off; column 5 then reads Yes, and the
        // button offers Activate for a deprecated selection.
        Click("activateDeprecateButton");
        Assert.Equal(new[] { "Hyp" }, Rows);
        Find<CheckBox>(dialog, "showDeprecatedCheckBox").Checked = true;
        Assert.Equal("Yes", List.Items[1].SubItems[5].Text);
        Select("Sar");
        Assert.Equal("Activate", Find<Button>(dialog, "activateDeprecateButton").Text);
        Click("activateDeprecateButton");
        Assert.Equal("No", List.Items[1].SubItems[5].Text);
    }

    [Fact]
    public void AReadOnlyLibraryAllowsNoChange()
    {
        Select("A");
        Assert.True(Find<Label>(dialog, "namespaceReadOnlyLabel").Visible);
        foreach (string button in new[] { "createMonomerButton", "editMonomerButton", "activateDeprecateButton" })
        {
            Assert.False(Find<Button>(dialog, button).Enabled);
        }
        Choose("targetLibraryComboBox", 1);
        Assert.True(Find<Button>(dialog, "copyOrMoveMonomerButton").Enabled);
        Choose("copyMoveDropdown", 1);
        // Calling the presenter directly, past the disabled buttons, still changes nothing: the
        // read-only library neither loses A to a move nor deprecates it.
        Presenter.copy_or_move_monomer(presenter);
        Presenter.toggle_deprecation_status_of_monomers(presenter);
        Assert.Equal(new[] { "A", "G" }, Rows);
        Assert.Equal("No", List.Items[0].SubItems[5].Text);
    }

    [Fact]
    public void CreateAndEditGoThroughTheEditor()
    {
        Choose("namespaceComboBox", 1);
        // The new monomer is appended and left selected, so Edit then acts on it.
        Answering(() => Click("createMonomerButton"), form =>
        {
            Find<TextBox>(form, "Symbol").Text = "Orn";
            Find<TextBox>(form, "Version").Text = "4";
            form.AcceptButton.PerformClick();
        });
        Assert.Equal(new[] { "Hyp", "Sar", "Orn" }, Rows);
        Assert.True(List.Items[2].Selected);
        Answering(() => Click("editMonomerButton"), form =>
        {
            Find<TextBox>(form, "Name").Text = "Ornithine";
            form.AcceptButton.PerformClick();
        });
        Assert.Equal("Ornithine", List.Items[2].SubItems[1].Text);
    }

    [Fact]
    public void ColumnClicksSortAscendingThenDescending()
    {
        Choose("namespaceComboBox", 1);
        // OnColumnClick is protected, so it is invoked through reflection.
        MethodInfo columnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
        columnClick.Invoke(List, new object[] { new ColumnClickEventArgs(4) });
        // Column 4 sorts numerically: Hyp (3) comes before Sar (10), whereas as text "10" would
        // come first. A second click reverses the order, and a new column starts ascending again.
        Assert.Equal(new[] { "Hyp", "Sar" }, Rows);
        columnClick.Invoke(List, new object[] { new ColumnClickEventArgs(4) });
        Assert.Equal(new[] { "Sar", "Hyp" }, Rows);
        columnClick.Invoke(List, new object[] { new ColumnClickEventArgs(1) });
        Assert.Equal(new[] { "Hyp", "Sar" }, Rows);
    }
}
