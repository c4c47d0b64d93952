using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// A modal dialog with a caption, a description and the details of an exception (type,
    /// message, stack trace and inner exceptions). It returns when the user presses OK and never
    /// ends the process; callers that must stop do so themselves.
    /// </summary>
    public class ErrorForm : Form
    {
        private Label descriptionLabel;
        private TextBox detailsTextBox;
        private Button okButton;

        private ErrorForm(Exception e, string caption, string description)
        {
            Text = caption;
            ClientSize = new Size(480, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;

            descriptionLabel = new Label();
            descriptionLabel.Text = description;
            descriptionLabel.Location = new Point(8, 8);
            descriptionLabel.Size = new Size(464, 48);

            detailsTextBox = new TextBox();
            detailsTextBox.Multiline = true;
            detailsTextBox.ReadOnly = true;
            detailsTextBox.ScrollBars = ScrollBars.Both;
            detailsTextBox.WordWrap = false;
            detailsTextBox.Text = e == null ? "" : e.ToString().Replace("\n", Environment.NewLine);
            detailsTextBox.Location = new Point(8, 60);
            detailsTextBox.Size = new Size(464, 196);

            okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(397, 266);
            okButton.Size = new Size(75, 24);

            Controls.Add(descriptionLabel);
            Controls.Add(detailsTextBox);
            Controls.Add(okButton);
            AcceptButton = okButton;
            ActiveControl = okButton;
        }

        /// <summary>
        /// plugInError is true for errors thrown by plug-in code and false for the program's own.
        /// </summary>
        public static void Show(Exception e, bool plugInError)
        {
            Show(e, plugInError ? "Plug-in error" : "Error", e == null ? "" : e.Message, plugInError);
        }

        /// <summary>
        /// e may be null; then only the caption and the description are shown.
        /// </summary>
        public static void Show(Exception e, string caption, string description, bool plugInError)
        {
            using (ErrorForm form = new ErrorForm(e, caption, description))
            {
                form.ShowDialog();
            }
        }
    }
}
