using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Pos.Xo4Unit.UI
{
    /// <summary>
    /// A small "connecting" notice, shown by Start and closed by Stop around a blocking connect.
    /// </summary>
    public class WaitingConnectForm : Form
    {
        private static WaitingConnectForm instance;

        private Label lblText;

        public WaitingConnectForm()
        {
            this.lblText = new Label();
            this.SuspendLayout();
            //
            // lblText
            //
            this.lblText.Dock = DockStyle.Fill;
            this.lblText.Name = "lblText";
            this.lblText.Text = "Connecting, please wait...";
            this.lblText.TextAlign = ContentAlignment.MiddleCenter;
            //
            // WaitingConnectForm
            //
            this.ControlBox = false;
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "WaitingConnectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ClientSize = new Size(240, 60);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the notice. The caller then blocks its thread, so the form is painted here.
        /// </summary>
        public static void Start()
        {
            if (instance == null)
            {
                instance = new WaitingConnectForm();
                instance.Show();
                // Under Mono the window is mapped by the message loop, which the caller blocks.
                System.Windows.Forms.Application.DoEvents();
                instance.Refresh();
            }
        }

        public static void Stop()
        {
            if (instance != null)
            {
                instance.Close();
                instance.Dispose();
                instance = null;
            }
        }
    }
}
