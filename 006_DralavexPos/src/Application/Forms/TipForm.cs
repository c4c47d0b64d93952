/*
 * Modal tip dialog: ShowTip sets the caption and text, waits until the dialog closes and reports
 * the check box state as whether to show the tip again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Pos.Application.Forms
{
    /// <summary>
    /// A tip with a "do not show this again" check box.
    /// </summary>
    public class TipForm : Form
    {
        private Label lblText;
        private CheckBox checkDoNotShowAgain;
        private Button btnOk;

        public TipForm()
        {
            InitializeComponent();
            checkDoNotShowAgain.Text = Dralavex.Pos.Application.Localization.Strings.STR_DO_NOT_SHOW_THIS_WINDOW_AGAIN;
            btnOk.Text = Dralavex.Pos.Application.Localization.Strings.STR_FORM_BTN_OK;
        }

        /// <summary>
        /// Shows the tip modally and returns whether it should be shown again, that is, false
        /// when the user ticked "do not show this again".
        /// </summary>
        public static bool ShowTip(string caption, string text)
        {
            using (TipForm tipForm = new TipForm())
            {
                tipForm.Text = caption;
                tipForm.lblText.Text = text;
                tipForm.ShowDialog();
                // Read after ShowDialog returns but before the using block disposes the form; OK,
                // Escape and the title-bar close all lead here, so the box state is reported
                // whichever way the dialog closed.
                return !tipForm.checkDoNotShowAgain.Checked;
            }
        }

        private void InitializeComponent()
        {
            this.lblText = new Label();
            this.checkDoNotShowAgain = new CheckBox();
            this.btnOk = new Button();
            this.SuspendLayout();
            //
            // lblText
            //
            this.lblText.Location = new Point(12, 12);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(328, 64);
            this.lblText.TabIndex = 0;
            //
            // checkDoNotShowAgain
            //
            this.checkDoNotShowAgain.AutoSize = true;
            this.checkDoNotShowAgain.Location = new Point(12, 88);
            this.checkDoNotShowAgain.Name = "checkDoNotShowAgain";
            this.checkDoNotShowAgain.TabIndex = 1;
            this.checkDoNotShowAgain.Text = "Do not show this again";
            this.checkDoNotShowAgain.UseVisualStyleBackColor = true;
            //
            // btnOk
            //
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(265, 112);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            //
            // TipForm
            //
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(352, 147);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.checkDoNotShowAgain);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TipForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
