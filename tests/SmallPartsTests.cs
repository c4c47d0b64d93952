/*
 * Exercises three smaller pieces through their entry points. The startup tests call the launcher's
 * private Main by reflection and capture its console output. The launcher writes its task record
 * into a folder named by an environment variable, and the tests read that record back. The action
 * tests drive a counting ActionBase with sequences of execute and release calls, and round-trip
 * objects through SerializationUtillity. The plug-in tests load serialized settings into
 * FootMousePlugIn and read back what Unload hands out.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.PlugIns.FootMouse;
using Xunit;

namespace Dralavex.Tests
{
    /// <summary>
    /// 001: the -enable / -disable / bad argument jobs through the program's own Main, with the task
    /// scheduler stand-in keeping its records in a temporary folder.
    /// </summary>
    public class LaunchAtStartupTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, and xUnit makes one instance per test, so no two tests share a
        /// task folder.
        /// </summary>
        private readonly string taskDirectory = Path.Combine(Path.GetTempPath(), "tasks-" + Guid.NewGuid().ToString("N"));
        private readonly string taskFile;

        public LaunchAtStartupTests()
        {
            // Set before any Main call so that the launcher keeps its records in this test's
            // folder.
            Environment.SetEnvironmentVariable("TASKSCHEDULER_STANDIN_DIR", taskDirectory);
            taskFile = Path.Combine(taskDirectory, "LaunchXoSmartLink.task");
        }

        public void Dispose()
        {
            // Setting the variable to null removes it from the process environment.
            Environment.SetEnvironmentVariable("TASKSCHEDULER_STANDIN_DIR", null);
            if (Directory.Exists(taskDirectory))
            {
                Directory.Delete(taskDirectory, true);
            }
        }

        private static string RunMain(params string[] args)
        {
            // The Program type is found by name in the assembly of EnableDisableForm, because its
            // Main is not public and cannot be called directly.
            Type program = typeof(LaunchAtStartupEnableDisable.EnableDisableForm).Assembly.GetType("LaunchAtStartupEnableDisable.Program");
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is captured so that tests can compare exactly what Main prints.
            Console.SetOut(output);
            try
            {
                // args is wrapped in an object array so that Invoke passes the whole string array
                // as Main's single parameter instead of spreading it.
                program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                // Restored in finally so that a throwing Main does not leave later output going
                // into this StringWriter.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void EnableRegistersTheLogonTaskForTheExecutableInTheCurrentFolder()
        {
            RunMain("-enable");
            // Enabling twice must still leave one readable record with the expected fields.
            RunMain("-enable");

            string record = File.ReadAllText(taskFile);
            Assert.Contains("Description: Launch DRALAVEX Smart Link at start-up", record);
            Assert.Contains("RunLevel: Highest", record);
            Assert.Contains("Trigger: LogonTrigger", record);
            // The executable path is built from the current directory, so the record must name
            // XOSmartLink.exe in that folder.
            Assert.Contains("Path: " + Directory.GetCurrentDirectory() + @"\XOSmartLink.exe", record);
        }

        [Fact]
        public void DisableDeletesTheTaskAndASecondDisableDoesNothing()
        {
            RunMain("-enable");

            // Disable prints nothing, and a second disable with no task left also prints nothing
            // and does not throw.
            Assert.Equal("", RunMain("-disable"));
            Assert.False(File.Exists(taskFile));
            Assert.Equal("", RunMain("-disable"));
        }

        [Fact]
        public void UnknownArgumentPrintsUsageAndInvalidArgument()
        {
            string output = RunMain("-foo");

            Assert.Equal("usage: '-enable' to enable, '-disable' to disable" + Environment.NewLine
                + "Invalid argument" + Environment.NewLine, output);
            // A bad argument must not create the task folder at all.
            Assert.False(Directory.Exists(taskDirectory));
        }
    }

    /// <summary>
    /// 003: when a registered action delegate fires, and the settings round trip.
    /// </summary>
    public class ActionRulesTests
    {
        private class CountingAction : ActionBase
        {
            public int Fired;

            /// <summary>
            /// Passes 1 to the ActionBase constructor; the registered delegate counts each time it
            /// fires.
            /// </summary>
            public CountingAction(ActionFireEvent fireEvent) : base(1)
            {
                RegisterActionDelegate(delegate { Fired++; }, fireEvent);
            }
        }

        /// <summary>
        /// ExecuteRelease fires only when a release follows an execute. For EERER, the sequence
        /// E,E,R fires once and E,R fires again, giving 2. ERR gives 1 because the second R has no
        /// execute before it.
        /// </summary>
        [Theory]
        [InlineData(ActionFireEvent.ExecuteOnly, "E", 1)]
        [InlineData(ActionFireEvent.ExecuteOnly, "R", 0)]
        [InlineData(ActionFireEvent.ReleaseOnly, "E", 0)]
        [InlineData(ActionFireEvent.ReleaseOnly, "R", 1)]
        [InlineData(ActionFireEvent.ExecuteRelease, "E", 0)]
        [InlineData(ActionFireEvent.ExecuteRelease, "R", 0)]
        [InlineData(ActionFireEvent.ExecuteRelease, "ERR", 1)]
        [InlineData(ActionFireEvent.ExecuteRelease, "EERER", 2)]
        public void DelegateFiresOnTheEventsItWasRegisteredFor(ActionFireEvent fireEvent, string inputs, int expected)
        {
            CountingAction action = new CountingAction(fireEvent);

            foreach (char input in inputs)
            {
                if (input == 'E')
                {
                    action.Execute();
                }
                else
                {
                    action.Release();
                }
            }

            Assert.Equal(expected, action.Fired);
        }

        [Serializable]
        private class StoredSettings
        {
            public int Seconds;
            public Point Location;
        }

        [Fact]
        public void SettingsRoundTripThroughTheBinderAndTheDefaultBinding()
        {
            StoredSettings settings = new StoredSettings { Seconds = 90, Location = new Point(12, 34) };

            // Point is not in the given assembly; the binder takes it as a plain value.
            StoredSettings copy = (StoredSettings)SerializationUtillity.Deserialize(
                SerializationUtillity.Serialize(settings), typeof(StoredSettings).Assembly);

            Assert.Equal(90, copy.Seconds);
            // Point compares by value, so equality checks that both coordinates survived the round
            // trip.
            Assert.Equal(new Point(12, 34), copy.Location);
        }

        [Fact]
        public void DeserializeRefusesTypesOutsideTheGivenOrCallingAssemblyThatAreNotPlainValues()
        {
            byte[] version = SerializationUtillity.Serialize(new Version(4, 4));
            byte[] footMouseSettings = SerializationUtillity.Serialize(new Settings());

            // Version is refused here even though StoredSettings' assembly is given, because
            // Version comes from outside that assembly.
            Assert.Throws<SerializationException>(() => SerializationUtillity.Deserialize(version, typeof(StoredSettings).Assembly));
            // With no assembly given, the calling assembly is the allowed one: FootMouse Settings
            // are refused, while StoredSettings from this test assembly are accepted.
            Assert.Throws<SerializationException>(() => SerializationUtillity.Deserialize(footMouseSettings));
            Assert.IsType<StoredSettings>(SerializationUtillity.Deserialize(SerializationUtillity.Serialize(new StoredSettings())));
        }
    }

    /// <summary>
    /// 004: the plug-in keeps its settings across Unload and Load.
    /// </summary>
    public class FootMousePlugInTests
    {
        [Fact]
        public void UnloadGivesBackTheSettingsThatLoadReceived()
        {
            Settings settings = new Settings();
            settings.BaseVelocity = 50;
            settings.MotionDelay = 400;
            FootMousePlugIn plugIn = new FootMousePlugIn();
            byte[] configuration = null;

            plugIn.Load(1, SerializationUtillity.Serialize(settings));
            // Unload fills configuration through ref, which is why the variable starts null.
            plugIn.Unload(ref configuration);

            Settings copy = (Settings)SerializationUtillity.Deserialize(configuration, typeof(Settings).Assembly);
            Assert.Equal(50, copy.BaseVelocity);
            Assert.Equal(400, copy.MotionDelay);
            // The test never sets Velocity; both tests expect it at forty times BaseVelocity, 50
            // giving 2000 here and 20 giving 800 below.
            Assert.Equal(2000, copy.Velocity);
        }

        [Fact]
        public void LoadWithoutConfigurationUsesTheStandardSettings()
        {
            FootMousePlugIn plugIn = new FootMousePlugIn();
            byte[] configuration = null;

            // A null configuration makes Load fall back to the standard settings.
            plugIn.Load(1, null);
            plugIn.Unload(ref configuration);

            Settings copy = (Settings)SerializationUtillity.Deserialize(configuration, typeof(Settings).Assembly);
            Assert.Equal(20, copy.BaseVelocity);
            Assert.Equal(800, copy.Velocity);
        }
    }
}
