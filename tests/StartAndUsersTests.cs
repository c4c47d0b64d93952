/*
 * Runs start-up, user and tray jobs against a bare Application that is made without its
 * constructor and installed as the static instance. Its private fields are filled by reflection.
 * Each test's constructor switches to run/bin, clears the POS registry key and makes sure a user
 * exists, and Dispose undoes these changes. Tests that open dialogs or message boxes run the
 * blocking call while a timer finds the window, edits it and clicks a button. StartBarAndUnit adds
 * the bar, the unit, the services and the tray menu for the tests that need them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Dralavex.Pos.Application;
using Dralavex.Pos.Application.Configuration.General;
using Dralavex.Pos.Application.Configuration.UserManagement;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Forms;
using Dralavex.Pos.Application.Persistence;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.PlugInManager.Core;
using Dralavex.Pos.Services.Settings;
using Dralavex.Pos.Xo4Unit;
using Microsoft.Win32;
using Xunit;
using Hub = Dralavex.Pos.PlugInManager.PlugInManager;
using PosApplication = Dralavex.Pos.Application.Application;

namespace Dralavex.Tests
{
    /// <summary>
    /// Start, users, tray and launch-menu jobs through the program's own classes. The Application
    /// constructor runs the whole program, so each test builds a bare Application holding the
    /// parts its job uses. User.Create reads DefaultUsers/Default.posuser.cfg from the working
    /// directory, so the tests run in run/bin, where the build puts the shipped default user.
    /// </summary>
    [Collection("Application.Instance")]
    public class StartAndUsersTests : IDisposable
    {
        // UserManager reads its users once per process, so all tests share one data folder.
        private static readonly string DataDirectory = Path.Combine(Path.GetTempPath(), "StartAndUsersTests." + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Goes three folders up from the application assembly and then into run/bin, resolved to a
        /// full path so that it can serve as the current directory.
        /// </summary>
        private static readonly string RunDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(PosApplication).Assembly.Location), "..", "..", "..", "run", "bin"));

        /// <summary>
        /// Read when the instance is made, before the constructor changes it, and restored in
        /// Dispose.
        /// </summary>
        private readonly string workingDirectory = Environment.CurrentDirectory;
        private readonly string exportDirectory = Path.Combine(Path.GetTempPath(), "StartAndUsersTests.export." + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// GetUninitializedObject skips the Application constructor, so every field stays null
        /// until SetField fills it.
        /// </summary>
        private readonly PosApplication application = (PosApplication)FormatterServices.GetUninitializedObject(typeof(PosApplication));
        private XoBar bar;

        /// <summary>
        /// A static constructor runs once, before the first instance, so the variable is already
        /// set when the instance constructor first touches the registry.
        /// </summary>
        static StartAndUsersTests()
        {
            // The same redirection as ApplicationConfigurationTests: whichever runs first sets it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "ApplicationConfigurationTests.registry"));
        }

        public StartAndUsersTests()
        {
            Directory.CreateDirectory(DataDirectory);
            Directory.CreateDirectory(exportDirectory);
            // User.Create finds its default user file relative to the current directory, so the
            // directory is set before anything creates a user.
            Environment.CurrentDirectory = RunDirectory;
            // Passing false means a missing key raises no error, so every test starts without
            // stored POS settings.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\POS", false);

            SetField(application, "dataDirectory", DataDirectory);
            SetField(application, "persistenceManager", new PersistenceManager(DataDirectory));
            SetField(application, "applicationConfiguration", ApplicationConfiguration.Default);
            // Replacing the private static instance makes code that asks for the current
            // Application get this bare one.
            typeof(PosApplication).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, application);

            // With no user file UserManager asks the user first; one stored user keeps it quiet.
            if (Directory.GetFiles(DataDirectory).Length == 0)
            {
                // DataDirectory is shared by all tests, so only the first test to run stores this
                // user.
                application.PersistenceManager.StoreData("User.posuser.cfg", User.Create("User"));
            }
        }

        public void Dispose()
        {
            // bar is set only by StartBarAndUnit, so the tray icon exists only then, and it is
            // disposed before the bar.
            if (bar != null)
            {
                ((NotifyIcon)GetField(application, "XoBarNotifyIcon")).Dispose();
                bar.Dispose();
            }
            Environment.CurrentDirectory = workingDirectory;
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\POS", false);
            // Deletes this test's export folder, including any data folder made inside it.
            Directory.Delete(exportDirectory, true);
        }

        [Fact]
        public void TheShippedDefaultUserHasANavigationStateInEveryContext()
        {
            User user = User.Create("Anna");

            Assert.Equal("Anna", user.Name);
            Assert.Equal(new Size(40, 40), user.Image.Size);
            Assert.NotEmpty(user.ContextGraph.States);
            foreach (ContextState context in user.ContextGraph.States)
            {
                Assert.NotEmpty(context.IntermediateGraph.States);
            }
        }

        [Fact]
        public void UsersAreCreatedExportedDeletedImportedAndReadAtTheNextStart()
        {
            // The shared manager reads its users once per process and sees what earlier tests
            // stored.
            UserManager users = UserManager.Instance;
            User bea = User.Create("Bea");
            string exported = Path.Combine(exportDirectory, "Bea.posuser.cfg");

            users.Store(bea);
            Assert.True(File.Exists(UserFile("Bea")));
            users.Export(exported, bea);
            // Delete reports success and removes both the user and its file.
            Assert.True(users.Delete(bea));
            Assert.False(users.Exists("Bea"));
            Assert.False(File.Exists(UserFile("Bea")));
            users.Import(exported);

            Assert.True(File.Exists(UserFile("Bea")));
            // The next start reads the users back from their files.
            UserManager next = (UserManager)Activator.CreateInstance(typeof(UserManager), true);
            Assert.NotNull(next.GetUser("Bea").ContextGraph);
        }

        [Fact]
        public void EditingAUserWithoutRenamingKeepsItsFile()
        {
            // null keeps the name, so the user's file must still be there after OK.
            EditInUserList(User.Create("Carl"), null);

            Assert.True(File.Exists(UserFile("Carl")));
        }

        [Fact]
        public void RenamingAUserInTheListMovesItsFile()
        {
            EditInUserList(User.Create("Dora"), "Dina");

            Assert.True(File.Exists(UserFile("Dina")));
            Assert.False(File.Exists(UserFile("Dora")));
            Assert.NotNull(UserManager.Instance.GetUser("Dina"));
        }

        [Fact]
        public void RenamingAUserToAnotherUsersNameKeepsThatUser()
        {
            User ivo = User.Create("Ivo");
            ivo.XoBarTimer = 1234;
            UserManager.Instance.Store(ivo);

            // OK dismisses the refusal message; the edit dialog itself is accepted inside
            // EditInUserList.
            List<string> messages = AnswerMessageBoxes("OK", delegate { EditInUserList(User.Create("Hana"), "Ivo"); });

            Assert.Equal(new[] { "A user with the name 'Ivo' already exists. User not renamed." }, messages);
            Assert.True(File.Exists(UserFile("Hana")));
            bool converted;
            // Loading Ivo's file back shows that its timer value of 1234 was not overwritten by
            // Hana's data.
            Assert.Equal(1234, ((User)application.PersistenceManager.Load(UserFile("Ivo"), out converted)).XoBarTimer);
            // The shared manager holds users from other tests, so only these two names are
            // compared, in sorted order.
            Assert.Equal(new[] { "Hana", "Ivo" }, UserManager.Instance.Users.Select(u => u.Name).Where(n => n == "Hana" || n == "Ivo").OrderBy(n => n));
        }

        [Fact]
        public void AnUnreadableUserFileIsLeftOutAtTheStart()
        {
            // The start reads the users of its own data folder; the conversion offered for the
            // unreadable file is declined.
            string directory = Path.Combine(exportDirectory, "data");
            // A separate persistence folder under the export folder means this start sees only Fay
            // and Gus, and Dispose removes the folder.
            SetField(application, "persistenceManager", new PersistenceManager(directory));
            application.PersistenceManager.StoreData("Fay.posuser.cfg", User.Create("Fay"));
            // Six bytes that do not form a stored user, which makes Gus unreadable.
            File.WriteAllBytes(Path.Combine(directory, "Gus.posuser.cfg"), new byte[] { 0, 1, 2, 3, 4, 5 });
            UserManager next = null;

            // Answering No declines the offered conversion, so Gus is left out.
            AnswerMessageBoxes("No", delegate { next = (UserManager)Activator.CreateInstance(typeof(UserManager), true); });

            Assert.Equal(new[] { "Fay" }, next.Users.Select(u => u.Name));
            Assert.NotNull(next.GetUser("Fay"));
        }

        [Fact]
        public void AUserWhoseSixContextsLackTheRestingStateBecomesTheCurrentUserAfterTheMessage()
        {
            StartBarAndUnit();
            // The standalone unit's connect gives it its instruments, which a user change selects.
            byte[] connectionData = null;
            bool showSetupConnectionWindow = false;
            ((Xo4Unit)GetField(application, "unitBase")).Connect(ref connectionData, ref showSetupConnectionWindow);
            // Saved because the user change replaces the static SystemController, and restored in
            // finally for later tests.
            SystemController system = Hub.SystemController;
            User erik = User.Create("Erik");
            ContextGraph graph = new ContextGraph(erik.ContextGraph.Unit);
            // The six contexts leave out 'All instruments resting', the state that the error
            // message names.
            foreach (string context in new[] { "Micro motor forward", "Micro motor (MX) forward", "Turbine forward", "Scaler forward", "Lamp forward", "Camera forward" })
            {
                graph.AddState(context);
            }
            erik.ContextGraph = graph;
            // Setting the private field makes erik current without raising the change event, which
            // the test raises itself next.
            SetField(UserManager.Instance, "currentUser", erik);
            try
            {
                List<string> messages = AnswerMessageBoxes("OK", delegate { Invoke(application, "OnCurrentUserChanged", erik, EventArgs.Empty); });

                Assert.Equal("Error 'All instruments resting' state not found", messages[0]);
                // After the message, the test expects the first added context to be the current
                // one.
                Assert.Equal("Micro motor forward", Hub.SystemController.CurrentContextState);
            }
            finally
            {
                Hub.SystemController = system;
            }
        }

        [Fact]
        public void TopInTheTrayMenuDocksTheBarAtTheTopAndIsStored()
        {
            StartBarAndUnit();

            Invoke(application, "ContextMenu_TopScreenHandler", null, EventArgs.Empty);

            // The expected top is the top of the first screen's working area.
            Assert.Equal(Screen.AllScreens[0].WorkingArea.Top, bar.Top);
            // A fresh Load reads the stored configuration, so this shows the choice was saved and
            // not only applied.
            Assert.True(ApplicationConfiguration.Load().DockAtTop);
        }

        [Fact]
        public void GeneralConfigurationOkStoresTheRoomName()
        {
            StartBarAndUnit();

            AcceptDialog<GeneralConfigurationForm>(
                delegate(GeneralConfigurationForm form) { form.Controls.OfType<TextBox>().First().Text = "Room 7"; },
                delegate { Invoke(LaunchMenuManager.Instance, "OnShowGeneralConfiguration", null, EventArgs.Empty); });

            // The first text box of the general form was filled with the room name, and OK must
            // have stored it.
            Assert.Equal("Room 7", ApplicationConfiguration.Load().RoomName);
        }

        /// <summary>
        /// Stores the user, then edits it through the user list's Edit button and its dialog;
        /// newName null leaves the name as it is.
        /// </summary>
        private static void EditInUserList(User user, string newName)
        {
            // Stored first so that the list edits a user that already has a file.
            UserManager.Instance.Store(user);
            using (UserListForm form = new UserListForm())
            {
                form.Users = new User[] { user };
                AcceptDialog<EditUserForm>(
                    delegate(EditUserForm dialog)
                    {
                        if (newName != null)
                        {
                            dialog.Controls.OfType<TextBox>().First().Text = newName;
                        }
                    },
                    delegate { Invoke(form, "editUserButton_Click", null, EventArgs.Empty); });
            }
        }

        /// <summary>
        /// Runs action, which opens a modal T; a timer edits that dialog and presses its OK button.
        /// </summary>
        private static void AcceptDialog<T>(Action<T> edit, Action action) where T : Form
        {
            // The action blocks in ShowDialog, but a WinForms timer still ticks inside that modal
            // message loop, which lets it reach the dialog.
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    // Polls every 100 ms for a visible T; ticks do nothing until the dialog shows.
                    T dialog = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (dialog != null)
                    {
                        // Stopped before editing so the same dialog is not clicked twice.
                        timer.Stop();
                        edit(dialog);
                        ((Button)dialog.AcceptButton).PerformClick();
                    }
                };
                timer.Start();
                action();
            }
        }

        /// <summary>
        /// Runs action while a timer answers each message box it shows with the button of that
        /// text (or its only button); returns the messages in the order shown.
        /// </summary>
        internal static List<string> AnswerMessageBoxes(string answer, Action action)
        {
            List<string> messages = new List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    // Message boxes are matched by the type name MessageBoxForm, since that type
                    // is not referenced directly.
                    Form box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        // The text is read from a private field before the box is closed.
                        messages.Add((string)GetField(box, "msgbox_text"));
                        // The button labelled with answer is clicked; a box with no such button
                        // must have exactly one button, or Single throws.
                        Button[] buttons = box.Controls.OfType<Button>().ToArray();
                        (buttons.FirstOrDefault(b => b.Text == answer) ?? buttons.Single()).PerformClick();
                    }
                };
                // The timer keeps running, so every box shown during action is answered in turn.
                timer.Start();
                action();
            }
            return messages;
        }

        /// <summary>
        /// The bar, the standalone unit with its screen guides, the settings service and the tray
        /// menu, as the Application constructor sets them up.
        /// </summary>
        private void StartBarAndUnit()
        {
            // The settings service is exposed before the unit receives the service manager.
            ServiceManager serviceManager = new ServiceManager();
            serviceManager.Expose(new PosService("XO_CARE_SETTINGS_SERVICE", new SettingsService(new GetSettingDelegate(application.GetSetting))));
            SetField(application, "serviceManager", serviceManager);
            // Holds one working area per screen, taken before the bar is set up.
            SetField(application, "originalWorkingAreaSize", Screen.AllScreens.Select(s => s.WorkingArea).ToArray());

            Xo4Unit unit = new Xo4Unit();
            unit.Initialize(true);
            unit.SetServiceManager(serviceManager);
            unit.OnReady();
            SetField(application, "unitBase", unit);

            bar = new XoBar();
            SetField(application, "bar", bar);
            // The tray icon is set up before its context menu.
            Invoke(application, "NotifyIcon_Setup");
            Invoke(application, "ContextMenu_Setup");
        }

        private static string UserFile(string name)
        {
            // All user files sit directly in the shared data folder, named as the user name plus
            // .posuser.cfg.
            return Path.Combine(DataDirectory, name + ".posuser.cfg");
        }

        private static void SetField(object target, string name, object value)
        {
            // GetType gives the runtime type, and GetField with NonPublic does not return private
            // fields declared on base classes, so the field must be declared on that type itself.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static object GetField(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Invoke(object target, string method, params object[] arguments)
        {
            // Finds a non-public instance method by name; if the name were overloaded, GetMethod
            // would throw AmbiguousMatchException.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }
    }
}
