/*
 * Builds and drives the application's pop-out launch menu and handles the commands chosen from it.
 * A single shared instance owns one LaunchForm. PopulateLaunchMenu fills that form with fixed
 * items for actions, configuration, help and exit, and merges in caller-supplied entries by their
 * location. OnLaunchMenuButtonClicked anchors the form to the chosen screen's working area and
 * expands it. Each item's handler then opens a dialog, a document or a shutdown, and writes
 * accepted changes back to the application configuration or the user manager.
 */
using System;
using System.Collections;

using System.Diagnostics;

using System.Windows.Forms;
using System.Threading;
using System.Drawing;

using Dralavex.Utillities.LaunchMenu;

using Dralavex.Pos.Interfaces.Unit;

using Dralavex.Utillities.ApplicationBar;

using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.UserInterface.Common;


using Dralavex.Pos.Application.Configuration.General;
using Dralavex.Pos.Application.Configuration.UserManagement;
using Dralavex.Pos.Application.Configurations;

using Dralavex.Pos.Application.Enumerations;

using Dralavex.Pos.Application.UI.Forms.Setup;

namespace Dralavex.Pos.Application.Forms
{
    /// <summary>
    /// Singleton reached through Instance; the constructor is private, so the static constructor
    /// creates the only instance.
    /// </summary>
    public class LaunchMenuManager
    {
        private static LaunchMenuManager instance;
        /// <summary>
        /// The one launch form reused for every expansion; repopulating it clears and refills it
        /// rather than replacing it.
        /// </summary>
        private LaunchForm launchMenu;
        /// <summary>
        /// Raw monitor index; it can fall out of range if monitors are removed after it was set, so
        /// the ScreenIndex getter checks it again.
        /// </summary>
        private int screenIndex;
        /// <summary>
        /// Plain flag held only in this object; the user list dialog reads and writes the
        /// configuration's logon setting instead.
        /// </summary>
        private bool m_bAutoUserLogon;

        public static LaunchMenuManager Instance
        {
            get { return LaunchMenuManager.instance; }
        }

        static LaunchMenuManager()
        {
            instance = new LaunchMenuManager();
        }

        /// <summary>
        /// Loads the header image and the 16-pixel expandable icon from the skin before any menu
        /// items are added.
        /// </summary>
        private LaunchMenuManager()
        {
            this.launchMenu = new LaunchForm();
            this.launchMenu.Header = SkinLoader.Instance.GetImage("xo_launch_header.png");
            this.launchMenu.ExpandableIcon = SkinLoader.Instance.GetIcon("Expandable.ico", 16);
        }

        public void SetScreenIndex(int index)
        {
            this.ScreenIndex = index;
        }

        /// <summary>
        /// Clamps to a valid monitor and mirrors the result into the static LaunchForm.ScreenIndex.
        /// For example, with two monitors a value of 3 or -1 becomes 0.
        /// </summary>
        public int ScreenIndex
        {
            get
            {
                // The monitor count can shrink after the value was set, so every read re-validates
                // before the index is used in Screen.AllScreens.
                if (this.screenIndex < 0 || this.screenIndex >= Screen.AllScreens.Length)
                {
                    this.screenIndex = 0;
                }

                LaunchForm.ScreenIndex = this.screenIndex;

                return this.screenIndex;
            }

            set
            {
                if (value < 0 || value >= Screen.AllScreens.Length)
                {
                    this.screenIndex = 0;
                }
                else
                {
                    this.screenIndex = value;
                }

                LaunchForm.ScreenIndex = this.screenIndex;
            }
        }

        public bool AutoUserLogon
        {
            get
            {
                return (this.m_bAutoUserLogon);
            }

            set
            {
                this.m_bAutoUserLogon = value;
            }
        }

        /// <summary>
        /// Picks the left edge of the chosen screen's working area and its top or bottom depending
        /// on DockAtTop, so the menu opens next to the docked bar.
        /// </summary>
        public void OnLaunchMenuButtonClicked(object sender, EventArgs e)
        {
            Control control = (Control)sender;

            if (Application.Instance.ApplicationConfiguration.DockAtTop)
            {
                this.launchMenu.PlaceFromTop = true;
                this.launchMenu.OffsetPoint = new Point(Screen.AllScreens[this.ScreenIndex].WorkingArea.Left, Screen.AllScreens[this.ScreenIndex].WorkingArea.Top);
            }
            else
            {
                this.launchMenu.PlaceFromTop = false;
                this.launchMenu.OffsetPoint = new Point(Screen.AllScreens[this.ScreenIndex].WorkingArea.Left, Screen.AllScreens[this.ScreenIndex].WorkingArea.Bottom);
            }

            this.launchMenu.Expand();
        }

        /// <summary>
        /// Recreates the form with its skin images if it is missing, then fills it.
        /// </summary>
        public void SetupLaunchMenu(MenuEntry[] windowEntries)
        {
            if (this.launchMenu == null)
            {
                this.launchMenu = new LaunchForm();
                this.launchMenu.Header = SkinLoader.Instance.GetImage("xo_launch_header.png");
                this.launchMenu.ExpandableIcon = SkinLoader.Instance.GetIcon("Expandable.ico", 16);
            }

            this.PopulateLaunchMenu(windowEntries);
        }

        /// <summary>
        /// Clears the form first so repeated calls do not duplicate items. Fixed items come before
        /// caller entries in each group. Entries whose Location matches none of the four cases are
        /// dropped, because the switch has no default.
        /// </summary>
        public void PopulateLaunchMenu(MenuEntry[] windowEntries)
        {
            this.launchMenu.Clear();

            ArrayList actionEntries = new ArrayList();
            actionEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_CHANGE_USER, new EventHandler(OnChangeUser)));
            actionEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_MANAGE_USERS, new EventHandler(OnShowUserListForm)));

            ArrayList configurationEntries = new ArrayList();
            configurationEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_GENERAL_CONFIGURATION, new EventHandler(OnShowGeneralConfiguration)));
            configurationEntries.Add(new LaunchItem("Setup navigation", new EventHandler(OnShowSetupNavigation)));
            configurationEntries.Add(new LaunchItem(Strings.STR_SAVE, new EventHandler(OnSaveAllSettings)));

            ArrayList windowsEntries = new ArrayList();

            ArrayList helpEntries = new ArrayList();

            helpEntries.Add(new LaunchItem("www.vendor-support.example", "www.vendor-support.example"));

            ArrayList quickGuideEntries = new ArrayList();
            quickGuideEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_QG_DK, new EventHandler(OnShowLocalizedPOSQuickGuide)));
            quickGuideEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_QG_DE, new EventHandler(OnShowLocalizedPOSQuickGuide)));
            quickGuideEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_QG_UK, new EventHandler(OnShowLocalizedPOSQuickGuide)));
            quickGuideEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_QG_FR, new EventHandler(OnShowLocalizedPOSQuickGuide)));
            // A null handler with child items makes this a submenu of the four language guides.
            helpEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_QUICK_GUIDE, null, (LaunchItem[])quickGuideEntries.ToArray(typeof(LaunchItem))));

            // Caller entries are appended after the built-in items of the same group, so the
            // Actions group always starts with change user and manage users.
            foreach (MenuEntry me in windowEntries)
            {
                switch (me.Location)
                {
                    case MenuEntryLocation.ActionMenu:
                        actionEntries.Add(new LaunchItem(me.Text, me.EventHandler));
                        break;
                    case MenuEntryLocation.ConfigurationMenu:
                        configurationEntries.Add(new LaunchItem(me.Text, me.EventHandler));
                        break;
                    case MenuEntryLocation.WindowsMenu:
                        windowsEntries.Add(new LaunchItem(me.Text, me.EventHandler));
                        break;
                    case MenuEntryLocation.HelpMenu:
                        helpEntries.Add(new LaunchItem(me.Text, me.EventHandler));
                        break;
                }
            }

            // Added after the loop so About stays the last help item, below any caller help
            // entries.
            helpEntries.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_ABOUT, new EventHandler(OnShowAboutBox)));

            LaunchItem actionRootEntry = new LaunchItem(Strings.STR_LAUNCH_MENU_ACTIONS, (LaunchItem[])actionEntries.ToArray(typeof(LaunchItem)));
            LaunchItem configurationRootEntry = new LaunchItem(Strings.STR_LAUNCH_MENU_CONFIGURATION, (LaunchItem[])configurationEntries.ToArray(typeof(LaunchItem)));
            // The Windows group is added even when no caller entry targets it, and then has no
            // children.
            LaunchItem windowsRootEntry = new LaunchItem(Strings.STR_LAUNCH_MENU_WINDOWS, (LaunchItem[])windowsEntries.ToArray(typeof(LaunchItem)));
            LaunchItem helpRootEntry = new LaunchItem(Strings.STR_LAUNCH_MENU_HELP, (LaunchItem[])helpEntries.ToArray(typeof(LaunchItem)));

            this.launchMenu.Add(actionRootEntry);
            this.launchMenu.Add(configurationRootEntry);
            this.launchMenu.Add(windowsRootEntry);
            this.launchMenu.Add(helpRootEntry);
            // Exit is a top-level item placed after the four group roots.
            this.launchMenu.Add(new LaunchItem(Strings.STR_LAUNCH_MENU_EXIT, new EventHandler(OnExit)));
        }
        private void OnExit(object sender, EventArgs e)
        {
            Application.Instance.Shutdown();
        }

        private void OnShowAboutBox(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.Show();
        }

        /// <summary>
        /// Shared handler for all four guide items. It finds the language from the position of the
        /// selected item among its siblings, then opens the matching PDF from the Documents folder.
        /// </summary>
        private void OnShowLocalizedPOSQuickGuide(object sender, EventArgs e)
        {
            string strPathToPOSQuickGuide;
            strPathToPOSQuickGuide = Environment.CurrentDirectory;
            // Takes the parent of the working directory, so a working directory such as
            // "C:\App\bin" gives "C:\App" and then "C:\App\Documents"; this assumes the process
            // was started from a folder directly under the install root.
            strPathToPOSQuickGuide = System.IO.Path.GetDirectoryName(strPathToPOSQuickGuide);
            strPathToPOSQuickGuide = strPathToPOSQuickGuide + "\\Documents";

            // Used when no sibling reports being selected.
            Languages e_Languages = Languages.LANG_UK;

            for (int i = 0; i < ((LaunchItem)sender).Parent.ItemList.Count; i++)
            {
                if (((LaunchItem)((LaunchItem)sender).Parent.ItemList[i]).IsSelected)
                {
                    try
                    {
                        // The item index is cast straight to Languages. Item order in
                        // PopulateLaunchMenu (DK, DE, UK, FR) must therefore match the numeric
                        // values of the enum members with the same names, or the wrong guide
                        // opens.
                        e_Languages = (Languages)i;
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        continue;
                    }
                    break;
                }
            }

            switch (e_Languages)
            {
                case Languages.LANG_DK:
                    strPathToPOSQuickGuide = strPathToPOSQuickGuide + "\\YB-443 User_Guide_XO_Smart Link ver 3.50 DK.pdf";
                    break;
                case Languages.LANG_DE:
                    strPathToPOSQuickGuide = strPathToPOSQuickGuide + "\\YB-442 User_Guide_XO_Smart Link ver 3.50 DE.pdf";
                    break;
                case Languages.LANG_UK:
                    strPathToPOSQuickGuide = strPathToPOSQuickGuide + "\\YB-440 User_Guide_XO_Smart Link ver 3.50 UK.pdf";
                    break;
                case Languages.LANG_FR:
                    strPathToPOSQuickGuide = strPathToPOSQuickGuide + "\\YB-441 User_Guide_XO_Smart Link ver 3.50 FR.pdf";
                    break;
            }

            // The file is opened through the shell's default handler for PDFs. Failures such as a
            // missing file are swallowed, so the click simply does nothing.
            try
            {
                Process newprocess = new Process();
                ProcessStartInfo newprocessinfo = new ProcessStartInfo(strPathToPOSQuickGuide);
                newprocess.StartInfo = newprocessinfo;
                newprocess.Start();
            }
            catch (Exception)
            {
            }
            
        }


        /// <summary>
        /// Assigns the current user back to itself. Any effect comes from the CurrentUser setter,
        /// since the value passed is unchanged.
        /// </summary>
        private void OnSaveAllSettings(object sender, EventArgs e)
        {
            UserManager.Instance.CurrentUser = UserManager.Instance.CurrentUser;
        }

        /// <summary>
        /// Modal, so the menu handler does not return until the navigation setup window closes.
        /// </summary>
        private void OnShowSetupNavigation(object sender, EventArgs e)
        {
            SetupNavigationForm snf = new SetupNavigationForm();
            snf.ShowDialog();
        }

        /// <summary>
        /// The dialog edits a clone of the configuration, so Cancel leaves the live settings
        /// untouched.
        /// </summary>
        private void OnShowGeneralConfiguration(object sender, EventArgs e)
        {
            GeneralConfigurationForm configurationForm = new GeneralConfigurationForm();
            configurationForm.ApplicationConfiguration = (ApplicationConfiguration)Application.Instance.ApplicationConfiguration.Clone();
            configurationForm.XO4Unit = Application.Instance.UnitProfile;

            // Only on OK: the edited copy replaces the live configuration, the bar's room name is
            // refreshed, and the settings are stored before culture and priority are applied.
            if (configurationForm.ShowDialog() == DialogResult.OK)
            {
                Application.Instance.ApplicationConfiguration = configurationForm.ApplicationConfiguration;
                Application.Instance.XoBar.RoomName = configurationForm.ApplicationConfiguration.RoomName;
                Application.Instance.ApplicationConfiguration.Store();

                // Only the UI culture of the current thread changes; text already shown stays as
                // it was.
                if (Application.Instance.ApplicationConfiguration.CurrentCulture != Thread.CurrentThread.CurrentUICulture)
                {
                    Thread.CurrentThread.CurrentUICulture = Application.Instance.ApplicationConfiguration.CurrentCulture;
                }

                // Priority is changed only when the process is not already at the wanted class,
                // High or Normal.
                if (Application.Instance.ApplicationConfiguration.RunAtHighPriority)
                {
                    if (Process.GetCurrentProcess().PriorityClass != ProcessPriorityClass.High)
                    {
                        Application.Instance.SetProcessPriority(true);
                    }
                }
                else
                {
                    if (Process.GetCurrentProcess().PriorityClass != ProcessPriorityClass.Normal)
                    {
                        Application.Instance.SetProcessPriority(false);
                    }
                }

                // Checked after storing, so the new settings are saved before the message box and
                // shutdown.
                if (configurationForm.RestartRequired)
                {
                    MessageBox.Show(Strings.STR_CHANGES_REQUIRES_RESTART);
                    Application.Instance.Shutdown();
                }
            }
        }

        /// <summary>
        /// The auto-logon flag is written back and stored however the dialog was closed, because
        /// the ShowDialog result is not checked.
        /// </summary>
        private void OnShowUserListForm(object sender, EventArgs e)
        {
            UserListForm userListForm = new UserListForm();
            userListForm.Users = UserManager.Instance.Users;
            userListForm.AutoUserLogon = Application.Instance.ApplicationConfiguration.AutomaticallyLogonLastUser;
            userListForm.ShowDialog();
       
            Application.Instance.ApplicationConfiguration.AutomaticallyLogonLastUser = userListForm.AutoUserLogon;
            Application.Instance.ApplicationConfiguration.Store();

        }

        /// <summary>
        /// The current user changes only when the dialog returns OK; cancelling keeps the existing
        /// user.
        /// </summary>
        private void OnChangeUser(object sender, EventArgs e)
        {
            ChangeUserForm cuf = new ChangeUserForm();
            cuf.Users = UserManager.Instance.Users;

            if (cuf.ShowDialog() == DialogResult.OK)
            {
                UserManager.Instance.CurrentUser = cuf.SelectedUser;
            }
        }
    }
}
