/*
 * Starts and runs the point-of-sale desktop front end as a single process-wide object, and
 * coordinates the unit, the plug-in system controller, the user manager and the docked bar. The
 * constructor sets up the plug-in loader, splash screen, tray icon, data directory, configuration,
 * culture and unit connection, creates the bar, subscribes to controller and user-manager events,
 * and exposes the settings and GUI services. It then logs a user on and runs the Windows Forms
 * message loop on the same thread. A user change passes first through OnBeforeCurrentUserChanged,
 * which stores and unloads, and then through OnCurrentUserChanged, which applies per-user settings
 * and initializes the system controller. Tray-menu changes to bar position, screen and auto-hide
 * all go through the ApplicationConfiguration setter, which applies them to the bar and unit and
 * persists them.
 */
using System;
using Dralavex.Pos.Application.Configuration.UserManagement;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Forms;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.Application.Persistence;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.PlugInManager.Core;
using Dralavex.Pos.PlugIns.Timing;
using Dralavex.Pos.Services.Settings;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.UserInterface.Common;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;
using Dralavex.Pos.Xo4Unit;
using Dralavex.Pos.Services.UserManagement.Interface;
using System.Xml.Schema;
using System.Collections.Generic;
using Dralavex.Pos.Xo4Unit.Layers;
using Dralavex.Pos.Services.Gui;
using Dralavex.Pos.UserInterface.Common.Forms;

namespace Dralavex.Pos.Application
{
    /// <summary>
    /// Only one instance may exist per process, and the constructor enforces this. Because the
    /// constructor itself runs the message loop, it does not return while the application is
    /// running.
    /// </summary>
    public class Application
    {
        // service manager must be created before unit base within the constructor
        private ServiceManager serviceManager = new ServiceManager();

        /// <summary>
        /// Set as the first step of the constructor, so Instance is already usable by code called
        /// during startup. It stays null before construction.
        /// </summary>
        private static Application instance = null;
        /// <summary>
        /// Folder under the common application data path, created by the constructor if it is
        /// missing. It roots the PersistenceManager and is returned by GetSetting for
        /// "DATA_DIRECTORY".
        /// </summary>
        private string dataDirectory;
        private ApplicationConfiguration applicationConfiguration;
        private PersistenceManager persistenceManager;
        /// <summary>
        /// Created in SetupDefaultUnitProfile. It stays null if construction there throws, which is
        /// why the state and input handlers check it before use.
        /// </summary>
        private Xo4Unit.Xo4Unit unitBase;

        /// <summary>
        /// Created only after the unit has connected. The ApplicationConfiguration setter and the
        /// Update* methods dereference it, so they must not run before the constructor has created
        /// it.
        /// </summary>
        private XoBar bar;

        private SkinLoader skinLoader = SkinLoader.Instance;

        private AutoResetEvent userChangeEvt = new AutoResetEvent(true);
        private Mutex userChangeMutex = new Mutex(true);

        /// <summary>
        /// Created before the configuration is loaded. For this reason every tray-menu handler
        /// first checks ApplicationConfigurationLoaded.
        /// </summary>
        private NotifyIcon XoBarNotifyIcon;

        private ContextMenu NotifyIconContextMenu;
        private MenuItem NotifyIconCM_ShutDown;

        /// <summary>
        /// Radio items that mirror DockAtTop: Bottom is checked when it is false and Top when it is
        /// true.
        /// </summary>
        private MenuItem NotifyIconCM_BottomScreen;
        private MenuItem NotifyIconCM_TopScreen;

        /// <summary>
        /// Four screen items whose Tag holds the screen index 0 to 3. A screen beyond the fourth
        /// cannot be chosen from this menu.
        /// </summary>
        private MenuItem NotifyIconCM_Screen_0;
        private MenuItem NotifyIconCM_Screen_1;
        private MenuItem NotifyIconCM_Screen_2;
        private MenuItem NotifyIconCM_Screen_3;

        private MenuItem NotifyIconCM_HideXoBar;
        private MenuItem NotifyIconCM_HideScreenGuides;
        private MenuItem NotifyIconCM_RepositionScreenGuies;

        private SettingsService settingsService;
        private GuiService guiService;

        /// <summary>
        /// Set by Shutdown before it raises the before-change handler, so that handler stores the
        /// user but skips unloading plug-ins and the unit.
        /// </summary>
        bool shuttingDown = false;

        /// <summary>
        /// Each screen's WorkingArea, captured at startup before the bar is shown and docked.
        /// GetSetting returns it for "ORIGINAL_WORKING_AREA_SIZE". Its length is the screen count
        /// at startup.
        /// </summary>
        private Rectangle[] originalWorkingAreaSize;

        // Used to detect change of screen index to display guide before moving xobar
        private bool screenIndexChangeDetected = false;

        /// <summary>
        /// Held only for the Assemblies property; nothing else in this class reads it.
        /// </summary>
        private System.Reflection.Assembly[] assemblies;

        /// <summary>
        /// Returns null until the constructor has run.
        /// </summary>
        public static Application Instance
        {
            get
            {
                return instance;
            }
        }

        public string DataDirectory
        {
            get
            {
                return dataDirectory;
            }
        }

        public Xo4Unit.Xo4Unit UnitProfile
        {
            get
            {
                return unitBase;
            }
        }

        public ServiceManager ServiceManager
        {
            get
            {
                return serviceManager;
            }
        }

        public PersistenceManager PersistenceManager
        {
            get
            {
                return persistenceManager;
            }
        }


        /// <summary>
        /// Assigning this property, even the same object again as the tray handlers do, re-applies
        /// every bar setting and persists the configuration.
        /// </summary>
        public ApplicationConfiguration ApplicationConfiguration
        {
            get
            {
                return applicationConfiguration;
            }

            set
            {
                // The steps run in a fixed order: hide style, dock edge, screen index (which may
                // raise the change flag), position, unit settings, store, reposition, then the
                // guides.
                applicationConfiguration = value;
                // Set the hide flag for appbar
                UpdateApplicationBarHide();

                // Set the toplevel flag for appbar
                UpdateApplicationBarDockstyle();

                // Should the appbar move to another screen
                UpdateApplicationBarScreenIndex();
                // Set new appbar position.
                if (!applicationConfiguration.HideXoBarWhenInactive)
                {
                    // Explicit positioning is skipped while the bar auto-hides, because it then
                    // floats instead of docking.
                    bar.RefreshPosition();
                }

                // Lets the unit pick up the changed configuration values.
                unitBase.UpdateSettings();

                // Store the configuration in the registry
                applicationConfiguration.Store();

                // Re-docks the bar after the dock edge or screen may have changed.
                bar.AppBarRePosition();

                // The flag was raised by UpdateApplicationBarScreenIndex earlier in this setter.
                // Resetting it means later assignments reposition the guides only if the index
                // changes again.
                if (screenIndexChangeDetected)
                {
                    Perform_RepositionScreenGuides();
                    screenIndexChangeDetected = false;
                }
            }
        }

        public XoBar XoBar
        {
            get
            {
                return bar;
            }
        }

        #region loading Assemblies
        public System.Reflection.Assembly[] Assemblies
        {
            get { return assemblies; }
            set { assemblies = value; }
        }
        #endregion

        /// <summary>
        /// true selects High priority and false selects Normal. Any failure is shown in the error
        /// form and not rethrown, so the process continues at its current priority.
        /// </summary>
        public void SetProcessPriority(bool high)
        {
            try
            {
                Process.GetCurrentProcess().PriorityClass = high ? ProcessPriorityClass.High : ProcessPriorityClass.Normal;
            }
            catch (Exception e)
            {
                ErrorForm.Show(e, true);
            }
        }

        /// <summary>
        /// Delegates to the system controller, which OnCurrentUserChanged creates when the first
        /// user is assigned.
        /// </summary>
        internal void RemovePlugIn(Dralavex.Pos.Interfaces.Public.IPlugIn plugIn)
        {
            PlugInManager.PlugInManager.SystemController.RemovePlugInFromCurrentContext(plugIn);
        }

        /// <summary>
        /// Builds the unit with Initialize, then SetServiceManager, then Load(args), and then
        /// connects. A first attempt uses the stored setup-window flag. If it fails, a second
        /// attempt forces the setup window, and failing that the process exits with code 1. After a
        /// successful attempt, the connection data and flag returned through ref are saved in both
        /// stores. Any exception is shown and swallowed, so the constructor goes on.
        /// </summary>
        private void SetupDefaultUnitProfile(string[] args)
        {
            // try to connect to unit with default unit profile
            try
            {
                this.unitBase = new Xo4Unit.Xo4Unit();
                this.unitBase.Initialize(Start.StandaloneMode);

                this.unitBase.SetServiceManager(serviceManager);

                this.unitBase.Load(args);

                // The handler only forwards events to the bar's thread through
                // CommLayer_ConnectionEvent.
                unitBase.CommLayer.ConnectionEvent += new EventHandler<AbstractCommLayer.ConnectionEventArgs>(CommLayer_ConnectionEvent);

                // Passed by ref, so Connect can replace both values. For example, new data entered
                // in the setup window comes back here and is stored.
                byte[] connectiondata = applicationConfiguration.ConnectionData;
                bool showSetupConnectionWindow = applicationConfiguration.ShowSetupConnectionWindowAtStartUp;
                if (this.unitBase.Connect(ref connectiondata, ref showSetupConnectionWindow))
                {
                    applicationConfiguration.ConnectionData = connectiondata;
                    applicationConfiguration.ShowSetupConnectionWindowAtStartUp = showSetupConnectionWindow;
                    applicationConfiguration.Store();
                    applicationConfiguration.StoreToXml();
                }
                else
                {
                    // Forcing the setup window gives the user a chance to correct the connection
                    // data before the process gives up.
                    showSetupConnectionWindow = true; //Show setup
                    if (this.unitBase.Connect(ref connectiondata, ref showSetupConnectionWindow))
                    {
                        applicationConfiguration.ConnectionData = connectiondata;
                        applicationConfiguration.ShowSetupConnectionWindowAtStartUp = showSetupConnectionWindow;
                        applicationConfiguration.Store();
                        applicationConfiguration.StoreToXml();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(Strings.STR_CONNECTION_FAILED_SHUTTING_DOWN);
                        // Exit code 1 marks a connection failure. The fatal-error paths elsewhere
                        // in this class exit with 0.
                        System.Environment.Exit(1);
                    }
                }

            }
            catch (Exception e)
            {
                ErrorForm.Show(e, false);
            }
        }

        /// <summary>
        /// Any exception while loading is written to the console, and the configuration is replaced
        /// by ApplicationConfiguration.Default before the user is notified.
        /// </summary>
        private void LoadApplicationConfiguration()
        {
            try
            {
                applicationConfiguration = ApplicationConfiguration.Load();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error reading application configuration");
                Console.WriteLine("Type: "+ex.GetType().ToString());
                Console.WriteLine("Message: " + ex.Message);
                applicationConfiguration = ApplicationConfiguration.Default;
                System.Windows.Forms.MessageBox.Show(Strings.STR_APPLICATION_CFG_FILE_NOT_FOUND);
            }
        }

        /// <summary>
        /// Used as a guard by the tray handlers, because the tray icon and menu exist before the
        /// configuration is loaded.
        /// </summary>
        private bool ApplicationConfigurationLoaded()
        {
            if (this.applicationConfiguration != null)
            {
                return true;
            }

            return false;
        }

        /// The application can share its settings by name
        /// It is up to the caller to convert the result to the type expected
        public object GetSetting(string name)
        {
            // Returns null for every name while the configuration is not loaded, and for any
            // unknown name. Most values are returned as strings. For example, ScreenIndex 1
            // becomes "1" and DockAtTop true becomes "True". The working-area setting instead
            // returns the Rectangle array itself. Callers convert the result themselves.
            if (applicationConfiguration == null)
            {
                return null;
            }

            switch (name)
            {
                case "NAVIGATION_PREFERENCE":
                    // Requires a current user. Before logon, CurrentUser is dereferenced here.
                    return UserManager.Instance.CurrentUser.NavigationPreference.ToString();
                case "DATA_DIRECTORY":
                    return DataDirectory;
                case "SKIN":
                    return applicationConfiguration.Skin.ToString();
                case "DOCUMENTATION_FOLDER":
                    FileInfo applicationRoot = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    // The result is the executable's folder with "\..\Doc\" appended, left
                    // unnormalised.
                    return applicationRoot.Directory.ToString() + "\\..\\Doc\\";
                case "ORIGINAL_WORKING_AREA_SIZE":
                    return originalWorkingAreaSize;
                case "SCREEN_INDEX":
                    return String.Format("{0}", applicationConfiguration.ScreenIndex);
                case "DOCK_AT_TOP":
                    return String.Format("{0}", applicationConfiguration.DockAtTop);
                case "HIDE_SCREEN_GUIDES_WHEN_INACTIVE":
                    return String.Format("{0}", applicationConfiguration.HideScreenGuidesWhenInactive);
                case "MILLISECONDS_BEFORE_HIDING_SCREEN_GUIDES":
                    return String.Format("{0}", applicationConfiguration.MilliSecondsBeforeHidingScreenGuides);
                default:
                    return null;
            }
        }

        internal Application(string[] args)
        {
            // Guards the single instance: a second construction throws before it changes any
            // state.
            if (instance != null)
            {
                throw new Exception("An instance of class 'Application' already exists");
            }

            instance = this;

            // Started first with the service manager, which is created in the field initializer
            // before any of this runs.
            PlugInManager.PlugInManager.StartPlugInLoader(serviceManager);

            SplashForm.ShowAndClose();

            // The tray icon must exist before ContextMenu_Setup, which assigns the menu to
            // XoBarNotifyIcon.
            NotifyIcon_Setup();
            ContextMenu_Setup();


            // The path is built from the common application data folder. CreateDirectory runs only
            // if the folder is missing.
            string datadir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\XO POS";
            // Create folder if it doesnt exist
            if (!System.IO.Directory.Exists(datadir))
            {
                System.IO.Directory.CreateDirectory(datadir);
            }
            dataDirectory = datadir;


            FileInfo applicationRoot = new FileInfo(Assembly.GetExecutingAssembly().Location);
            persistenceManager = new PersistenceManager(dataDirectory);


            // Must come before the skin and culture lines that follow, both of which read from the
            // loaded configuration.
            LoadApplicationConfiguration();

            SkinLoader.CurrentSkin = applicationConfiguration.Skin;

            // Uses the configured culture for both the UI resource lookup and formatting on this
            // thread.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(applicationConfiguration.CurrentCulture.Name);

            // Now that the configuration exists, syncs the tray check marks with it.
            ContextMenu_RefreshMenu();

            // Store the original working area sizes
            originalWorkingAreaSize = new Rectangle[Screen.AllScreens.Length];
            // The snapshot is taken before bar.Show docks the bar and may shrink a screen's
            // working area.
            for (int i = 0; i < Screen.AllScreens.Length; i++)
            {
                originalWorkingAreaSize[i] = Screen.AllScreens[i].WorkingArea;
            }

            // Applied only when configured. Normal priority is never set explicitly at startup.
            if (applicationConfiguration.RunAtHighPriority)
            {
                SetProcessPriority(true);
            }

            // Hands the loader the service manager and the configured flag for suppressing
            // descriptor XML errors.
            PlugInManager.PlugInManager.Loader.ServiceManager = serviceManager;
            PlugInManager.PlugInManager.Loader.SuppressDescriptorXmlErrors = applicationConfiguration.SuppressDescriptorXmlErrors;




            // Can end the process when both connection attempts fail.
            SetupDefaultUnitProfile(args);

            bar = new XoBar();

            // The Ready handler completes unit setup and builds the launch menu once the bar
            // signals readiness.
            bar.Ready += new EventHandler(bar_Ready);

            // Makes the bar the form whose thread plug-in GUI work is tied to. The connection and
            // input handlers below also marshal onto it.
            PlugInManager.PlugInManager.GuiThreadForm = bar;
            bar.RoomName = applicationConfiguration.RoomName;

            // Context and selection changes from the static system controller are sent straight to
            // the bar's context control.
            SystemController.BeforeContextChangedEvent += new HandleContextChanged(bar.ContextControl.OnBeforeContextChanged);
            SystemController.ContextChangedEvent += new HandleContextChanged(bar.ContextControl.OnContextChanged);
            SystemController.SelectionChangedEvent += new HandleSelectionChanged(bar.ContextControl.OnSelectionChanged);

            // State changes are forwarded to the unit, and input activations are marshalled to the
            // GUI thread. Subscribing here happens before any SystemController instance exists,
            // because the events are static.
            SystemController.StateChangedEvent += new HandleStateChanged(HandleStateChangedEvent);
            SystemController.InputActivatedEvent += new HandleInputActivated(HandleInputActivated);

            SystemController.PlaySoundEvent += new PlaySoundEventHandler(SystemController_PlaySoundEvent);

            // The before-change handler stores and unloads the outgoing user, and the after-change
            // handler sets up the incoming one.
            UserManager.BeforeCurrentUserChangedEvent += new EventHandler(OnBeforeCurrentUserChanged);
            UserManager.CurrentUserChangedEvent += new EventHandler(OnCurrentUserChanged);

            UserManager.Instance.RegisterUserManagementService(serviceManager);

            // The settings service answers queries through GetSetting. Both services are exposed
            // under fixed names for plug-ins to look up.
            settingsService = new SettingsService(new GetSettingDelegate(GetSetting));
            serviceManager.Expose(new Dralavex.Pos.Interfaces.Public.PosService("XO_CARE_SETTINGS_SERVICE", settingsService));

            guiService = new GuiService(XoBar);
            serviceManager.Expose(new Dralavex.Pos.Interfaces.Public.PosService("XO_CARE_GUI_SERVICE", guiService));

            // Set the screen index
            LaunchMenuManager.Instance.SetScreenIndex(applicationConfiguration.ScreenIndex);

            // Should be warning at startup for lack of administratove priviledge be given
            if (applicationConfiguration.CheckForAdministratorPriviledgesAtStartUp && (!UserIsAdmin()))
            {
                // Only a warning: startup continues without administrator rights.
                MessageBox.Show(Strings.STR_ADMINISTRATIVE_PRIVILEDGES_REQUIRED, Strings.STR_WARNING);
            }

            try
            {
                // Show the xobar
                bar.Show();
                // Positions the bar right after it is shown, before the user logs on.
                bar.RefreshPosition();

                // Handle user logon
                bool autoLogon = (applicationConfiguration.AutomaticallyLogonLastUser && 
                                    applicationConfiguration.NameOfLastUser != null && 
                                    UserManager.Instance.Exists(applicationConfiguration.NameOfLastUser));

                // Automatic logon needs three things: the option set, a stored last-user name, and
                // that user still existing. LaunchMenuManager is told which path was taken.
                LaunchMenuManager.Instance.AutoUserLogon = autoLogon;
                if (autoLogon)
                {                    
                    UserManager.Instance.CurrentUser = UserManager.Instance.GetUser(applicationConfiguration.NameOfLastUser);
                }
                else
                {
                    // The dialog is shown again until it returns OK, so the only way forward is a
                    // successful logon. The user list is refreshed before every showing.
                    UserLogonForm logonForm = new UserLogonForm();
                    do
                    {
                        logonForm.Users = UserManager.Instance.Users;

                    } while (logonForm.ShowDialog() != DialogResult.OK);

                    // The user's choice about logging on automatically is saved to both stores
                    // before the user is assigned.
                    applicationConfiguration.AutomaticallyLogonLastUser = logonForm.AutomaticallyLogonLastUser;
                    applicationConfiguration.Store();
                    applicationConfiguration.StoreToXml();
                    UserManager.Instance.CurrentUser = logonForm.SelectedUser;
                }

                // Writes the application and plug-in folders to the registry on every start.
                this.setPlugInDirInRegistry(); // Make it work even with installer
 

                // Runs the message loop on this thread without a main form. The constructor blocks
                // here until the loop ends, and Shutdown ends the process with Environment.Exit.
                System.Windows.Forms.Application.Run();
            }
            catch (Exception e)
            {
                // Any exception during startup or from the message loop is treated as fatal: a
                // dialog is shown and the process exits with code 0.
                ErrorForm.Show(e, "Fatal error", "An error has ocurred which the system is unable to recover from.\n System will shutdown.", false);
                Environment.Exit(0);
            }
        }

        void bar_Ready(object sender, EventArgs e)
        {
            try
            {
                // The unit is readied first, then the launch menu is set up and filled from the
                // unit's window menu entries. Any failure exits the process.
                unitBase.OnReady();
                LaunchMenuManager.Instance.SetupLaunchMenu(unitBase.WindowMenuEntries);
                LaunchMenuManager.Instance.PopulateLaunchMenu(unitBase.WindowMenuEntries);
            }
            catch (Exception ex)
            {
                ErrorForm.Show(ex, "Fatal error", "An error has ocurred which the system is unable to recover from.\n System will shutdown.", false);
                Environment.Exit(0);
            }
        }

        public void Shutdown()
        {
            // Must be set before the before-change handler runs below, so that handler skips
            // unloading.
            shuttingDown = true;

            // Configuration is saved to both stores before the user is stored and the unit
            // disconnected.
            applicationConfiguration.Store();
            applicationConfiguration.StoreToXml();

            // Issue changes to current user - for 'deactivating' plugins
            if (UserManager.Instance.CurrentUser != null)
            {
                // Stores the current user's data and persists it. With shuttingDown set, plug-ins
                // are not unloaded.
                this.OnBeforeCurrentUserChanged( UserManager.Instance.CurrentUser, new EventArgs() );
            }

            try
            {
                unitBase.Disconnect();

                // The icon is hidden before it is disposed so it leaves the tray at once.
                XoBarNotifyIcon.Visible = false;
                XoBarNotifyIcon.Dispose();
                XoBar.Close();
            }
            catch (Exception ex)
            {
                // Errors during teardown are only logged. The finally block exits the process
                // anyway, so this method never returns normally.
                System.Console.WriteLine("Exception at close: " + ex.Message);
            }
            finally
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Copies the controller's context graph, the single-instance plug-in data, the unit's user
        /// data and the four hide settings into the current user object. It only changes memory.
        /// OnBeforeCurrentUserChanged persists the result. It requires a current user and a system
        /// controller.
        /// </summary>
        public void StoreCurrentUserData()
        {
            UserManager.Instance.CurrentUser.ContextGraph = PlugInManager.PlugInManager.SystemController.GetData();
            UserManager.Instance.CurrentUser.UnitConfiguration = unitBase.GetUserData();
            UserManager.Instance.CurrentUser.SingleInstancePlugInDataCollection = PlugInManager.PlugInManager.SystemController.SingleInstancePlugInDataCollection;
            UserManager.Instance.CurrentUser.HideInactiveXoBar = applicationConfiguration.HideXoBarWhenInactive;
            UserManager.Instance.CurrentUser.HideInactiveScreenGuides = applicationConfiguration.HideScreenGuidesWhenInactive;
            UserManager.Instance.CurrentUser.XoBarTimer = applicationConfiguration.MilliSecondsBeforeHidingXoBar;
            UserManager.Instance.CurrentUser.ScreenGuidesTimer = applicationConfiguration.MilliSecondsBeforeHidingScreenGuides;
        }
        
        /// <summary>
        /// A one-shot flag. The reconnect path sets it after calling OnBeforeCurrentUserChanged
        /// directly, so the next call to that handler clears the flag and returns without storing
        /// or unloading again.
        /// </summary>
        private bool ignoreOnBeforeCurrentUserChanged = false;
        /// <summary>
        /// Set and cleared within the reconnect branch of LocallyHandleConnectionEvent.
        /// </summary>
        private bool reloadCurrentUser = false;

        /// <summary>
        /// Runs in this order: capture the user data, persist it, unload plug-ins and unit user
        /// state unless shutting down, collect garbage, then reposition the bar.
        /// </summary>
        private void OnBeforeCurrentUserChanged(object sender, EventArgs e)
        {             
            // Ignore signal?
            if (ignoreOnBeforeCurrentUserChanged)
            { 
                ignoreOnBeforeCurrentUserChanged = false;
                return;
            }

            // Store "current" user data
            StoreCurrentUserData();

            // Persist "current" user data to disk
            UserManager.Instance.Store(UserManager.Instance.CurrentUser);

            // Don't unload anything: no new user will be assigned
            if (!shuttingDown)
            {
                // Unload plugins & unit specifics
                PlugInManager.PlugInManager.SystemController.Unload();
                this.unitBase.OnBeforeUserChanged();
            }
            // Collects right after the unload, while the plug-in objects from the outgoing user
            // are no longer referenced by the controller.
            GC.Collect();

            bar.AppBarRePosition();

        }

        /// <summary>
        /// Sets up the incoming user. It remembers the name, hands the unit its configuration,
        /// copies the per-user hide settings and applies the bar style. It creates the system
        /// controller on first use, then extends, verifies and initializes the user's context
        /// graph, falling back to the default graph on failure.
        /// </summary>
        private void OnCurrentUserChanged(object sender, EventArgs e)
        {
            Console.WriteLine("Storing old user name as current user");
            applicationConfiguration.NameOfLastUser = UserManager.Instance.CurrentUser.Name;
            applicationConfiguration.Store();
            applicationConfiguration.StoreToXml();

            // The unit receives the user's stored unit configuration before UpdateSettings runs
            // below.
            this.unitBase.SetUserData(UserManager.Instance.CurrentUser.UnitConfiguration);

            // Assign XOBar hide / screenguide hide settings
            this.applicationConfiguration.HideXoBarWhenInactive = UserManager.Instance.CurrentUser.HideInactiveXoBar;
            this.applicationConfiguration.HideScreenGuidesWhenInactive = UserManager.Instance.CurrentUser.HideInactiveScreenGuides;
            this.applicationConfiguration.MilliSecondsBeforeHidingXoBar = UserManager.Instance.CurrentUser.XoBarTimer;
            this.applicationConfiguration.MilliSecondsBeforeHidingScreenGuides = UserManager.Instance.CurrentUser.ScreenGuidesTimer;

            // The style is set directly, not through the ApplicationConfiguration setter. So the
            // hide timer start in UpdateApplicationBarHide does not run here, and the copied hide
            // settings are not stored at this point.
            if (this.applicationConfiguration.HideXoBarWhenInactive)
            {
                this.bar.Style = XoBar.XoBarStyle.Floating;
            }
            else
            {
                this.bar.Style = XoBar.XoBarStyle.Docked;
            }
            
            this.unitBase.UpdateSettings();

            // Set Label to 'Current User'
            this.bar.UserName = UserManager.Instance.CurrentUser.Name;

            // Created only for the first user. Because of the null check, the unit's input and
            // instrument-position events are hooked to the controller only once.
            if (PlugInManager.PlugInManager.SystemController == null)
            {
                PlugInManager.PlugInManager.SystemController = new SystemController(this.unitBase.SystemSpecification);
                this.unitBase.InputEvent += new InputEventHandler(PlugInManager.PlugInManager.SystemController.Input);
                this.unitBase.BeforeActiveInstrumentPositionChangedEventHandler += new BeforeActiveInstrumentPositionChangedEventHandler(PlugInManager.PlugInManager.SystemController.HandleBeforeActiveInstrumentPositionChangedEvent);
            }

            // This is the state 'Ready', which indicates no instruments are active
            if (UserManager.Instance.CurrentUser.ContextGraph.States.Count == 6)
            {
                // Runs only when the graph has exactly six states. It looks up the resting state
                // by name, keeping the last match. If none is found, a message is shown and the
                // graph is left unchanged.
                ContextState all = null;
                foreach (ContextState cs in UserManager.Instance.CurrentUser.ContextGraph.States)
                {
                    if (cs.Name == "All instruments resting")
                    {
                        all = cs;
                    }
                }
                if (all == null)
                {
                    System.Windows.Forms.MessageBox.Show("Error 'All instruments resting' state not found");
                }
                else
                {
                    // Add two more intermediate states
                    ContextState osseoMotor = UserManager.Instance.CurrentUser.ContextGraph.AddState("Osseo motor forward");
                    // Two intermediate states are added by name for the two forward instrument
                    // inputs.
                    ContextState surge = UserManager.Instance.CurrentUser.ContextGraph.AddState("Surge forward");
                
                    // Add according transitions to and from the intermediate states (both bi-directional)
                    all.AddTransition(Xo4UnitInputSet.InstrumentSurgeForward, surge);
                    // From resting, each forward input leads to its own intermediate state.
                    // InstrumentsResting leads back from either one.
                    all.AddTransition(Xo4UnitInputSet.InstrumentOsseoMotorForward, osseoMotor);
                    osseoMotor.AddTransition(Xo4UnitInputSet.InstrumentsResting, all);
                    surge.AddTransition(Xo4UnitInputSet.InstrumentsResting, all);

                    // Intermediate states will forcefully be assigned intermdiate graphs

                    // Add assigned programs
                    osseoMotor.IntermediateGraph.AddState(DefaultInstrumentPrograms.InitializeOsseoMotorIntermediateState(osseoMotor.IntermediateGraph));
                    // Each intermediate state's own graph receives a state built from the default
                    // instrument programs.
                    surge.IntermediateGraph.AddState(DefaultInstrumentPrograms.InitializeSurgeIntermediateState(surge.IntermediateGraph));

                    // Add according plug-in menu items
                    foreach (Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pi in DefaultInstrumentPrograms.OsseoMotorPrograms)
                    {
                        // The default program plug-ins for each instrument are attached to the
                        // matching intermediate state.
                        osseoMotor.PlugIns.Add(pi);
                    }
                    foreach (Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pi in DefaultInstrumentPrograms.SurgePrograms)
                    {
                        surge.PlugIns.Add(pi);
                    }
                }
            }

            // Make sure the unit is pleased the contextgraph loaded / assigned
            this.unitBase.VerifyContextGraph(UserManager.Instance.CurrentUser.ContextGraph);

            // Initialize reports success as a bool and does not throw for this case. Its result
            // decides whether the fallback below runs.
            bool success = PlugInManager.PlugInManager.SystemController.Initialize(UserManager.Instance.CurrentUser.ContextGraph, UserManager.Instance.CurrentUser.SingleInstancePlugInDataCollection);
            GC.Collect();

            // On failure the user is told, and then the user's graph and data are replaced with a
            // clone of the unit's default graph and an empty collection. The second Initialize
            // result is not checked.
            if (success == false)
            {
                string caption = Strings.STR_INITIALIZE_ERROR_CAPTION;
                MessageBox.Show(Strings.STR_INITIALIZE_ERROR_MESSAGE, caption);

                // initialize with default graph
                UserManager.Instance.CurrentUser.ContextGraph = (ContextGraph)this.unitBase.SystemSpecification.ContextGraph.Clone();
                UserManager.Instance.CurrentUser.SingleInstancePlugInDataCollection = new SingleInstancePlugInDataCollection();
                PlugInManager.PlugInManager.SystemController.Initialize(UserManager.Instance.CurrentUser.ContextGraph, UserManager.Instance.CurrentUser.SingleInstancePlugInDataCollection);
            }

            // Alert Unit about changes
            this.unitBase.OnAfterUserChanged();

            // Repositions the bar once the new user's setup is complete.
            this.bar.AppBarRePosition();
        }

        /// <summary>
        /// Forwards controller state changes to the unit, and ignores them while the unit does not
        /// exist.
        /// </summary>
        private void HandleStateChangedEvent(object sender, TransitionMap map)
        {
            if (unitBase != null)
            {
                unitBase.OnStateChanged(sender, map);
            }
        }

        private delegate void LocallyHandleInputActivatedDelegate(IUnitInput input);
        private void HandleInputActivated(IUnitInput input)
        {
            // BeginInvoke queues the work on the bar's thread and returns immediately, so the
            // thread that raised the input is not blocked.
            XoBar.BeginInvoke(new LocallyHandleInputActivatedDelegate(LocallyHandleInputActivated), input);
        }
        private void LocallyHandleInputActivated(IUnitInput input)
        {
            if (unitBase != null)
            {
                unitBase.OnInputActivated(input);
            }
            // Runs after the unit has handled the input, on the GUI thread.
            UserManager.Instance.DelayedSetCurrentUser();
        }

        private delegate void ConnectionEventDelegate(Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent @event);
        /// <summary>
        /// Runs on the bar's thread. Lost and ready events only show a message. An event value not
        /// handled here throws NotSupportedException, which Invoke passes back to the calling
        /// thread.
        /// </summary>
        private void LocallyHandleConnectionEvent(Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent @event)
        {
            switch (@event)
            {
                case Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent.ConnectionLost:
                    XoBar.ShowDisconnectedMessage();
                    break;
                case Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent.ConnectionReady:
                    XoBar.ShowConnectionReadyMessage();
                    break;
                case Dralavex.Pos.Xo4Unit.Layers.ConnectionEvent.ConnectionReestablished:
                    try
                    {
                        XoBar.HideConnectionReadyMessage();
                        XoBar.HideDisconnectedMessage();

                        // After a reconnection the current user is reloaded: the user is stored
                        // and unloaded first, the ignore flag is set, and then the same user is
                        // assigned again to rebuild plug-ins and unit state.
                        reloadCurrentUser = true;
                        if (reloadCurrentUser)
                        {
                            OnBeforeCurrentUserChanged(this, new EventArgs());
                            ignoreOnBeforeCurrentUserChanged = true;
                            UserManager.Instance.CurrentUser = UserManager.Instance.CurrentUser;
                            reloadCurrentUser = false;
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure while reloading is shown but does not stop the bar.
                        ErrorForm.Show(e, "Error", "Unspecified", false);
                    }
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        private void CommLayer_ConnectionEvent(object sender, AbstractCommLayer.ConnectionEventArgs e)
        {
            // Invoke is synchronous, so the comm-layer thread waits until the bar has handled the
            // event.
            XoBar.Invoke(new ConnectionEventDelegate(LocallyHandleConnectionEvent), e.Event);
        }

        void SystemController_PlaySoundEvent(string sound)
        {
            Sound.PlaySound(sound);
        }


        #region Application Configurations
        /// <summary>
        /// When hiding is on, the hide timer is started before the bar switches to Floating.
        /// Otherwise the bar is Docked.
        /// </summary>
        public void UpdateApplicationBarHide()
        {
            if (applicationConfiguration.HideXoBarWhenInactive)
            {
                // Ensure xobar hides after x seconds
                bar.XoBarHideTimerStart();
                bar.Style = XoBar.XoBarStyle.Floating;
            }
            else
            {
                bar.Style = XoBar.XoBarStyle.Docked;
            }
        }

        public void UpdateApplicationBarDockstyle()
        {
            // true docks the bar at the top and false at the bottom.
            bar.AppBarDock = applicationConfiguration.DockAtTop ? Dralavex.Utillities.ApplicationBar.AppBarDockStyle.Top : Dralavex.Utillities.ApplicationBar.AppBarDockStyle.Bottom;
        }

        public void UpdateApplicationBarScreenIndex()
        {
            // The flag is raised only when the index actually differs from the bar's current one.
            // The ApplicationConfiguration setter reads and clears it.
            if (bar.ScreenIndex != applicationConfiguration.ScreenIndex)
            {
                screenIndexChangeDetected = true;
            }
            bar.ScreenIndex = applicationConfiguration.ScreenIndex;

            // Set the screen index
            LaunchMenuManager.Instance.SetScreenIndex(applicationConfiguration.ScreenIndex);
        }
        #endregion


        #region Registry
        /// <summary>
        /// Writes the executable's folder and the loader's plug-in folder under HKEY_LOCAL_MACHINE.
        /// The DirectoryInfo is stored as its string form. A SecurityException shows the failing
        /// method. On UnauthorizedAccessException the key is only opened, and a message appears
        /// only if opening it throws too.
        /// </summary>
        private void setPlugInDirInRegistry()
        { 
            try
            {
                RegistryKey appKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\XO Care\POS\1.1");
                FileInfo applicationRoot = new FileInfo(Assembly.GetExecutingAssembly().Location);
                appKey.SetValue("ApplicationDir", applicationRoot.Directory);
                appKey.SetValue("PlugInDir", PlugInManager.PlugInManager.Loader.PlugInDirectory);
                appKey.Close();
            }
            catch (System.Security.SecurityException e)
            {
                System.Windows.Forms.MessageBox.Show("Insufficient registry access rights encountered. \n\n" +
                                  "In         : " + e.Method + "\n\n" +
                                  "Description: " + e.Message, "Registry administration problem.");
            }
            catch (UnauthorizedAccessException uae)
            {

                try
                {
                    RegistryKey appKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\XO Care\POS\1.1");
                }

                catch (Exception er)
                {
                    er.Message.ToString();
                    System.Windows.Forms.MessageBox.Show("Insufficient registry access rights encountered. Cannot save data. \\n" + "Description: " + uae.Message, "Registry administration problem.");
                }
            }
        }
        #endregion

        #region Notify icon and context menu

        private void NotifyIcon_Setup()
        {
            // The tray icon uses the executable's associated icon. Its tooltip joins the title and
            // the version text.
            XoBarNotifyIcon = new NotifyIcon();
            XoBarNotifyIcon.Icon = Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location);
            XoBarNotifyIcon.BalloonTipTitle = "XO Smart Link";
            XoBarNotifyIcon.BalloonTipText = "Version " + Dralavex.Pos.Application.Version.VersionString;
            XoBarNotifyIcon.Text = XoBarNotifyIcon.BalloonTipTitle + " " + XoBarNotifyIcon.BalloonTipText;
            XoBarNotifyIcon.Visible = true;
        }

        #region Context Menu
        private void ContextMenu_Setup()
        {
            // Each item is bound to its handler. The four screen items share one handler and are
            // told apart by Tag.
            NotifyIconCM_ShutDown = new MenuItem(Strings.STR_SHUTDOWN, new EventHandler(ContextMenu_ShutdownHandler));

            NotifyIconCM_BottomScreen = new MenuItem(Strings.STR_BOTTOM, new EventHandler(ContextMenu_BottomScreenHandler));
            NotifyIconCM_BottomScreen.RadioCheck = true;
            NotifyIconCM_TopScreen = new MenuItem(Strings.STR_TOP, new EventHandler(ContextMenu_TopScreenHandler));
            NotifyIconCM_TopScreen.RadioCheck = true;

            NotifyIconCM_Screen_0 = new MenuItem(Strings.STR_PRIMARY, new EventHandler(ContextMenu_ScreenIndexHandler));
            NotifyIconCM_Screen_1 = new MenuItem(Strings.STR_SECONDARY, new EventHandler(ContextMenu_ScreenIndexHandler));
            NotifyIconCM_Screen_2 = new MenuItem(Strings.STR_TERTIARY, new EventHandler(ContextMenu_ScreenIndexHandler));
            NotifyIconCM_Screen_3 = new MenuItem(Strings.STR_QUATERNARY, new EventHandler(ContextMenu_ScreenIndexHandler));

            NotifyIconCM_Screen_0.Tag = 0;
            NotifyIconCM_Screen_0.RadioCheck = true;
            NotifyIconCM_Screen_1.Tag = 1;
            NotifyIconCM_Screen_1.RadioCheck = true;
            NotifyIconCM_Screen_2.Tag = 2;
            NotifyIconCM_Screen_2.RadioCheck = true;
            NotifyIconCM_Screen_3.Tag = 3;
            NotifyIconCM_Screen_3.RadioCheck = true;

            NotifyIconCM_HideXoBar = new MenuItem(Strings.STR_HIDEXOBAR, new EventHandler(ContextMenu_AutohideXoBarHandler));
            NotifyIconCM_HideScreenGuides = new MenuItem(Strings.STR_HIDEGUIDES, new EventHandler(ContextMenu_AutohideScreenGuidesHandler));
            NotifyIconCM_RepositionScreenGuies = new MenuItem(Strings.STR_REPOSITIONGUIDES, new EventHandler(ContextMenu_RepositionScreenGuides));

            NotifyIconContextMenu = new ContextMenu();
            // Builds a position submenu and a screen submenu, then the hide and reposition items,
            // then Shutdown. Items captioned "-" are rendered as separators.
            NotifyIconContextMenu.MenuItems.AddRange(new MenuItem[] 
                    {   new MenuItem(Strings.STR_MAIN_XOBARPOSITION, 
                            new MenuItem[] { NotifyIconCM_BottomScreen, NotifyIconCM_TopScreen }),
                        new MenuItem(Strings.STR_MAIN_XOSCREENINDEX, new MenuItem[] 
                            { NotifyIconCM_Screen_0, NotifyIconCM_Screen_1, NotifyIconCM_Screen_2, NotifyIconCM_Screen_3 }),
                        new MenuItem(@"-"),
                        NotifyIconCM_HideXoBar, NotifyIconCM_HideScreenGuides, NotifyIconCM_RepositionScreenGuies,
                        new MenuItem(@"-"),
                        NotifyIconCM_ShutDown }
            );

            // Check marks are refreshed each time the menu opens, so they reflect changes made
            // elsewhere, such as by a user change.
            NotifyIconContextMenu.Popup += new EventHandler(NotifyIconContextMenu_Popup);

            XoBarNotifyIcon.ContextMenu = NotifyIconContextMenu;
        }

        private void NotifyIconContextMenu_Popup(object sender, EventArgs e)
        {
            ContextMenu_RefreshMenu();
        }

        private void ContextMenu_ShutdownHandler(object sender, EventArgs e)
        {
            // The confirmation dialog's title and text reuse the tray balloon title. Only Yes
            // shuts down.
            if (ApplicationConfigurationLoaded())
            {
                String shutdownstr = "Shut down " + XoBarNotifyIcon.BalloonTipTitle;
                String messageBoxMessage = "Are you sure that you want to shut down " + XoBarNotifyIcon.BalloonTipTitle + "?";
                if (MessageBox.Show(messageBoxMessage, shutdownstr, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Shutdown();
                }
            }
        }

        private void ContextMenu_BottomScreenHandler(object sender, EventArgs e)
        {
            // Changes the configuration first, then reapplies it through the setter with the menu
            // checks updated.
            if (ApplicationConfigurationLoaded())
            {
                applicationConfiguration.DockAtTop = false;
                ContextMenu_UpdateBarPosition(true);
            }
        }

        private void ContextMenu_TopScreenHandler(object sender, EventArgs e)
        {
            if (ApplicationConfigurationLoaded())
            {
                applicationConfiguration.DockAtTop = true;
                ContextMenu_UpdateBarPosition(true);
            }
        }

        /// <summary>
        /// With doUpdate false, only the check marks are synced. With true, the configuration is
        /// also reassigned to itself so the setter applies and stores it.
        /// </summary>
        private void ContextMenu_UpdateBarPosition(bool doUpdate)
        {
            if (ApplicationConfigurationLoaded())
            {
                NotifyIconCM_BottomScreen.Checked = !applicationConfiguration.DockAtTop;
                NotifyIconCM_TopScreen.Checked = applicationConfiguration.DockAtTop;

                if (doUpdate)
                {
                    ApplicationConfiguration = applicationConfiguration;
                }
            }
        }

        private void ContextMenu_ScreenIndexHandler(object sender, EventArgs e)
        {
            if (ApplicationConfigurationLoaded())
            {
                // The Tag is unboxed to int, and only indices below the current screen count are
                // accepted. For example, with two screens, clicking the tertiary item (Tag 2) does
                // nothing.
                if (((int)((MenuItem)sender).Tag >= 0) && ((int)((MenuItem)sender).Tag < Screen.AllScreens.Length))
                {
                    applicationConfiguration.ScreenIndex = (int)((MenuItem)sender).Tag;
                    ContextMenu_UpdateScreenIndex(true);
                }
            }
        }

        private void ContextMenu_UpdateScreenIndex(bool doUpdate)
        {
            if (ApplicationConfigurationLoaded())
            {
                // All four checks are cleared first. An index outside 0 to 3 therefore leaves none
                // of them checked.
                NotifyIconCM_Screen_0.Checked = false;
                NotifyIconCM_Screen_1.Checked = false;
                NotifyIconCM_Screen_2.Checked = false;
                NotifyIconCM_Screen_3.Checked = false;

                switch (applicationConfiguration.ScreenIndex)
                {
                    case 0:
                        NotifyIconCM_Screen_0.Checked = true;
                        break;
                    case 1:
                        NotifyIconCM_Screen_1.Checked = true;
                        break;
                    case 2:
                        NotifyIconCM_Screen_2.Checked = true;
                        break;
                    case 3:
                        NotifyIconCM_Screen_3.Checked = true;
                        break;
                }

                if (doUpdate)
                {
                    ApplicationConfiguration = applicationConfiguration;
                }
            }
        }

        private void ContextMenu_AutohideXoBarHandler(object sender, EventArgs e)
        {
            if (ApplicationConfigurationLoaded())
            {
                // Flips the current value and reapplies the whole configuration.
                applicationConfiguration.HideXoBarWhenInactive = !applicationConfiguration.HideXoBarWhenInactive;
                ContextMenu_UpdateAutohideXoBar(true);
            }
        }

        private void ContextMenu_UpdateAutohideXoBar(bool doUpdate)
        {
            if (ApplicationConfigurationLoaded())
            {
                NotifyIconCM_HideXoBar.Checked = applicationConfiguration.HideXoBarWhenInactive;

                if (doUpdate)
                {
                    ApplicationConfiguration = applicationConfiguration;
                }
            }
        }

        private void ContextMenu_AutohideScreenGuidesHandler(object sender, EventArgs e)
        {
            if (ApplicationConfigurationLoaded())
            {
                // Flips the setting for hiding the screen guides and reapplies the configuration.
                applicationConfiguration.HideScreenGuidesWhenInactive = !applicationConfiguration.HideScreenGuidesWhenInactive;
                ContextMenu_UpdateAutohideScreenGuides(true);
            }
        }

        private void ContextMenu_UpdateAutohideScreenGuides(bool doUpdate)
        {
            if (ApplicationConfigurationLoaded())
            {
                NotifyIconCM_HideScreenGuides.Checked = applicationConfiguration.HideScreenGuidesWhenInactive;

                if (doUpdate)
                {
                    ApplicationConfiguration = applicationConfiguration;
                }
            }
        }

        private void ContextMenu_RepositionScreenGuides(object sender, EventArgs e)
        {
            Perform_RepositionScreenGuides();
        }

        /// <summary>
        /// Has the unit reset its screen features once the configuration is loaded. The setter also
        /// calls this after a screen change.
        /// </summary>
        private void Perform_RepositionScreenGuides()
        {           
            if (ApplicationConfigurationLoaded())
            {
                unitBase.ResetScreenFeatures();
            }
        }

        private void ContextMenu_RefreshMenu()
        {
            // Syncs all four groups of check marks without the setter's side effects.
            ContextMenu_UpdateBarPosition(false);
            ContextMenu_UpdateScreenIndex(false);
            ContextMenu_UpdateAutohideXoBar(false);
            ContextMenu_UpdateAutohideScreenGuides(false);
        }
        #endregion
        #endregion


        protected virtual void Dispose(bool disposing)
        {
            // Only the tray icon is released, and only when Dispose is called with disposing true.
            if (disposing)
            {
                // Dispose all managed resources.
                if (XoBarNotifyIcon != null)
                    XoBarNotifyIcon.Dispose();
            }
        }

        #region Windows Administrative Priviledge Routines

        public static bool UserIsAdmin()
        {
            try
            {
                // Checks the current Windows identity against the built-in Administrators role.
                // Under User Account Control a non-elevated process usually reports false. Any
                // exception is also reported as false.
                WindowsIdentity i = WindowsIdentity.GetCurrent();
                WindowsPrincipal p = new WindowsPrincipal(i);
                return p.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
