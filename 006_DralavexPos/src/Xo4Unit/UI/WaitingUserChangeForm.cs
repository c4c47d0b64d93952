using System;
using System.Windows.Forms;

namespace Dralavex.Pos.Xo4Unit.UI
{
    /// <summary>
    /// Form the unit holds while a user change is under way; TimeElapsed tells the unit to accept
    /// input again. Nothing creates it yet.
    /// </summary>
    public class WaitingUserChangeForm : Form
    {
        public event EventHandler TimeElapsed;
    }
}
