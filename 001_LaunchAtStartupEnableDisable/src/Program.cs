using System;
using System.IO;

using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;

namespace LaunchAtStartupEnableDisable
{
	static class Program
	{
        /// <summary>
        /// The same name is used to register, look up and delete the task, so changing it leaves
        /// any task already registered under the old name in place.
        /// </summary>
        public static string TaskName
        {
            get
            {
                return "LaunchXoSmartLink";
            }
        }
        private static string SmartLinkExecutablePath
        {
            get
            {
                // The path follows the working directory at launch, not the location of this
                // executable, so the utility must be started from the folder holding
                // XOSmartLink.exe.
                return Directory.GetCurrentDirectory() + @"\XOSmartLink.exe";
            }
        }

        public static void Enable()
        {
            try
            {
                // Get the service on the local machine
                TaskService ts = new TaskService();

                // Create a new task definition and assign properties
                TaskDefinition td = ts.NewTask();
                td.RegistrationInfo.Description = "Launch DRALAVEX Smart Link at start-up";
                // Highest run level makes the task start the application elevated at every logon.
                td.Principal.RunLevel = TaskRunLevel.Highest;

                // Create a trigger that will fire the task at logon
                td.Triggers.Add(new LogonTrigger());

                // Create an action that will launch the application whenever the trigger fires
                td.Actions.Add(new ExecAction(SmartLinkExecutablePath));

                // Register the task in the root folder
                ts.RootFolder.RegisterTaskDefinition(TaskName, td);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Failed to enable start-up task ({0})", ex.Message));
            }
        }

        public static void Disable()
        {
            // Get the service on the local machine
            TaskService ts = new TaskService();
            // DeleteTask is only called when the task exists, so disabling an already disabled
            // task does nothing.
            if (ts.GetTask(TaskName) != null)
            {
                ts.RootFolder.DeleteTask(TaskName);
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                // Using a form frees console to allow setting up enable/disable as a VBscript 'BAT' file
                EnableDisableForm enableDisableForm = new EnableDisableForm();
                enableDisableForm.ShowDialog();
                return;
            }
            else if (args.Length == 1)
            {
                try
                {
                    if (args[0] == "-enable")
                    {
                        // The exception from Disable is caught by the handler below, so a failed
                        // delete never reaches Enable; errors inside Enable show their own message
                        // box instead.
                        Disable();      // Always disable before to allow task to be modified, even it exists already
                        Enable();
                        return;
                    }
                    else if (args[0] == "-disable")
                    {
                        Disable();
                        return;
                    }
                    else
                    {
                        Console.WriteLine("usage: '-enable' to enable, '-disable' to disable");
                    }
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show("error: " + e.Message, e.GetType().ToString());
                }
            }

            // Reached after the usage text for an unknown switch and for two or more arguments;
            // the enable and disable paths return before it.
            Console.WriteLine("Invalid argument");
        }
	}
}
