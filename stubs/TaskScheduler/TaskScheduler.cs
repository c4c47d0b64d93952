// Stands in for the TaskScheduler NuGet package (Microsoft.Win32.TaskScheduler 2.12.1.0), which only wraps the
// Windows Task Scheduler and fails under Mono. Only the members that 001 Program.cs and 006 AutoStartUp.cs call.
// Each registered task is kept as a text file "<name>.task" in the folder named by the environment variable
// TASKSCHEDULER_STANDIN_DIR (default: <LocalApplicationData>/TaskScheduler), so it can be seen to appear and go.
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

[assembly: AssemblyVersion("2.12.1.0")]

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskRunLevel
    {
        LUA = 0,
        Highest = 1
    }

    public class TaskService : Component
    {
        private readonly TaskFolder rootFolder;

        /// <summary>
        /// The library's TaskService connects to the Windows Task Scheduler service here; this stub
        /// connects to nothing, so construction does not fail for lack of a service.
        /// </summary>
        public TaskService()
        {
            string directory = Environment.GetEnvironmentVariable("TASKSCHEDULER_STANDIN_DIR");
            if (string.IsNullOrEmpty(directory))
            {
                directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TaskScheduler");
            }
            rootFolder = new TaskFolder(directory);
        }

        public TaskFolder RootFolder
        {
            get { return rootFolder; }
        }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        /// <summary>The registered task, or null when there is none under that name.</summary>
        public Task GetTask(string taskPath)
        {
            string name = taskPath.TrimStart('\\');
            return File.Exists(rootFolder.FileOf(name)) ? new Task(name) : null;
        }
    }

    public class TaskFolder
    {
        private readonly string directory;

        internal TaskFolder(string directory)
        {
            this.directory = directory;
        }

        internal string FileOf(string name)
        {
            return Path.Combine(directory, name + ".task");
        }

        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            string name = path.TrimStart('\\');
            StringBuilder text = new StringBuilder();
            text.AppendLine("Name: " + name);
            text.AppendLine("Description: " + definition.RegistrationInfo.Description);
            text.AppendLine("RunLevel: " + definition.Principal.RunLevel);
            foreach (Trigger trigger in definition.Triggers.Items)
            {
                text.AppendLine("Trigger: " + trigger.GetType().Name);
            }
            foreach (Action action in definition.Actions.Items)
            {
                ExecAction exec = action as ExecAction;
                text.AppendLine("Action: " + action.GetType().Name);
                if (exec != null)
                {
                    text.AppendLine("Path: " + exec.Path);
                    text.AppendLine("Arguments: " + exec.Arguments);
                    text.AppendLine("WorkingDirectory: " + exec.WorkingDirectory);
                }
            }
            // The library hands the definition to the Task Scheduler service, which can reject it
            // or a caller without the needed rights; this stub checks neither the definition nor
            // the caller.
            Directory.CreateDirectory(directory);
            File.WriteAllText(FileOf(name), text.ToString());
            return new Task(name);
        }

        public void DeleteTask(string name, bool exceptionOnNotExists = true)
        {
            string file = FileOf(name.TrimStart('\\'));
            if (!File.Exists(file))
            {
                if (exceptionOnNotExists)
                {
                    throw new FileNotFoundException("The task does not exist.", name);
                }
                return;
            }
            File.Delete(file);
        }
    }

    public class Task
    {
        private readonly string name;

        internal Task(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public string Path
        {
            get { return "\\" + name; }
        }
    }

    public class TaskDefinition
    {
        private readonly TaskRegistrationInfo registrationInfo = new TaskRegistrationInfo();
        private readonly TaskPrincipal principal = new TaskPrincipal();
        private readonly TriggerCollection triggers = new TriggerCollection();
        private readonly ActionCollection actions = new ActionCollection();

        internal TaskDefinition()
        {
        }

        public TaskRegistrationInfo RegistrationInfo
        {
            get { return registrationInfo; }
        }

        public TaskPrincipal Principal
        {
            get { return principal; }
        }

        public TriggerCollection Triggers
        {
            get { return triggers; }
        }

        public ActionCollection Actions
        {
            get { return actions; }
        }
    }

    public class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public class TaskPrincipal
    {
        public TaskRunLevel RunLevel { get; set; }
    }

    public abstract class Trigger
    {
    }

    public class LogonTrigger : Trigger
    {
    }

    public class TriggerCollection
    {
        internal readonly List<Trigger> Items = new List<Trigger>();

        public TTrigger Add<TTrigger>(TTrigger unboundTrigger) where TTrigger : Trigger
        {
            Items.Add(unboundTrigger);
            return unboundTrigger;
        }
    }

    public abstract class Action
    {
    }

    public class ExecAction : Action
    {
        public ExecAction(string path, string arguments = null, string workingDirectory = null)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string Path { get; set; }

        public string Arguments { get; set; }

        public string WorkingDirectory { get; set; }
    }

    public class ActionCollection
    {
        internal readonly List<Action> Items = new List<Action>();

        public TAction Add<TAction>(TAction action) where TAction : Action
        {
            Items.Add(action);
            return action;
        }
    }
}
