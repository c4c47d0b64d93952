using System.Windows.Forms;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// A modal warning with an OK button.
    /// </summary>
    public static class WarningForm
    {
        public static void Show(string caption, string description)
        {
            MessageBox.Show(description, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
