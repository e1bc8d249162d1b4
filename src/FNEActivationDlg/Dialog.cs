/*
 * Runs an activation form over two unmanaged records: m_uinfo holds the user's name, organization,
 * e-mail and code, and m_pinfo holds the product, feature and serial. OnLoad fills the boxes from
 * m_uinfo after loading the cached licence. Each edit of name, e-mail, code or a radio button runs
 * OnAnyUpdate, which writes the boxes back into m_uinfo and enables or disables Activate. Activate
 * and Deactivate pick a request string from the radio buttons and pass it to Request, which sets
 * m_return and closes the form only when the request is granted. The caller must set both pointers
 * before the form loads, and reads m_return, m_activatedFeature and m_actcode afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FNEActivationDlg
{
	public partial class Dialog : Form
	{
		private Label labelTitle;
		private Label labelName;
		private Label labelCompany;
		private Label labelEmail;
		private TextBox textBoxEmail;
		private TextBox textBoxCompany;
		private TextBox textBoxName;
		private Label labelActivationCode;
		private TextBox textBoxActivationCode;
		private Label labelFeature;
		private Label labelActivationCodeMask;
		private Button buttonHelp;
		private Button buttonDeactivate;
		private Button buttonActivate;
		private Button buttonQuit;
		private RadioButton radioButtonOnline;
		private RadioButton radioButtonUpload;
		private RadioButton radioButtonLater;
		private GroupBox groupBoxTroubleshooting;
		private TextBox textBoxForHelp;
		private TextBox textBoxContact;
		private LinkLabel linkLabelPE;
		private Label labelHostId;
		private TextBox textBoxHostId;
		private Button buttonLicenseDetails;
		private Button buttonLog;
		/// <summary>
		/// Filled only by buttonLicenseDetails_Click, which fetches fresh counts on each click and
		/// uses them just to build its message.
		/// </summary>
		private int m_numActivatedLicenses;
		private int m_numActivatedFeatures;
		private string labelFeatureName;
		private string m_SKUName;
		/// <summary>
		/// The caller must point this at a record before the form loads; OnAnyUpdate overwrites its
		/// four text fields on every tracked edit.
		/// </summary>
		public unsafe UserInfo* m_uinfo;
		/// <summary>
		/// Only read here: it supplies the product name, the feature label text and the serial sent
		/// with each request.
		/// </summary>
		public unsafe ProgInfo* m_pinfo;
		/// <summary>
		/// Set by Request on success, or to Cancel by the Cancel button or a user close; otherwise
		/// it keeps whatever value it had.
		/// </summary>
		public ActivationReturnValue m_return;
		/// <summary>
		/// After an activation or a trial this holds the feature label text, and after a
		/// deactivation it holds null.
		/// </summary>
		public string m_activatedFeature;
		public string m_actcode;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Sixteen code characters plus three dashes, matching the "XXXX-XXXX-XXXX-XXXX" mask shown
		/// under the text box.
		/// </summary>
		private static int FNE_ActivationCodeLength = 19;

		public Dialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the fields from the cached user info, and shows the feature and the host ID.
		/// </summary>
		protected override unsafe void OnLoad(EventArgs e)
		{
			// The cache is loaded into m_uinfo before its fields are read, so the boxes open with
			// the saved values.
			Module1.LoadCachedLicense(m_uinfo);
			// Read every field before setting any text box: each TextChanged runs OnAnyUpdate,
			// which copies all the boxes, still empty, back into m_uinfo.
			string name = UserInfo.Read(m_uinfo->Name);
			string company = UserInfo.Read(m_uinfo->Organization);
			string email = UserInfo.Read(m_uinfo->Email);
			string code = UserInfo.Read(m_uinfo->ActivationCode);
			textBoxName.Text = name;
			textBoxCompany.Text = company;
			textBoxEmail.Text = email;
			textBoxActivationCode.Text = code;
			m_SKUName = UserInfo.Read(m_pinfo->Product);
			labelFeatureName = UserInfo.Read(m_pinfo->Feature);
			labelFeature.Text = labelFeatureName;
			textBoxHostId.Text = LicensingClient.HostId;
			// When every loaded field is empty, setting the boxes fires no TextChanged, so this
			// call is what gives Activate its starting state.
			OnAnyUpdate();
			base.OnLoad(e);
		}

		/// <summary>
		/// Copies the fields into m_uinfo and enables Activate when the name and e-mail are filled
		/// and, except for a trial, the activation code has its full length.
		/// </summary>
		private unsafe void OnAnyUpdate()
		{
			UserInfo.Write(m_uinfo->Name, textBoxName.Text);
			UserInfo.Write(m_uinfo->Organization, textBoxCompany.Text);
			UserInfo.Write(m_uinfo->Email, textBoxEmail.Text);
			UserInfo.Write(m_uinfo->ActivationCode, textBoxActivationCode.Text);
			// Trimming keeps surrounding spaces out of the length check and out of Request;
			// m_uinfo still keeps the untrimmed text.
			m_actcode = textBoxActivationCode.Text.Trim();
			// For example, "ABCD-EFGH-IJKL-MNOP" is 19 characters and passes, while the same code
			// typed without dashes has 16 characters and fails unless Trial is checked, in which
			// case the code is ignored.
			buttonActivate.Enabled = textBoxName.Text.Trim().Length > 0
				&& textBoxEmail.Text.Trim().Length > 0
				&& (radioButtonLater.Checked || m_actcode.Length == FNE_ActivationCodeLength);
		}

		/// <summary>
		/// Sends the request to the licensing client. When it is granted the dialog closes with
		/// result; otherwise the user is shown why, and the dialog stays open.
		/// </summary>
		private unsafe void Request(string request, ActivationReturnValue result)
		{
			// The serial and the trimmed code are sent with every request, trials and
			// deactivations included.
			string refusal = LicensingClient.Request(request, UserInfo.Read(m_pinfo->Serial), m_actcode);
			if (refusal != null)
			{
				MessageBox.Show(this, refusal, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// A deactivation reports no feature; every other granted request reports the feature
			// shown in the label.
			m_activatedFeature = result == ActivationReturnValue.Deactivated ? null : labelFeatureName;
			m_return = result;
			Close();
		}

		private void buttonActivate_Click(object sender, EventArgs e)
		{
			// Trial is tested first, then Upload, so Online, which is checked by default, is the
			// fallback.
			if (radioButtonLater.Checked)
			{
				Request("trial", ActivationReturnValue.TrialStarted);
			}
			else if (radioButtonUpload.Checked)
			{
				Request("activate by file", ActivationReturnValue.ActivatedFromFile);
			}
			else
			{
				Request("activate online", ActivationReturnValue.Activated);
			}
		}

		private void buttonDeactivate_Click(object sender, EventArgs e)
		{
			// Deactivation has no trial path: with Trial checked, it goes out as an online
			// deactivation.
			Request(radioButtonUpload.Checked ? "deactivate by file" : "deactivate online", ActivationReturnValue.Deactivated);
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			Module1.ShowWebPage("http://informatics.example/Support/Activation/", true);
		}

		private void buttonLicenseDetails_Click(object sender, EventArgs e)
		{
			m_numActivatedLicenses = LicensingClient.ActivatedLicenseCount;
			m_numActivatedFeatures = LicensingClient.ActivatedFeatureCount;
			MessageBox.Show(this, "Activated licenses: " + m_numActivatedLicenses
				+ "\nActivated features: " + m_numActivatedFeatures, "License Details");
		}

		private void buttonLog_Click(object sender, EventArgs e)
		{
			// Entries are shown one per line, and an empty log gets a fixed message instead of a
			// blank box.
			MessageBox.Show(this, LicensingClient.Log.Count == 0 ? "The log is empty." : string.Join("\n", LicensingClient.Log), "Log");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.labelTitle = new Label();
			this.labelName = new Label();
			this.labelCompany = new Label();
			this.labelEmail = new Label();
			this.labelActivationCode = new Label();
			this.textBoxName = new TextBox();
			this.textBoxCompany = new TextBox();
			this.textBoxEmail = new TextBox();
			this.textBoxHostId = new TextBox();
			this.textBoxActivationCode = new TextBox();
			this.labelFeature = new Label();
			this.labelActivationCodeMask = new Label();
			this.buttonHelp = new Button();
			this.buttonActivate = new Button();
			this.buttonDeactivate = new Button();
			this.buttonQuit = new Button();
			this.radioButtonOnline = new RadioButton();
			this.radioButtonUpload = new RadioButton();
			this.radioButtonLater = new RadioButton();
			this.textBoxForHelp = new TextBox();
			this.textBoxContact = new TextBox();
			this.linkLabelPE = new LinkLabel();
			this.labelHostId = new Label();
			this.buttonLicenseDetails = new Button();
			this.buttonLog = new Button();
			this.groupBoxTroubleshooting = new GroupBox();
			this.groupBoxTroubleshooting.SuspendLayout();
			this.SuspendLayout();

			this.labelTitle.AutoSize = true;
			this.labelTitle.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
			this.labelTitle.Location = new Point(20, 9);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new Size(287, 15);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "You must activate your software to continue:";
			this.labelTitle.TextAlign = ContentAlignment.MiddleLeft;

			this.labelName.Location = new Point(12, 43);
			this.labelName.Name = "labelName";
			this.labelName.Size = new Size(104, 13);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "*Name:";
			this.labelName.TextAlign = ContentAlignment.TopRight;

			this.labelCompany.Location = new Point(11, 66);
			this.labelCompany.Name = "labelCompany";
			this.labelCompany.Size = new Size(104, 13);
			this.labelCompany.TabIndex = 0;
			this.labelCompany.Text = "Organization:";
			this.labelCompany.TextAlign = ContentAlignment.TopRight;

			this.labelEmail.Location = new Point(12, 90);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Size = new Size(104, 13);
			this.labelEmail.TabIndex = 0;
			this.labelEmail.Text = "*Email:";
			this.labelEmail.TextAlign = ContentAlignment.TopRight;

			this.labelActivationCode.Location = new Point(12, 113);
			this.labelActivationCode.Name = "labelActivationCode";
			this.labelActivationCode.Size = new Size(104, 13);
			this.labelActivationCode.TabIndex = 0;
			this.labelActivationCode.Text = "*Activation code:";
			this.labelActivationCode.TextAlign = ContentAlignment.TopRight;

			this.textBoxName.BackColor = SystemColors.Info;
			this.textBoxName.Location = new Point(120, 41);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new Size(180, 20);
			this.textBoxName.TabIndex = 1;
			this.textBoxName.TextChanged += new EventHandler(this.textBoxName_TextChanged);

			this.textBoxCompany.Location = new Point(121, 64);
			this.textBoxCompany.Name = "textBoxCompany";
			this.textBoxCompany.Size = new Size(180, 20);
			this.textBoxCompany.TabIndex = 2;
			this.textBoxCompany.TextChanged += new EventHandler(this.textBoxCompany_TextChanged);

			this.textBoxEmail.BackColor = SystemColors.Info;
			this.textBoxEmail.Location = new Point(120, 88);
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Size = new Size(180, 20);
			this.textBoxEmail.TabIndex = 3;
			this.textBoxEmail.TextChanged += new EventHandler(this.textBoxEmail_TextChanged);

			this.textBoxHostId.BackColor = SystemColors.InactiveBorder;
			this.textBoxHostId.BorderStyle = BorderStyle.None;
			this.textBoxHostId.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.textBoxHostId.Location = new Point(85, 55);
			this.textBoxHostId.Name = "textBoxHostId";
			this.textBoxHostId.Size = new Size(177, 11);
			this.textBoxHostId.TabIndex = 40;

			this.textBoxActivationCode.BackColor = SystemColors.Info;
			this.textBoxActivationCode.Location = new Point(120, 111);
			this.textBoxActivationCode.Name = "textBoxActivationCode";
			this.textBoxActivationCode.Size = new Size(130, 20);
			this.textBoxActivationCode.TabIndex = 4;
			this.textBoxActivationCode.TextChanged += new EventHandler(this.textBoxActivationCode_TextChanged);

			this.labelFeature.AutoSize = true;
			this.labelFeature.Location = new Point(256, 131);
			this.labelFeature.Name = "labelFeature";
			this.labelFeature.Size = new Size(122, 13);
			this.labelFeature.TabIndex = 0;
			this.labelFeature.Text = "ChemOffice Professional";

			this.labelActivationCodeMask.AutoSize = true;
			this.labelActivationCodeMask.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.labelActivationCodeMask.Location = new Point(118, 131);
			this.labelActivationCodeMask.Name = "labelActivationCodeMask";
			this.labelActivationCodeMask.Size = new Size(140, 14);
			this.labelActivationCodeMask.TabIndex = 0;
			this.labelActivationCodeMask.Text = "XXXX-XXXX-XXXX-XXXX";

			this.buttonHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonHelp.Location = new Point(20, 345);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new Size(50, 23);
			this.buttonHelp.TabIndex = 10;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.UseVisualStyleBackColor = true;
			this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);

			this.buttonActivate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonActivate.Location = new Point(264, 345);
			this.buttonActivate.Name = "buttonActivate";
			this.buttonActivate.Size = new Size(80, 23);
			this.buttonActivate.TabIndex = 12;
			this.buttonActivate.Text = "Activate";
			this.buttonActivate.UseVisualStyleBackColor = true;
			this.buttonActivate.Click += new EventHandler(this.buttonActivate_Click);

			this.buttonDeactivate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonDeactivate.Location = new Point(178, 345);
			this.buttonDeactivate.Name = "buttonDeactivate";
			this.buttonDeactivate.Size = new Size(80, 23);
			this.buttonDeactivate.TabIndex = 11;
			this.buttonDeactivate.Text = "Deactivate";
			this.buttonDeactivate.UseVisualStyleBackColor = true;
			this.buttonDeactivate.Click += new EventHandler(this.buttonDeactivate_Click);

			this.buttonQuit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonQuit.DialogResult = DialogResult.OK;
			this.buttonQuit.Location = new Point(350, 345);
			this.buttonQuit.Name = "buttonQuit";
			this.buttonQuit.Size = new Size(50, 23);
			this.buttonQuit.TabIndex = 13;
			this.buttonQuit.Text = "Cancel";
			this.buttonQuit.UseVisualStyleBackColor = true;
			this.buttonQuit.Click += new EventHandler(this.buttonQuit_Click);

			this.radioButtonOnline.AutoSize = true;
			this.radioButtonOnline.Checked = true;
			this.radioButtonOnline.Location = new Point(43, 155);
			this.radioButtonOnline.Name = "radioButtonOnline";
			this.radioButtonOnline.Size = new Size(160, 17);
			this.radioButtonOnline.TabIndex = 30;
			this.radioButtonOnline.TabStop = true;
			this.radioButtonOnline.Text = "Activate or deactivate online";
			this.radioButtonOnline.UseVisualStyleBackColor = true;
			this.radioButtonOnline.CheckedChanged += new EventHandler(this.radioButtonOnline_CheckedChanged);

			this.radioButtonUpload.AutoSize = true;
			this.radioButtonUpload.Location = new Point(43, 177);
			this.radioButtonUpload.Name = "radioButtonUpload";
			this.radioButtonUpload.Size = new Size(217, 17);
			this.radioButtonUpload.TabIndex = 31;
			this.radioButtonUpload.TabStop = true;
			this.radioButtonUpload.Text = "Activate or deactivate by uploading a file";
			this.radioButtonUpload.UseVisualStyleBackColor = true;
			this.radioButtonUpload.CheckedChanged += new EventHandler(this.radioButtonUpload_CheckedChanged);

			this.radioButtonLater.AutoSize = true;
			this.radioButtonLater.Location = new Point(43, 200);
			this.radioButtonLater.Name = "radioButtonLater";
			this.radioButtonLater.Size = new Size(45, 17);
			this.radioButtonLater.TabIndex = 32;
			this.radioButtonLater.TabStop = true;
			this.radioButtonLater.Text = "Trial";
			this.radioButtonLater.UseVisualStyleBackColor = true;
			this.radioButtonLater.CheckedChanged += new EventHandler(this.radioButtonLater_CheckedChanged);

			this.textBoxForHelp.BackColor = SystemColors.ButtonFace;
			this.textBoxForHelp.BorderStyle = BorderStyle.None;
			this.textBoxForHelp.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.textBoxForHelp.Location = new Point(10, 15);
			this.textBoxForHelp.Name = "textBoxForHelp";
			this.textBoxForHelp.Size = new Size(93, 11);
			this.textBoxForHelp.TabIndex = 0;
			this.textBoxForHelp.TabStop = false;
			this.textBoxForHelp.Text = "For help, contact us at";
			this.textBoxForHelp.WordWrap = false;

			this.textBoxContact.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxContact.BackColor = SystemColors.ButtonFace;
			this.textBoxContact.BorderStyle = BorderStyle.None;
			this.textBoxContact.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.textBoxContact.Location = new Point(10, 31);
			this.textBoxContact.Name = "textBoxContact";
			this.textBoxContact.Size = new Size(361, 11);
			this.textBoxContact.TabIndex = 0;
			this.textBoxContact.TabStop = false;
			this.textBoxContact.Text = "or call 1-800-555-0100 (US toll free) or 1-203-555-0100 (International).";
			this.textBoxContact.WordWrap = false;

			this.linkLabelPE.AutoSize = true;
			this.linkLabelPE.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.linkLabelPE.ImageAlign = ContentAlignment.MiddleLeft;
			this.linkLabelPE.Location = new Point(108, 14);
			this.linkLabelPE.Name = "linkLabelPE";
			this.linkLabelPE.Size = new Size(222, 12);
			this.linkLabelPE.TabIndex = 0;
			this.linkLabelPE.TabStop = true;
			this.linkLabelPE.Text = "http://informatics.example/Support/Contact/";
			this.linkLabelPE.TextAlign = ContentAlignment.MiddleLeft;
			this.linkLabelPE.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelPE_LinkClicked);

			this.labelHostId.AutoSize = true;
			this.labelHostId.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.labelHostId.Location = new Point(10, 54);
			this.labelHostId.Name = "labelHostId";
			this.labelHostId.Size = new Size(67, 12);
			this.labelHostId.TabIndex = 0;
			this.labelHostId.Text = "Your host ID is:";

			this.buttonLicenseDetails.Location = new Point(10, 77);
			this.buttonLicenseDetails.Name = "buttonLicenseDetails";
			this.buttonLicenseDetails.Size = new Size(90, 23);
			this.buttonLicenseDetails.TabIndex = 50;
			this.buttonLicenseDetails.Text = "License Details...";
			this.buttonLicenseDetails.UseVisualStyleBackColor = true;
			this.buttonLicenseDetails.Click += new EventHandler(this.buttonLicenseDetails_Click);

			this.buttonLog.Location = new Point(105, 77);
			this.buttonLog.Name = "buttonLog";
			this.buttonLog.Size = new Size(54, 23);
			this.buttonLog.TabIndex = 51;
			this.buttonLog.Text = "Log...";
			this.buttonLog.UseVisualStyleBackColor = true;
			this.buttonLog.Click += new EventHandler(this.buttonLog_Click);

			this.groupBoxTroubleshooting.Controls.Add(this.textBoxForHelp);
			this.groupBoxTroubleshooting.Controls.Add(this.linkLabelPE);
			this.groupBoxTroubleshooting.Controls.Add(this.textBoxContact);
			this.groupBoxTroubleshooting.Controls.Add(this.buttonLog);
			this.groupBoxTroubleshooting.Controls.Add(this.buttonLicenseDetails);
			this.groupBoxTroubleshooting.Controls.Add(this.labelHostId);
			this.groupBoxTroubleshooting.Controls.Add(this.textBoxHostId);
			this.groupBoxTroubleshooting.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.groupBoxTroubleshooting.Location = new Point(21, 226);
			this.groupBoxTroubleshooting.Name = "groupBoxTroubleshooting";
			this.groupBoxTroubleshooting.Size = new Size(379, 112);
			this.groupBoxTroubleshooting.TabIndex = 0;
			this.groupBoxTroubleshooting.TabStop = false;
			this.groupBoxTroubleshooting.Text = "Troubleshooting";

			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(414, 377);
			this.Controls.Add(this.groupBoxTroubleshooting);
			this.Controls.Add(this.radioButtonLater);
			this.Controls.Add(this.radioButtonUpload);
			this.Controls.Add(this.radioButtonOnline);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.labelFeature);
			this.Controls.Add(this.buttonActivate);
			this.Controls.Add(this.labelActivationCodeMask);
			this.Controls.Add(this.buttonQuit);
			this.Controls.Add(this.buttonDeactivate);
			this.Controls.Add(this.labelActivationCode);
			this.Controls.Add(this.textBoxActivationCode);
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.labelCompany);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxEmail);
			this.Controls.Add(this.textBoxCompany);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelTitle);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Dialog";
			this.ShowIcon = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "GalleVan Software Activation";
			this.FormClosed += new FormClosedEventHandler(this.Dialog_FormClosed);
			this.groupBoxTroubleshooting.ResumeLayout(false);
			this.groupBoxTroubleshooting.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Name, e-mail, code and the three radio buttons all route to OnAnyUpdate, so any state it
		/// recomputes stays in step with every input that matters.
		/// </summary>
		private void textBoxName_TextChanged(object sender, EventArgs e)
		{
			OnAnyUpdate();
		}

		/// <summary>
		/// Organization is optional and does not call OnAnyUpdate, so editing it never changes that
		/// state.
		/// </summary>
		private void textBoxCompany_TextChanged(object sender, EventArgs e)
		{
		}

		private void textBoxEmail_TextChanged(object sender, EventArgs e)
		{
			OnAnyUpdate();
		}

		private void textBoxActivationCode_TextChanged(object sender, EventArgs e)
		{
			OnAnyUpdate();
		}

		/// <summary>
		/// The button carries DialogResult.OK, so m_return, not the form result, is what reports
		/// the cancel to the caller.
		/// </summary>
		private unsafe void buttonQuit_Click(object sender, EventArgs e)
		{
			OnAnyUpdate();
			// OnAnyUpdate runs first so the cached licence is saved from the current field values.
			Module1.SaveCachedLicense(m_uinfo, 0L);
			m_return = ActivationReturnValue.Cancel;
		}

		private void Dialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Only a title-bar or Alt+F4 close is forced to Cancel; a programmatic close keeps
			// whatever m_return already holds.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				m_return = ActivationReturnValue.Cancel;
			}
		}

		/// <summary>
		/// CheckedChanged fires on both the button being cleared and the one being set, so a switch
		/// calls OnAnyUpdate twice.
		/// </summary>
		private void radioButtonOnline_CheckedChanged(object sender, EventArgs e)
		{
			OnAnyUpdate();
		}

		private void radioButtonUpload_CheckedChanged(object sender, EventArgs e)
		{
			OnAnyUpdate();
		}

		private void radioButtonLater_CheckedChanged(object sender, EventArgs e)
		{
			OnAnyUpdate();
		}

		private void linkLabelPE_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The link's own text is used as the address, so editing the label text also changes
			// where the link leads.
			Module1.ShowWebPage(linkLabelPE.Text, true);
		}
	}
}
