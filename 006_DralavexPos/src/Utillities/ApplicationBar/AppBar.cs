using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Utillities.ApplicationBar
{
    /// <summary>
    /// A window that docks at the top or bottom edge of the working area of one screen, spanning its
    /// width at the height of IdealSize. Reserving that edge of the desktop belongs to the Windows
    /// shell, which is not available here, so registering places the bar and reserves nothing.
    /// </summary>
    public class AppBar : Form
    {
        private AppBarDockStyle appBarDock;
        private Size idealSize;
        private int screenIndex;

        public AppBar()
        {
            StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// Takes effect at the next registration or position refresh.
        /// </summary>
        public AppBarDockStyle AppBarDock
        {
            get { return appBarDock; }
            set { appBarDock = value; }
        }

        public Size IdealSize
        {
            get { return idealSize; }
            set { idealSize = value; }
        }

        /// <summary>
        /// An index into Screen.AllScreens; it takes effect at the next registration or position
        /// refresh. An index of no attached screen falls back to 0, the first screen.
        /// </summary>
        public int ScreenIndex
        {
            get { return screenIndex; }
            set { screenIndex = value < 0 || value >= Screen.AllScreens.Length ? 0 : value; }
        }

        protected void RegisterAppBar()
        {
            DockBar();
        }

        /// <summary>
        /// Nothing is reserved, so there is nothing to give back; calling it again is harmless.
        /// </summary>
        protected void UnregisterAppBar()
        {
        }

        /// <summary>
        /// Docks the bar at the given edge. register asks for the bar to be registered again after
        /// it was unregistered; as registering reserves nothing here, docking is all it takes.
        /// </summary>
        protected void UpdateDockedAppBarPosition(AppBarDockStyle dock, bool register)
        {
            appBarDock = dock;
            DockBar();
        }

        public void RefreshPosition()
        {
            DockBar();
        }

        public void AppBarRePosition()
        {
            DockBar();
        }

        private void DockBar()
        {
            Rectangle area = Screen.AllScreens[screenIndex].WorkingArea;
            int top = appBarDock == AppBarDockStyle.Top ? area.Top : area.Bottom - idealSize.Height;
            Bounds = new Rectangle(area.Left, top, area.Width, idealSize.Height);
        }
    }
}
