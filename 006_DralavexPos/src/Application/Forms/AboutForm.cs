/*
 * Small fixed dialog that builds its controls, then fills the version and developer labels from
 * Version and the close caption from the localized strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Pos.Application.Forms
{
    /// <summary>
    /// Shows the program version and its developers.
    /// </summary>
    public class AboutForm : Form
    {
        private Label lblVersion;
        private Label lblDevelopers;
        private Button btnClose;

        public AboutForm()
        {
            // Must run first: it creates the labels and button that the next lines set, and its
            // "&Close" text is replaced here.
            InitializeComponent();
            lblVersion.Text = Version.VersionString;
            lblDevelopers.Text = Version.DeveloperNames;
            btnClose.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_CLOSE;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblVersion = new Label();
            this.lblDevelopers = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            //
            // lblVersion
            //
            this.lblVersion.Location = new Point(12, 12);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(268, 20);
            this.lblVersion.TabIndex = 0;
            //
            // lblDevelopers
            //
            this.lblDevelopers.Location = new Point(12, 40);
            this.lblDevelopers.Name = "lblDevelopers";
            this.lblDevelopers.Size = new Size(268, 48);
            this.lblDevelopers.TabIndex = 1;
            //
            // btnClose
            //
            this.btnClose.Location = new Point(205, 96);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            //
            // AboutForm
            //
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(292, 131);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblDevelopers);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
