/*
 * Keeps the in-memory list of User objects, loads them from *.posuser.cfg files at startup, saves,
 * imports, exports and deletes them through Application.Instance.PersistenceManager, and tracks
 * which one is current. The static constructor builds NULL_USER and then the single instance,
 * whose constructor reads the user files and creates a default user when none load. Assigning
 * CurrentUser raises BeforeCurrentUserChangedEvent, then CurrentUserChangedEvent. A registered
 * service lets other modules read the user list and the current user and switch users at once or
 * later, using a service User type that carries only a name and image bytes.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Dralavex.Pos.Services.UserManagement;
using Dralavex.Pos.Services.UserManagement.Interface;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Application.Localization;
using XoCareUser = Dralavex.Pos.Services.UserManagement.Interface.User;

namespace Dralavex.Pos.Application.Configurations
{
    /// <summary>
    /// Handles user administration and persistence.
    /// </summary>
    public class UserManager
    {
        /// <summary>
        /// Maximum number of users in the system
        /// </summary>
        private static readonly int MAX_USERS = 15;

        /// <summary>
        /// Set by OnServiceDelayedSetCurrentUser and cleared by DelayedSetCurrentUser; a requested
        /// user becomes current only when DelayedSetCurrentUser runs.
        /// </summary>
        private bool delayedSetUserPending = false;

        private XoCareUser delayedSetNextUser;

        private static UserManager instance;

        public static UserManager Instance { get { return instance; } }

        /// <summary>
        /// Created by User.Create with an empty name and never added to users; if the default user
        /// file cannot be loaded, Create ends the process while this class is first initialised.
        /// </summary>
        public static User NULL_USER;

        private User currentUser;

        /// <summary>
        /// Copies the list into a new array on every read; changing the array does not change the
        /// list, but the User objects inside are shared.
        /// </summary>
        public User[] Users { get { return (User[])users.ToArray(typeof(User)); } }

        public int UserCount { get { return users.Count; } }

        public User CurrentUser
        {
            get { return currentUser; }
            // The before-event fires only when a previous user exists and gets that old user as
            // sender; the after-event gets the new user. Both fire even when the same user is
            // assigned again, which Export uses. The console colour is switched around each event,
            // so handler output is coloured, and it ends as Gray.
            set
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                if (BeforeCurrentUserChangedEvent != null)
                    if (currentUser != null)
                        BeforeCurrentUserChangedEvent(currentUser, new EventArgs());

                currentUser = value;
                Console.ForegroundColor = ConsoleColor.Red;
                if (CurrentUserChangedEvent != null)
                    CurrentUserChangedEvent(currentUser, new EventArgs());
                Console.ForegroundColor = ConsoleColor.Gray;
            }
        }

        /// <summary>
        /// Static call event handling users, that is before a new user is active.
        /// Used by plugin help managers, to store maximum zoom-level and position, so the plugin user can start new user from zero-zoom in centre.
        /// </summary>
        public static EventHandler BeforeCurrentUserChangedEvent;
        /// <summary>
        /// Static call event handling users
        /// </summary>
        public static EventHandler CurrentUserChangedEvent;

        /// <summary>
        /// NULL_USER is built first, so the default user file is read before the instance
        /// constructor reads the user files.
        /// </summary>
        static UserManager()
        {
            NULL_USER = User.Create("");
            instance = new UserManager();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the list exists and is empty when
        /// ReadUsers starts.
        /// </summary>
        private ArrayList users = new ArrayList();

        /// <summary>
        /// Loads existing users.
        /// </summary>
        private UserManager()
        {
            ReadUsers();
            if (users.Count == 0)
            {
                // User manager failed to find users - start with default account.
                MessageBox.Show(Strings.STR_MSG_NO_USERS_FOUND);
                users.Add(User.Create("User"));
                // Written with StoreData under the same file name Store would use, because the
                // user was already added to the list.
                Application.Instance.PersistenceManager.StoreData("User.posuser.cfg", users[0]);
            }
        }

        /// <summary>
        /// Returns true if user limit is reached.
        /// </summary>
        /// <param name="iOffset">offset in limit. used to evaluate if limit is reach in an operation adding or removing users.</param>
        public bool CheckUserLimitReached(int iOffset)
        {
            // The limit is MAX_USERS plus the offset: with offset 0, fourteen users pass and
            // fifteen are refused; with offset 1 the refusal starts at sixteen. A refusal also
            // shows a message box.
            if (UserCount >= MAX_USERS + iOffset)
            {
                string strMessage = Strings.STR_MSG_USER_LIMIT_REACHED_MESSAGE;
                string strCaption = Strings.STR_MSG_USER_LIMIT_REACHED_CAPTION;
                MessageBox.Show(strMessage, strCaption);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if the given user exists in the current user set.
        /// </summary>
        /// <param name="name">Name of user to test for</param>
        public bool Exists(string name)
        {
            // Names are compared with ==, so the match is exact and case-sensitive; checkExists
            // below applies the same test.
            foreach (Object o in users)
                if (((User)o).Name == name)
                    return true;

            return false;
        }

        /// <summary>
        /// Gets user for a given name.
        /// </summary>
        /// <param name="name">name.</param>
        public User GetUser(string name)
        {
            foreach (User user in users)
                if (user.Name == name)
                    return user;

            // Returns the first user with that exact name, or null.
            return null;
        }

        /// <summary>
        /// Imports user configuration from a given file.
        /// </summary>
        /// <param name="file">File to import from</param>
        public void Import(string file)
        {
            bool bImportedFileFormatNeedsUpdate = false;

            if (CheckUserLimitReached(0))
                return;

            try
            {
                // The format-update flag is ignored here because the imported user is always
                // written by Store below.
                User user = (User)Application.Instance.PersistenceManager.Load(file, out bImportedFileFormatNeedsUpdate);
                if (checkExists(user.Name))
                {
                    string message = Strings.STR_MSG_USER_ALREADY_EXISTS;
                    string caption = Strings.STR_WARNING;
                    // Answering anything but Yes leaves the list and the files unchanged.
                    if (MessageBox.Show(message, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
                        return;

                    // Picks the first free numbered name: if User and User (1) both exist, an
                    // imported User becomes User (2).
                    int count = 1;
                    string name = string.Format("{0} ({1})", user.Name, count++);
                    while (checkExists(name))
                        name = string.Format("{0} ({1})", user.Name, count++);

                    user.Name = name;
                }

                users.Add(user);
                // Store finds the entry just added under the same name, removes it and adds it
                // again, so the list ends with one entry and the file is written.
                Store(user);
            }
            catch (Exception ex)
            {
                // Prints the whole chain of inner exceptions to the console, then shows one
                // message naming the file; every failure in the try, including a failed cast, ends
                // here.
                Exception inner = ex;
                while (inner != null)
                {
                    Console.WriteLine("---------------------");
                    Console.WriteLine("Exception: " + inner.GetType().ToString());
                    Console.WriteLine("Message: " + inner.Message);
                    Console.WriteLine(inner.StackTrace);
                    inner = inner.InnerException;
                }
                MessageBox.Show(string.Format(Strings.STR_MSG_USER_ERROR_LOADING, file), string.Format(Strings.STR_ERROR));
            }
        }

        private bool checkExists(string username)
        {
            foreach (Object o in users)
                if (((User)o).Name == username)
                    return true;

            return false;
        }

        /// <summary>
        /// Exports the user configuration to a given file.
        /// </summary>
        /// <param name="file">File to export to</param>
        /// <param name="user">User to export</param>
        public void Export(string file, User user)
        {
            // Exporting the current user first saves it, then reassigns it so both change events
            // fire again before the export file is written; users are matched by name.
            if (CurrentUser != null && user.Name == CurrentUser.Name)
            {
                // Current user - export settings in use at the moment...
                Instance.Store(Instance.CurrentUser);
                Instance.CurrentUser = Instance.CurrentUser;
            }

            Application.Instance.PersistenceManager.Store(file, user);
        }

        public string GetFile(User user)
        {
            // Builds DataDirectory plus a backslash plus the name, with the extension .posdata.cfg
            // rather than the .posuser.cfg used by Store and ReadUsers.
            return Application.Instance.PersistenceManager.DataDirectory + @"\" + user.ToString() + ".posdata.cfg";
        }

        /// <summary>
        /// Deletes user from system.
        /// </summary>
        public bool Delete(User user)
        {
            // Check that user exists.
            if (!users.Contains(user))
                return false;

            // The file is deleted before the list changes, so a failed deletion leaves the user
            // listed and returns false. Contains compares references, as User does not override
            // Equals.
            if (!DeleteUserFileByName(user.Name))
                return false;

            users.Remove(user);
            return true;
        }

        /// <summary> Deletes the user file for the given user name </summary>
        public bool DeleteUserFileByName(String userName)
        {
            // persistence manager handles deletion because it knows about directory structure.
            try
            {
                // Only UnauthorizedAccessException and IOException are turned into a message and
                // false; any other exception passes to the caller.
                Application.Instance.PersistenceManager.DeleteData(userName + ".posuser.cfg");
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show(Strings.STR_MSG_USER_INSUFFICENT_PRIVILEGES_TO_DELETE, Strings.STR_ERROR);
                return false;
            }
            catch (IOException)
            {
                MessageBox.Show(Strings.STR_MSG_FILE_IN_USE_OR_DOES_NOT_EXIST, Strings.STR_ERROR);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores user in persistent storage.
        /// </summary>
        public void Store(User user)
        {
            // find user in users
            User u = null;
            // Keeps the last user with a matching name, removes only that one and appends the
            // given user, so a stored user moves to the end of the list.
            foreach (User storedUser in users)
                if (storedUser.Name == user.Name)
                    u = storedUser;

            if (u != null)
                users.Remove(u);

            // add updated user
            users.Add(user);

            // store user
            Application.Instance.PersistenceManager.StoreData(user.ToString() + ".posuser.cfg", user);
        }

        /// <summary>
        /// Reads users from data directory.
        /// </summary>
        private void ReadUsers()
        {
            // When more than MAX_USERS files are found, only the first fifteen of the array
            // returned by GetFiles are kept after a warning.
            string[] files = Application.Instance.PersistenceManager.GetFiles("*.posuser.cfg");

            if (files.Length > MAX_USERS)
            {
                string strMessage = Strings.STR_MSG_TOO_MANY_USER_FILES_MESSAGE;
                string strCaption = Strings.STR_MSG_TOO_MANY_USER_FILES_CAPTION;
                MessageBox.Show(strMessage, strCaption);

                string[] newFiles = new string[MAX_USERS];
                for (int i = 0; i < MAX_USERS; ++i)
                {
                    newFiles[i] = files[i];
                }
                files = newFiles;
            }

            foreach (string file in files)
            {
                // to be set to true and resaved should the format be found to be an old one
                bool bFileFormatNeedsUpdate = false;

                User user = null;
                try
                {
                    // A file that fails to load is reported and skipped; one whose format needs
                    // updating is rewritten by Store right after being added, which replaces it in
                    // the list without duplicating it.
                    user = (User)Application.Instance.PersistenceManager.Load(file, out bFileFormatNeedsUpdate);
                }
                catch (Exception)
                {
                    MessageBox.Show(string.Format(Strings.STR_MSG_USER_ERROR_LOADING, file), Strings.STR_ERROR);
                }
                // A file that could not be read or converted is left out; Load or the message above said so.
                if (user == null)
                    continue;
                users.Add(user);
                if (bFileFormatNeedsUpdate)
                    Store(user);
            }
        }

        #region Service implementation

        /// <summary>
        /// Registers usermanagement service.
        /// </summary>
        public void RegisterUserManagementService(ServiceManager serviceManager)
        {
            // Wires the four service entries to this instance's methods and exposes them under the
            // name XO_CARE_USER_MANAGEMENT_SERVICE.
            UserManagementService service = new UserManagementService();
            service.getCurrentUserDelegate = new GetCurrentUserDelegate(OnServiceGetCurrentUser);
            service.setCurrentUserDelegate = new SetCurrentUserDelegate(OnServiceSetCurrentUser);
            service.getUserListDelegate = new GetUserListDelegate(OnServiceGetUserList);
            service.delayedSetCurrentUserDelegate = new SetCurrentUserDelegate(OnServiceDelayedSetCurrentUser);

            serviceManager.Expose(new PosService("XO_CARE_USER_MANAGEMENT_SERVICE", service));
        }


        /// <summary>
        /// Changes to the pending user set - can be used by plugins, to avoid every PlugIn will clear their module per change user 
        /// deletageur shall run before system call the full linkcontrol ClearPlugIn
        /// notice - this function should no be exposed as a public service.
        /// </summary>
        public void DelayedSetCurrentUser()
        {
            // Does nothing without a pending request. If the switch throws, the flag stays set, so
            // the next call tries the same user again.
            if (delayedSetUserPending)
                OnServiceSetCurrentUser(delayedSetNextUser);
            delayedSetUserPending = false;
        }

        /// <summary>
        /// Delayed set user, that is module depended users - keep internal data for plugin module, and only call a simply change user event
        /// </summary>
        public void OnServiceDelayedSetCurrentUser(XoCareUser user)
        {
            // Only the latest request is kept: two calls before DelayedSetCurrentUser leave just
            // the second user pending.
            delayedSetNextUser = user;
            delayedSetUserPending = true;
        }

        /// <summary>
        /// Gets list of users in system.
        /// </summary>
        public XoCareUser[] OnServiceGetUserList()
        {
            // Each access to Users copies the list again, and each ImageData read serializes that
            // user's photo afresh.
            XoCareUser[] outUsers = new XoCareUser[Users.Length];
            for (int i = 0; i < Users.Length; ++i)
            {
                outUsers[i] = new XoCareUser();
                outUsers[i].Name = Users[i].Name;
                outUsers[i].ImageByteStream = Users[i].ImageData;
            }
            return outUsers;
        }

        /// <summary>
        /// Gets current user.
        /// </summary>
        public XoCareUser OnServiceGetCurrentUser()
        {
            // Throws NullReferenceException if no user is current.
            return new XoCareUser() { Name = CurrentUser.Name, ImageByteStream = CurrentUser.ImageData };
        }

        /// <summary>
        /// Changes current user.
        /// </summary>
        public void OnServiceSetCurrentUser(XoCareUser user)
        {
            // Switches to the first user with the same name; assigning CurrentUser raises both
            // change events. An unknown name throws NullReferenceException with the message User
            // not found, so callers must catch that type.
            foreach (User knownUser in Users)
                if (knownUser.Name == user.Name)
                {
                    CurrentUser = knownUser;
                    return;
                }

            throw new NullReferenceException("User not found");
        }

        #endregion
    }
}
