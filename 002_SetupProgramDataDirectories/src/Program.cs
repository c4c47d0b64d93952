namespace SetupProgramDataDirectories
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Windows.Forms;

    static class Program
    {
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
            if (!UserIsAdmin())
                MessageBox.Show("Installing without administrator rights");

            // To modify the system-wide data directory and files, their
            // permissions must be changed.

            // To do that, we need to get the worldwide SID (S-1-1-0).

            // To set the file permissions, we instantiate
            // convenience classes i.e. DirectorySecurity, FileSecurity, etc.

            // assign the "Everyone" account full control

            try
            {
                if (!Directory.Exists(DataDirectory))
                {
                    Directory.CreateDirectory(DataDirectory);
                }

                var everyoneSID = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

                // create the directory permissions
                var directoryAccessRules = new DirectorySecurity();

                // allow "Everyone" full control of the directory
                directoryAccessRules.SetAccessRule(new FileSystemAccessRule(everyoneSID, FileSystemRights.FullControl, AccessControlType.Allow));

                // update the directory ACL
                Directory.SetAccessControl(DataDirectory, directoryAccessRules);

                // assign the "Everyone" account full control to files within the directory

                // get the directory files
                var fileCollection = Directory.GetFiles(DataDirectory);

                // modifies permissions on each file within the directory
                foreach (string file in fileCollection)
                {
                    // create the file permissions
                    var fileSecurity = new FileSecurity();

                    // allow "Everyone" full control of the file
                    fileSecurity.SetAccessRule(new FileSystemAccessRule(everyoneSID, FileSystemRights.FullControl, AccessControlType.Allow));

                    // update the file ACL
                    File.SetAccessControl(file, fileSecurity);
                }
            }
            catch (Exception ex)
            {
                var message = string.Format(
                    "Error modifying access control on DRALAVEX Smart Link data files: {0} ({1})",
                    ex.Message, ex.GetType().ToString());
                MessageBox.Show(message, "Error modfying data files");
                MessageBox.Show(ex.StackTrace);
            }
        }
    }
}
