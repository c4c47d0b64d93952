using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.Application.Configuration.General
{
    /// <summary>
    /// Edits the application configuration it is given (the caller passes a clone) and the
    /// start-with-Windows task. The configuration is written only on OK.
    /// </summary>
    public class GeneralConfigurationForm : Form
    {
        private static readonly string[] CultureNames = { "en-US", "en-GB", "da-DK", "de-DE", "fr-FR" };

        private ApplicationConfiguration applicationConfiguration;
        private Dralavex.Pos.Xo4Unit.Xo4Unit xo4Unit;
        private bool restartRequired;
        private bool autoStartUpEnabled;

        private Label lblRoomName;
        private TextBox txtRoomName;
        private Label lblCulture;
        private ComboBox cbCulture;
        private Label lblSkin;
        private ComboBox cbSkin;
        private CheckBox checkRunAtHighPriority;
        private CheckBox checkAutoReconnect;
        private CheckBox checkShowSetupConnection;
        private CheckBox checkAdministratorPriviledges;
        private CheckBox checkShowTips;
        private CheckBox checkSuppressDescriptorXmlErrors;
        private CheckBox checkAutoStartUp;
        private Label lblStatistics;
        private Button btnOk;
        private Button btnCancel;

        public GeneralConfigurationForm()
        {
            InitializeComponent();
            this.Text = Dralavex.Pos.Application.Localization.Strings.STR_LAUNCH_MENU_GENERAL_CONFIGURATION.TrimEnd('.');
            btnOk.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_OK;
            btnCancel.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CANCEL;
            // Index 0 is Green and 1 is Grey (an aliased enum value would not show one fixed name).
            cbSkin.Items.Add("Green");
            cbSkin.Items.Add("Grey");
        }

        /// <summary>
        /// The configuration shown by the form; on OK it holds the edited values.
        /// </summary>
        public ApplicationConfiguration ApplicationConfiguration
        {
            get { return applicationConfiguration; }
            set
            {
                applicationConfiguration = value;

                txtRoomName.Text = applicationConfiguration.RoomName;

                cbCulture.Items.Clear();
                cbCulture.Items.Add(applicationConfiguration.CurrentCulture);
                foreach (string cultureName in CultureNames)
                {
                    if (cultureName != applicationConfiguration.CurrentCulture.Name)
                    {
                        cbCulture.Items.Add(new CultureInfo(cultureName));
                    }
                }
                cbCulture.SelectedIndex = 0;

                cbSkin.SelectedIndex = (applicationConfiguration.Skin == Skin.Grey) ? 1 : 0;

                checkRunAtHighPriority.Checked = applicationConfiguration.RunAtHighPriority;
                checkAutoReconnect.Checked = applicationConfiguration.AutoReconnectEnabled;
                checkShowSetupConnection.Checked = applicationConfiguration.ShowSetupConnectionWindowAtStartUp;
                checkAdministratorPriviledges.Checked = applicationConfiguration.CheckForAdministratorPriviledgesAtStartUp;
                checkShowTips.Checked = applicationConfiguration.ShowTipRememberToRestartToSaveChanges;
                checkSuppressDescriptorXmlErrors.Checked = applicationConfiguration.SuppressDescriptorXmlErrors;
            }
        }

        /// <summary>
        /// The unit whose connection statistics are shown.
        /// </summary>
        public Dralavex.Pos.Xo4Unit.Xo4Unit XO4Unit
        {
            set { xo4Unit = value; }
        }

        /// <summary>
        /// True after OK when a changed setting takes effect only after a restart (the skin).
        /// </summary>
        public bool RestartRequired
        {
            get { return restartRequired; }
        }

        protected override void OnLoad(EventArgs e)
        {
            autoStartUpEnabled = AutoStartUp.IsEnabled;
            checkAutoStartUp.Checked = autoStartUpEnabled;

            if (xo4Unit != null && xo4Unit.CommLayer != null)
            {
                UInt64 received = 0, receiveErrors = 0, sent = 0, sendErrors = 0, keepAlive = 0;
                xo4Unit.GetConnectionStatistics(ref received, ref receiveErrors, ref sent, ref sendErrors, ref keepAlive);
                lblStatistics.Text = String.Format(
                    "Packets received: {0}, errors: {1}\nPackets sent: {2}, corrections: {3}, keep-alive: {4}",
                    received, receiveErrors, sent, sendErrors, keepAlive);
            }
            base.OnLoad(e);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Skin skin = (cbSkin.SelectedIndex == 1) ? Skin.Grey : Skin.Green;
            // Skin images are loaded when the windows are built, so a new skin needs a restart.
            restartRequired = (skin != applicationConfiguration.Skin);

            applicationConfiguration.RoomName = txtRoomName.Text;
            applicationConfiguration.CurrentCulture = (CultureInfo)cbCulture.SelectedItem;
            applicationConfiguration.Skin = skin;
            applicationConfiguration.RunAtHighPriority = checkRunAtHighPriority.Checked;
            applicationConfiguration.AutoReconnectEnabled = checkAutoReconnect.Checked;
            applicationConfiguration.ShowSetupConnectionWindowAtStartUp = checkShowSetupConnection.Checked;
            applicationConfiguration.CheckForAdministratorPriviledgesAtStartUp = checkAdministratorPriviledges.Checked;
            applicationConfiguration.ShowTipRememberToRestartToSaveChanges = checkShowTips.Checked;
            applicationConfiguration.SuppressDescriptorXmlErrors = checkSuppressDescriptorXmlErrors.Checked;

            // The start-up task is a system setting, not part of the configuration.
            if (checkAutoStartUp.Checked != autoStartUpEnabled)
            {
                if (checkAutoStartUp.Checked)
                {
                    AutoStartUp.Enable();
                }
                else
                {
                    AutoStartUp.Disable();
                }
            }

            DialogResult = DialogResult.OK;
        }

        private CheckBox NewCheckBox(string name, string text, int top, int tabIndex)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.AutoSize = true;
            checkBox.Location = new Point(12, top);
            checkBox.Name = name;
            checkBox.TabIndex = tabIndex;
            checkBox.Text = text;
            checkBox.UseVisualStyleBackColor = true;
            this.Controls.Add(checkBox);
            return checkBox;
        }

        private void InitializeComponent()
        {
            this.lblRoomName = new Label();
            this.txtRoomName = new TextBox();
            this.lblCulture = new Label();
            this.cbCulture = new ComboBox();
            this.lblSkin = new Label();
            this.cbSkin = new ComboBox();
            this.lblStatistics = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // lblRoomName
            //
            this.lblRoomName.AutoSize = true;
            this.lblRoomName.Location = new Point(12, 15);
            this.lblRoomName.Name = "lblRoomName";
            this.lblRoomName.Text = "&Room name:";
            //
            // txtRoomName
            //
            this.txtRoomName.Location = new Point(120, 12);
            this.txtRoomName.Name = "txtRoomName";
            this.txtRoomName.Size = new Size(220, 20);
            this.txtRoomName.TabIndex = 0;
            //
            // lblCulture
            //
            this.lblCulture.AutoSize = true;
            this.lblCulture.Location = new Point(12, 43);
            this.lblCulture.Name = "lblCulture";
            this.lblCulture.Text = "&Language:";
            //
            // cbCulture
            //
            this.cbCulture.DisplayMember = "DisplayName";
            this.cbCulture.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCulture.Location = new Point(120, 40);
            this.cbCulture.Name = "cbCulture";
            this.cbCulture.Size = new Size(220, 21);
            this.cbCulture.TabIndex = 1;
            //
            // lblSkin
            //
            this.lblSkin.AutoSize = true;
            this.lblSkin.Location = new Point(12, 71);
            this.lblSkin.Name = "lblSkin";
            this.lblSkin.Text = "&Skin:";
            //
            // cbSkin
            //
            this.cbSkin.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSkin.Location = new Point(120, 68);
            this.cbSkin.Name = "cbSkin";
            this.cbSkin.Size = new Size(220, 21);
            this.cbSkin.TabIndex = 2;
            //
            // check boxes
            //
            this.checkRunAtHighPriority = NewCheckBox("checkRunAtHighPriority", "Run at &high priority", 100, 3);
            this.checkAutoReconnect = NewCheckBox("checkAutoReconnect", "Reconnect &automatically when the connection is lost", 124, 4);
            this.checkShowSetupConnection = NewCheckBox("checkShowSetupConnection", "Show the connection set-up at start-up", 148, 5);
            this.checkAdministratorPriviledges = NewCheckBox("checkAdministratorPriviledges", "Check for administrator privileges at start-up", 172, 6);
            this.checkShowTips = NewCheckBox("checkShowTips", "Show &tips", 196, 7);
            this.checkSuppressDescriptorXmlErrors = NewCheckBox("checkSuppressDescriptorXmlErrors", "Suppress errors in plug-in descriptors", 220, 8);
            this.checkAutoStartUp = NewCheckBox("checkAutoStartUp", "Start with &Windows", 244, 9);
            //
            // lblStatistics
            //
            this.lblStatistics.Location = new Point(12, 272);
            this.lblStatistics.Name = "lblStatistics";
            this.lblStatistics.Size = new Size(328, 30);
            //
            // btnOk
            //
            this.btnOk.Location = new Point(184, 310);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(265, 310);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // GeneralConfigurationForm
            //
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(352, 345);
            this.Controls.Add(this.lblRoomName);
            this.Controls.Add(this.txtRoomName);
            this.Controls.Add(this.lblCulture);
            this.Controls.Add(this.cbCulture);
            this.Controls.Add(this.lblSkin);
            this.Controls.Add(this.cbSkin);
            this.Controls.Add(this.lblStatistics);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GeneralConfigurationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "General configuration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
