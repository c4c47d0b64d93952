/*
 * Round-trips the application configuration through the registry and through its XML copy, checks
 * that Load throws when neither exists, and round-trips an exported plug-in data file. Each test
 * gets its own empty data directory and no POS registry key. The static constructor redirects the
 * registry before any access. The instance constructor clears the key and plants the directory on
 * the application singleton by reflection, and Dispose clears both again. The XML-only and
 * throwing tests depend on that cleared key, since otherwise Load would find what an earlier test
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Library;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.UserInterface.Common;
using Microsoft.Win32;
using Xunit;

namespace Dralavex.Tests
{
    /// <summary>
    /// Where the application configuration is kept (registry key, XML copy in the data directory),
    /// and the exported plug-in data file (.slpd). Mono's machine registry is redirected to a
    /// temporary folder. Shares a collection with the other tests that set Application.instance.
    /// </summary>
    [Collection("Application.Instance")]
    public class ApplicationConfigurationTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance gives each test its own folder, so the XML copies and
        /// exported files of one test are never seen by another.
        /// </summary>
        private readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "ApplicationConfigurationTests." + Guid.NewGuid().ToString("N"));

        static ApplicationConfigurationTests()
        {
            // Set in the static constructor so it is in place before the instance constructor
            // first touches Registry.LocalMachine. The folder name carries no GUID, so every run
            // shares it, and each test clears the key itself.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "ApplicationConfigurationTests.registry"));
        }

        public ApplicationConfigurationTests()
        {
            Directory.CreateDirectory(dataDirectory);
            // Passing false makes deleting an absent key a no-op, so a clean registry and a key
            // left by an earlier run both end up with no stored configuration.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\POS", false);
            // Done for every test, including the one expecting Load to throw, so all XML reads and
            // writes go to this test's own folder.
            SetDataDirectory(dataDirectory);
        }

        public void Dispose()
        {
            // Cleared again so no later test in the collection starts with this test's stored
            // configuration.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\POS", false);
            // The recursive delete also removes the XML copy and any exported file the test left.
            Directory.Delete(dataDirectory, true);
        }

        [Fact]
        public void StoredConfigurationLoadsBackFromTheRegistry()
        {
            ApplicationConfiguration stored = ApplicationConfiguration.Default;
            stored.AutomaticallyLogonLastUser = true;
            stored.ShowSetupConnectionWindowAtStartUp = false;
            // The byte 250 checks that a value above 127 survives the round trip unchanged.
            stored.ConnectionData = new byte[] { 1, 2, 250 };
            stored.CurrentCulture = new CultureInfo("da-DK");
            stored.MilliSecondsBeforeHidingXoBar = 1500;
            stored.NameOfLastUser = "Anna";
            stored.Skin = Skin.Grey;
            stored.Store();

            // A separate instance from Load, compared property by property with what Store was
            // given.
            ApplicationConfiguration loaded = ApplicationConfiguration.Load();

            Assert.True(loaded.AutomaticallyLogonLastUser);
            Assert.False(loaded.ShowSetupConnectionWindowAtStartUp);
            Assert.Equal(new byte[] { 1, 2, 250 }, loaded.ConnectionData);
            // Compared by Name, so only the culture identifier has to come back, not the same
            // object.
            Assert.Equal("da-DK", loaded.CurrentCulture.Name);
            Assert.Equal(1500, loaded.MilliSecondsBeforeHidingXoBar);
            Assert.Equal("Anna", loaded.NameOfLastUser);
            Assert.Equal(Skin.Grey, loaded.Skin);
        }

        [Fact]
        public void WithoutARegistryKeyTheXmlCopyIsLoaded()
        {
            ApplicationConfiguration stored = ApplicationConfiguration.Default;
            stored.DockAtTop = true;
            stored.RoomName = "Room 2";
            // Only the XML copy is written here, and the constructor removed the registry key, so
            // Load can get these values only from the file in dataDirectory.
            stored.StoreToXml();

            ApplicationConfiguration loaded = ApplicationConfiguration.Load();

            Assert.True(loaded.DockAtTop);
            Assert.Equal("Room 2", loaded.RoomName);
        }

        [Fact]
        public void NothingStoredMakesLoadThrowSoTheApplicationUsesTheDefault()
        {
            // No key and an empty data directory: Load throws FileNotFoundException instead of
            // returning defaults, and the caller is left to choose Default.
            Assert.Throws<FileNotFoundException>(() => ApplicationConfiguration.Load());
        }

        [Fact]
        public void ExportedPlugInDataReadsBackWhatWasSaved()
        {
            // Built from the class's own Extension constant, so the file is named the way an
            // export from the program names it.
            string file = Path.Combine(dataDirectory, "shortcut." + ExportedPlugInData.Extension);
            // Only the plug-in's name and Data are checked after loading; the other arguments just
            // have to be accepted by Save.
            PlugInGraph graph = new PlugInGraph(null, new PlugInInstanceReference("Tests.SomePlugIn", 3));
            graph.PlugIn.Data = new byte[] { 7, 8 };

            // The accented name checks that non-ASCII text survives; the 8 by 6 bitmap is compared
            // by size only, not by pixels.
            ExportedPlugInData.Save(file, "Short-cut é", new Bitmap(8, 6), "Bound keys", graph);
            ExportedPlugInData loaded = ExportedPlugInData.Load(file);

            Assert.Equal("Short-cut é", loaded.Name);
            Assert.Equal("Bound keys", loaded.Description);
            Assert.Equal(new Size(8, 6), loaded.Image.Size);
            Assert.Equal("Tests.SomePlugIn", loaded.PlugInGraph.PlugIn.Name);
            Assert.Equal(new byte[] { 7, 8 }, loaded.PlugInGraph.PlugIn.Data);
        }

        [Fact]
        public void ExportedPlugInDataThatCannotBeWrittenIsReportedAndLeavesNoFile()
        {
            // A folder that is gone by the time of the export.
            string file = Path.Combine(dataDirectory, "gone", "shortcut." + ExportedPlugInData.Extension);
            // No Data is set on this graph, since the save fails before the content matters.
            PlugInGraph graph = new PlugInGraph(null, new PlugInInstanceReference("Tests.SomePlugIn", 3));

            // AnswerMessageBoxes answers each message box with OK while Save runs and returns
            // their texts, so a failed save must show exactly one message, naming the full path.
            List<string> messages = StartAndUsersTests.AnswerMessageBoxes("OK", delegate { ExportedPlugInData.Save(file, "Short-cut", null, "", graph); });

            Assert.Equal(new[] { string.Format("The file '{0}' could not be saved.", file) }, messages);
            // The failed export may leave no file, partial or empty, at the target path.
            Assert.False(File.Exists(file));
        }

        /// <summary>
        /// The XML copy lives in Application.Instance.DataDirectory. The Application constructor runs
        /// the whole program, so an existing instance (other tests set one) gets the folder, or a bare
        /// one is made.
        /// </summary>
        private static void SetDataDirectory(string directory)
        {
            Type applicationType = typeof(Dralavex.Pos.Application.Application);
            FieldInfo instanceField = applicationType.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
            // An instance already set by another test keeps all its other state and only gets this
            // folder; GetUninitializedObject makes a bare one without running any constructor.
            object application = instanceField.GetValue(null) ?? FormatterServices.GetUninitializedObject(applicationType);
            applicationType.GetField("dataDirectory", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(application, directory);
            // Stored last, so the instance is published only after its directory is in place.
            instanceField.SetValue(null, application);
        }
    }
}
