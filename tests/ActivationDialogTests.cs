/*
 * Drives the activation dialog through its named controls, using stack-allocated user and program
 * records passed by pointer. It checks the licensing client's refusal path, the quit result and
 * the reloading of typed details into a new dialog. It also checks when the Activate button is
 * enabled. The constructor points the cached-license path at a new per-instance temporary file, so
 * tests never share cached details.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FNEActivationDlg;
using Xunit;
using static FormDriver;

public unsafe class ActivationDialogTests
{
    public ActivationDialogTests()
    {
        // Each test instance gets its own path under a fresh directory named by a GUID.
        Module1.CachedLicensePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "cache.txt");
    }

    /// <summary>
    /// Show rather than ShowDialog, so the test can keep setting controls and clicking while the
    /// dialog is open.
    /// </summary>
    private static Dialog Open(UserInfo* user, ProgInfo* program)
    {
        Dialog dialog = new Dialog { m_uinfo = user, m_pinfo = program };
        dialog.Show();
        return dialog;
    }

    private static void Type(Dialog dialog, string name, string email, string code)
    {
        Find<TextBox>(dialog, "textBoxName").Text = name;
        Find<TextBox>(dialog, "textBoxEmail").Text = email;
        Find<TextBox>(dialog, "textBoxActivationCode").Text = code;
    }

    [Fact]
    public void ActivationIsRefusedAndCancelKeepsTheTypedDetails()
    {
        // reopened starts empty, so whatever the second dialog shows must have been restored by
        // the dialog from this test's cache path.
        UserInfo user = default(UserInfo), reopened = default(UserInfo);
        ProgInfo program = default(ProgInfo);
        UserInfo.Write(program.Feature, "Suite Pro");
        UserInfo.Write(program.Serial, "555");
        using (Dialog dialog = Open(&user, &program))
        {
            Assert.Equal("Suite Pro", Find<Label>(dialog, "labelFeature").Text);
            Assert.Equal(LicensingClient.HostId, Find<TextBox>(dialog, "textBoxHostId").Text);
            Type(dialog, "Ada", "ada@example.org", "ABCD-EFGH-IJKL-MNOP");
            Find<TextBox>(dialog, "textBoxCompany").Text = "Engines Ltd";
            Assert.Equal(new[] { LicensingClient.Refusal }, Answering(Find<Button>(dialog, "buttonActivate").PerformClick));
            Assert.Equal(new[] { LicensingClient.Refusal }, Answering(Find<Button>(dialog, "buttonDeactivate").PerformClick));
            Assert.True(dialog.Visible);
            Assert.Null(dialog.m_activatedFeature);
            Assert.Contains("Activated licenses: 0", Answering(Find<Button>(dialog, "buttonLicenseDetails").PerformClick)[0]);
            Assert.Contains("activate online serial=555 code=ABCD-EFGH-IJKL-MNOP", Answering(Find<Button>(dialog, "buttonLog").PerformClick)[0]);
            Find<Button>(dialog, "buttonHelp").PerformClick();
            Assert.StartsWith("http://", HostApplication.WebPagesShown[HostApplication.WebPagesShown.Count - 1]);
            // Quit closes the dialog with Cancel even after the refused activation.
            Find<Button>(dialog, "buttonQuit").PerformClick();
            Assert.Equal(ActivationReturnValue.Cancel, dialog.m_return);
        }
        using (Dialog dialog = Open(&reopened, &program))
        {
            Assert.Equal("Ada", Find<TextBox>(dialog, "textBoxName").Text);
            Assert.Equal("Engines Ltd", Find<TextBox>(dialog, "textBoxCompany").Text);
            Assert.Equal("ada@example.org", UserInfo.Read(reopened.Email));
            Assert.Equal("ABCD-EFGH-IJKL-MNOP", Find<TextBox>(dialog, "textBoxActivationCode").Text);
        }
    }

    [Fact]
    public void ActivateNeedsNameEmailAndAFullCodeExceptForATrial()
    {
        UserInfo user = default(UserInfo);
        ProgInfo program = default(ProgInfo);
        using (Dialog dialog = Open(&user, &program))
        {
            Button activate = Find<Button>(dialog, "buttonActivate");
            Assert.False(activate.Enabled);
            // The code here is one character short of the full length, so Activate stays disabled.
            Type(dialog, "Ada", "ada@example.org", "ABCD-EFGH-IJKL-MNO");
            Assert.False(activate.Enabled);
            Type(dialog, "Ada", "ada@example.org", "ABCD-EFGH-IJKL-MNOP");
            Assert.True(activate.Enabled);
            // A name of only spaces counts as empty.
            Type(dialog, "  ", "ada@example.org", "ABCD-EFGH-IJKL-MNOP");
            Assert.False(activate.Enabled);
            Find<RadioButton>(dialog, "radioButtonUpload").Checked = true;
            // In upload mode a short code still keeps Activate disabled.
            Type(dialog, "Ada", "ada@example.org", "ABCD");
            Assert.False(activate.Enabled);
            // Choosing the later (trial) option accepts the short code.
            Find<RadioButton>(dialog, "radioButtonLater").Checked = true;
            Assert.True(activate.Enabled);
            // Even in that mode, name and email are still required.
            Type(dialog, "Ada", "", "");
            Assert.False(activate.Enabled);
        }
    }
}
