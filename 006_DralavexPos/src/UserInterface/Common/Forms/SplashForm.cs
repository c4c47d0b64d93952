using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Dralavex.Pos.UserInterface.Common.Forms
{
    /// <summary>
    /// The logo shown for a moment while the program starts. It runs before the configuration and
    /// the skin are loaded, so it uses nothing but the shared logo image.
    /// </summary>
    public class SplashForm : Form
    {
        private const int SHOW_MILLISECONDS = 1000;

        private SplashForm()
        {
            Image logo = SkinLoader.Instance.GetImage("logo.png");

            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackgroundImage = logo;
            ClientSize = logo.Size;
        }

        /// <summary>
        /// Shows the splash, waits about a second and closes it again.
        /// </summary>
        public static void ShowAndClose()
        {
            using (SplashForm form = new SplashForm())
            {
                form.Show();
                form.Refresh();
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(SHOW_MILLISECONDS);
                form.Close();
            }
        }
    }
}
