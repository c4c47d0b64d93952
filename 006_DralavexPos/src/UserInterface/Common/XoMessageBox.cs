using System;
using System.Windows.Forms;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// A modal message about a failure the user can act on, such as a plug-in that cannot load.
    /// </summary>
    public static class XoMessageBox
    {
        /// <summary>
        /// e is the failure the message tells of; only the message is shown.
        /// </summary>
        public static void Show(string caption, string message, Exception e)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
