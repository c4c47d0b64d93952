/*
 * Prepares a shared data folder under the machine-wide application data location so ordinary users
 * can modify it. Main warns when the process is not in the Administrators role but continues
 * anyway. It creates the folder if absent, then writes an Allow-Modify rule for the built-in Users
 * group onto the folder and each file directly inside it. Any failure is caught once and shown in
 * message boxes.
 */
namespace SetupProgramDataDirectories
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Windows.Forms;

    static class Program
    {
        /// <summary>
        /// Rebuilt on every access from the all-users application data path plus a fixed subfolder,
        /// so Main's several uses resolve to the same location.
        /// </summary>
        static string DataDirectory
        {
            get
            {
                return Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData
                    ) + @"\XO POS";
            }
        }

        static string ProgramDirectory
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
        }

        /// <summary>
        /// Never throws: any failure while reading the current identity counts as not an
        /// administrator.
        /// </summary>
        public static bool UserIsAdmin()
        {
            try
            {
                // get the currently logged in user
                WindowsIdentity identity = WindowsIdentity.GetCurrent();

                WindowsPrincipal principal = new WindowsPrincipal(identity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }

        [STAThread]
        static void Main()
        {
            // Only a warning: setup continues either way, and missing rights surface as an
            // exception in the catch block below.
            if (!UserIsAdmin())
                MessageBox.Show("Installing without administrator rights");

            // To modify the system-wide data directory and files, their
            // permissions must be changed.

            // To do that, we need to get the built-in Users SID (S-1-5-32-545).

            // To set the file permissions, we instantiate
            // convenience classes i.e. DirectorySecurity, FileSecurity, etc.

            // let the local "Users" group read, write and delete, but not
            // change the permissions or take ownership

            try
            {
                if (!Directory.Exists(DataDirectory))
                {
                    Directory.CreateDirectory(DataDirectory);
                }

                // The rule built from this SID has no inheritance flags, so it covers the folder
                // object alone. That is why each file gets its own rule below, and GetFiles
                // returns only top-level files, leaving subfolders unchanged.
                var usersSID = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                // create the directory permissions
                var directoryAccessRules = new DirectorySecurity();

                // allow "Users" to modify the directory
                directoryAccessRules.SetAccessRule(new FileSystemAccessRule(usersSID, FileSystemRights.Modify, AccessControlType.Allow));

                // update the directory ACL
                Directory.SetAccessControl(DataDirectory, directoryAccessRules);

                // allow "Users" to modify the files within the directory

                // get the directory files
                var fileCollection = Directory.GetFiles(DataDirectory);

                // modifies permissions on each file within the directory
                foreach (string file in fileCollection)
                {
                    // create the file permissions
                    var fileSecurity = new FileSecurity();

                    // allow "Users" to modify the file
                    fileSecurity.SetAccessRule(new FileSystemAccessRule(usersSID, FileSystemRights.Modify, AccessControlType.Allow));

                    // update the file ACL
                    File.SetAccessControl(file, fileSecurity);
                }
            }
            catch (Exception ex)
            {
                var message = string.Format(
                    "Error modifying access control on DRALAVEX Smart Link data files: {0} ({1})",
                    ex.Message, ex.GetType().ToString());
                // The stack trace follows in a second box, and Main then returns normally, so a
                // failure is not reflected in the exit code.
                MessageBox.Show(message, "Error modfying data files");
                MessageBox.Show(ex.StackTrace);
            }
        }
    }
}
