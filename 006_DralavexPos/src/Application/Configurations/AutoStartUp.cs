/*
 * Registers, checks for and removes a Windows Task Scheduler task that starts the executing
 * assembly at user logon with the highest run level. Each member opens its own TaskService and
 * disposes it afterwards. All three look the task up by the same fixed name in the scheduler's
 * root folder, so any task with that name counts as enabled.
 */
using System.Reflection;
using System.IO;
using Microsoft.Win32.TaskScheduler;

namespace Dralavex.Pos.Application.Configurations
{
    public static class AutoStartUp
    {
        private static string TaskName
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
                return Assembly.GetExecutingAssembly().Location;
            }
        }

        /// <summary>
        /// True when the root folder holds a task with the fixed name; only its existence is
        /// checked, not its trigger or action.
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                bool isEnabled;

                TaskService taskService = new TaskService();
                isEnabled = taskService.GetTask(TaskName) != null;

                taskService.Dispose();

                return isEnabled;
            }
        }

        public static void Enable()
        {
            TaskService taskService = new TaskService();
            TaskDefinition taskDefinition = taskService.NewTask();
            taskDefinition.RegistrationInfo.Description = "Launch XO Smart Link at start-up";
            taskDefinition.Principal.RunLevel = TaskRunLevel.Highest;
            taskDefinition.Triggers.Add(new LogonTrigger());
            // Runs the executing assembly's file with no arguments, with that file's folder as the
            // working directory so relative paths resolve beside it.
            taskDefinition.Actions.Add(new ExecAction(SmartLinkExecutablePath, null, new FileInfo(SmartLinkExecutablePath).DirectoryName));
            taskService.RootFolder.RegisterTaskDefinition(TaskName, taskDefinition);
            taskService.Dispose();
        }

        public static void Disable()
        {
            TaskService taskService = new TaskService();
            taskService.RootFolder.DeleteTask(TaskName);
            taskService.Dispose();
        }
    }
}
