using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Dralavex.Pos.Xo4Unit.UI
{
    /// <summary>
    /// Lets the user give up reconnecting: the button sets UserAbortEvent, which the comm layer's
    /// reconnect loop waits on and answers by shutting down.
    /// </summary>
    public class ReconnectForm : Form
    {
        private static ManualResetEvent userAbortEvent = new ManualResetEvent(false);

        private Label lblText;
        private Button btnAbort;

        public ReconnectForm()
        {
            this.lblText = new Label();
            this.btnAbort = new Button();
            this.SuspendLayout();
            //
            // lblText
            //
            this.lblText.Location = new Point(12, 12);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(268, 40);
            this.lblText.Text = "The connection to the unit is lost. Trying to reconnect...";
            //
            // btnAbort
            //
            this.btnAbort.Location = new Point(180, 60);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new Size(100, 23);
            this.btnAbort.Text = Dralavex.Pos.Application.Localization.Strings.STR_SHUTDOWN;
            this.btnAbort.UseVisualStyleBackColor = true;
            this.btnAbort.Click += new EventHandler(this.btnAbort_Click);
            //
            // ReconnectForm
            //
            this.ControlBox = false;
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnAbort);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ReconnectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Dralavex.Pos.Application.Localization.Strings.STR_DISCONNECTED;
            this.TopMost = true;
            this.ClientSize = new Size(292, 95);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Set once the user chooses to shut down instead of waiting for the unit.
        /// </summary>
        public static WaitHandle UserAbortEvent
        {
            get { return userAbortEvent; }
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            userAbortEvent.Set();
        }
    }
}
