/*
 * Keeps the machine-wide settings in fields and moves them through one pair of routines.
 * WriteValues turns every field into a name and invariant text and hands each pair to a callback.
 * ReadValues asks a callback for the text of each name and parses whatever text it gets back.
 * Store and StoreToXml supply callbacks that write registry values or XML elements, and Load
 * supplies callbacks that look them up. The name strings in WriteValues and ReadValues must
 * therefore stay identical for a setting to round-trip.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.Application.Configurations
{
    /// <summary>
    /// Machine-wide program settings. Store writes them as values of a registry key under
    /// HKEY_LOCAL_MACHINE; StoreToXml writes the same values to an XML file in the data
    /// directory. Load reads the registry key and, when it does not exist, the XML file; it throws
    /// when neither can be read. A value missing from the store keeps its default.
    /// </summary>
    public class ApplicationConfiguration : ICloneable
    {
        /// <summary>
        /// Path relative to HKEY_LOCAL_MACHINE; Load opens it read-only and Store creates it when
        /// it is absent.
        /// </summary>
        private static readonly string RegistryKeyName = @"SOFTWARE\POS\Configuration";
        private static readonly string XmlFileName = "ApplicationConfiguration.xml";

        private bool autoReconnectEnabled = true;
        private bool automaticallyLogonLastUser = false;
        private bool checkForAdministratorPriviledgesAtStartUp = true;
        private bool dockAtTop = false;
        private bool hideScreenGuidesWhenInactive = false;
        private bool hideXoBarWhenInactive = false;
        private bool runAtHighPriority = false;
        private bool showSetupConnectionWindowAtStartUp = true;
        private bool showTipRememberToRestartToSaveChanges = true;
        private bool suppressDescriptorXmlErrors = false;
        /// <summary>
        /// Null means no connection data: WriteValues then passes null, so Store deletes the
        /// registry value and StoreToXml writes no element.
        /// </summary>
        private byte[] connectionData = null;
        /// <summary>
        /// Persisted by its Name, for example "en-US", and rebuilt with new CultureInfo when read.
        /// </summary>
        private CultureInfo currentCulture = new CultureInfo("en-US");
        // Timer intervals: must be above zero.
        private int milliSecondsBeforeHidingScreenGuides = 3000;
        private int milliSecondsBeforeHidingXoBar = 3000;
        private int screenIndex = 0;
        /// <summary>
        /// Null until a user is remembered; as with connectionData, a null here removes the stored
        /// value.
        /// </summary>
        private string nameOfLastUser = null;
        private string roomName = "";
        /// <summary>
        /// Persisted as the enum member name, for example "Green", and parsed back with Enum.Parse.
        /// </summary>
        private Skin skin = Skin.Green;

        /// <summary>
        /// Private: new instances come only from Default and Load, which start from the field
        /// initializers, and from Clone.
        /// </summary>
        private ApplicationConfiguration()
        {
        }

        public bool AutoReconnectEnabled
        {
            get { return autoReconnectEnabled; }
            set { autoReconnectEnabled = value; }
        }

        public bool AutomaticallyLogonLastUser
        {
            get { return automaticallyLogonLastUser; }
            set { automaticallyLogonLastUser = value; }
        }

        public bool CheckForAdministratorPriviledgesAtStartUp
        {
            get { return checkForAdministratorPriviledgesAtStartUp; }
            set { checkForAdministratorPriviledgesAtStartUp = value; }
        }

        public bool DockAtTop
        {
            get { return dockAtTop; }
            set { dockAtTop = value; }
        }

        public bool HideScreenGuidesWhenInactive
        {
            get { return hideScreenGuidesWhenInactive; }
            set { hideScreenGuidesWhenInactive = value; }
        }

        public bool HideXoBarWhenInactive
        {
            get { return hideXoBarWhenInactive; }
            set { hideXoBarWhenInactive = value; }
        }

        public bool RunAtHighPriority
        {
            get { return runAtHighPriority; }
            set { runAtHighPriority = value; }
        }

        public bool ShowSetupConnectionWindowAtStartUp
        {
            get { return showSetupConnectionWindowAtStartUp; }
            set { showSetupConnectionWindowAtStartUp = value; }
        }

        public bool ShowTipRememberToRestartToSaveChanges
        {
            get { return showTipRememberToRestartToSaveChanges; }
            set { showTipRememberToRestartToSaveChanges = value; }
        }

        public bool SuppressDescriptorXmlErrors
        {
            get { return suppressDescriptorXmlErrors; }
            set { suppressDescriptorXmlErrors = value; }
        }

        /// <summary>
        /// Returns and stores the array itself, not a copy, so a caller that edits the bytes edits
        /// this configuration; Clone is where a separate copy is made.
        /// </summary>
        public byte[] ConnectionData
        {
            get { return connectionData; }
            set { connectionData = value; }
        }

        /// <summary>
        /// Must not be null when Store or StoreToXml runs, since WriteValues reads its Name.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get { return currentCulture; }
            set { currentCulture = value; }
        }

        public int MilliSecondsBeforeHidingScreenGuides
        {
            get { return milliSecondsBeforeHidingScreenGuides; }
            set { milliSecondsBeforeHidingScreenGuides = value; }
        }

        public int MilliSecondsBeforeHidingXoBar
        {
            get { return milliSecondsBeforeHidingXoBar; }
            set { milliSecondsBeforeHidingXoBar = value; }
        }

        public int ScreenIndex
        {
            get { return screenIndex; }
            set { screenIndex = value; }
        }

        public string NameOfLastUser
        {
            get { return nameOfLastUser; }
            set { nameOfLastUser = value; }
        }

        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }

        public Skin Skin
        {
            get { return skin; }
            set { skin = value; }
        }

        /// <summary>
        /// A new configuration holding the default values.
        /// </summary>
        public static ApplicationConfiguration Default
        {
            // Each get builds another instance, so changes to one returned object never show in
            // another.
            get { return new ApplicationConfiguration(); }
        }

        private static string XmlFile
        {
            get { return Path.Combine(Application.Instance.DataDirectory, XmlFileName); }
        }

        public static ApplicationConfiguration Load()
        {
            ApplicationConfiguration configuration = new ApplicationConfiguration();

            // OpenSubKey without a writable flag opens read-only and returns null when the key
            // does not exist, which selects the XML path below.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryKeyName))
            {
                if (key != null)
                {
                    // GetValue with "as string" yields null for a missing value or one stored as a
                    // non-string type, so such a setting keeps its default; ReadValues runs inside
                    // the using block, before the key is disposed.
                    configuration.ReadValues(delegate(string name) { return key.GetValue(name) as string; });
                    return configuration;
                }
            }

            // Nothing in the registry: the XML copy is read. A missing file throws
            // FileNotFoundException.
            XmlDocument document = new XmlDocument();
            // A malformed file throws XmlException here, and a bad value throws from ReadValues;
            // in either case no configuration is returned.
            document.Load(XmlFile);
            configuration.ReadValues(delegate(string name)
            {
                // The XmlElement indexer returns the first child element with that name, or null
                // when there is none.
                XmlElement element = document.DocumentElement[name];
                return (element != null) ? element.InnerText : null;
            });
            return configuration;
        }

        /// <summary>
        /// Creates the key if needed and writes every setting as a string value; settings whose
        /// text is null are deleted rather than written.
        /// </summary>
        public void Store()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryKeyName))
            {
                WriteValues(delegate(string name, string value)
                {
                    if (value != null)
                    {
                        key.SetValue(name, value);
                    }
                    else
                    {
                        // The false argument makes deleting a value that does not exist a no-op
                        // instead of an exception.
                        key.DeleteValue(name, false);
                    }
                });
            }
        }

        /// <summary>
        /// Builds a fresh document each time, so the file is replaced as a whole rather than merged
        /// with what it held.
        /// </summary>
        public void StoreToXml()
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = document.CreateElement("ApplicationConfiguration");
            document.AppendChild(root);

            WriteValues(delegate(string name, string value)
            {
                if (value != null)
                {
                    // Null values get no element, and when read back a missing element leaves the
                    // initializer value, so an unset NameOfLastUser reads back as null.
                    root.AppendChild(document.CreateElement(name)).InnerText = value;
                }
            });

            document.Save(XmlFile);
        }

        /// <summary>
        /// MemberwiseClone copies every field; the byte array is then copied so that changing bytes
        /// in one instance's ConnectionData does not touch the other, while strings and the
        /// CultureInfo remain shared references.
        /// </summary>
        public object Clone()
        {
            ApplicationConfiguration clone = (ApplicationConfiguration)MemberwiseClone();
            if (connectionData != null)
            {
                clone.connectionData = (byte[])connectionData.Clone();
            }
            return clone;
        }

        /// <summary>
        /// Hands every setting to write as invariant text; null means "not set".
        /// </summary>
        private void WriteValues(Action<string, string> write)
        {
            // bool.ToString gives "True" or "False", which bool.Parse in ReadBool reads back.
            write("AutoReconnectEnabled", autoReconnectEnabled.ToString());
            write("AutomaticallyLogonLastUser", automaticallyLogonLastUser.ToString());
            write("CheckForAdministratorPriviledgesAtStartUp", checkForAdministratorPriviledgesAtStartUp.ToString());
            write("DockAtTop", dockAtTop.ToString());
            write("HideScreenGuidesWhenInactive", hideScreenGuidesWhenInactive.ToString());
            write("HideXoBarWhenInactive", hideXoBarWhenInactive.ToString());
            write("RunAtHighPriority", runAtHighPriority.ToString());
            write("ShowSetupConnectionWindowAtStartUp", showSetupConnectionWindowAtStartUp.ToString());
            write("ShowTipRememberToRestartToSaveChanges", showTipRememberToRestartToSaveChanges.ToString());
            write("SuppressDescriptorXmlErrors", suppressDescriptorXmlErrors.ToString());
            // Base64 keeps arbitrary bytes as text both in the registry and in XML; null is passed
            // on unchanged so the value is dropped.
            write("ConnectionData", (connectionData != null) ? Convert.ToBase64String(connectionData) : null);
            write("CurrentCulture", currentCulture.Name);
            // Invariant culture keeps the text independent of the thread culture, matching
            // ReadInt, which also parses invariantly; 3000 is written as "3000".
            write("MilliSecondsBeforeHidingScreenGuides", milliSecondsBeforeHidingScreenGuides.ToString(CultureInfo.InvariantCulture));
            write("MilliSecondsBeforeHidingXoBar", milliSecondsBeforeHidingXoBar.ToString(CultureInfo.InvariantCulture));
            write("ScreenIndex", screenIndex.ToString(CultureInfo.InvariantCulture));
            write("NameOfLastUser", nameOfLastUser);
            write("RoomName", roomName);
            write("Skin", skin.ToString());
        }

        /// <summary>
        /// Reads every setting that read returns text for; the others keep their values.
        /// </summary>
        private void ReadValues(Func<string, string> read)
        {
            string value;
            // Settings are read in a fixed order; a parse failure throws partway through, and Load
            // then discards the half-filled instance.
            ReadBool(read, "AutoReconnectEnabled", ref autoReconnectEnabled);
            ReadBool(read, "AutomaticallyLogonLastUser", ref automaticallyLogonLastUser);
            ReadBool(read, "CheckForAdministratorPriviledgesAtStartUp", ref checkForAdministratorPriviledgesAtStartUp);
            ReadBool(read, "DockAtTop", ref dockAtTop);
            ReadBool(read, "HideScreenGuidesWhenInactive", ref hideScreenGuidesWhenInactive);
            ReadBool(read, "HideXoBarWhenInactive", ref hideXoBarWhenInactive);
            ReadBool(read, "RunAtHighPriority", ref runAtHighPriority);
            ReadBool(read, "ShowSetupConnectionWindowAtStartUp", ref showSetupConnectionWindowAtStartUp);
            ReadBool(read, "ShowTipRememberToRestartToSaveChanges", ref showTipRememberToRestartToSaveChanges);
            ReadBool(read, "SuppressDescriptorXmlErrors", ref suppressDescriptorXmlErrors);
            if ((value = read("ConnectionData")) != null)
            {
                // Throws FormatException on text that is not valid Base64.
                connectionData = Convert.FromBase64String(value);
            }
            if ((value = read("CurrentCulture")) != null)
            {
                // A name that is not a known culture throws, which makes Load throw.
                currentCulture = new CultureInfo(value);
            }
            ReadInt(read, "MilliSecondsBeforeHidingScreenGuides", ref milliSecondsBeforeHidingScreenGuides);
            ReadInt(read, "MilliSecondsBeforeHidingXoBar", ref milliSecondsBeforeHidingXoBar);
            ReadInt(read, "ScreenIndex", ref screenIndex);
            // The ?? keeps the current value when the setting is missing, so a fresh instance
            // keeps its initializer value here.
            nameOfLastUser = read("NameOfLastUser") ?? nameOfLastUser;
            roomName = read("RoomName") ?? roomName;
            if ((value = read("Skin")) != null)
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown
                // name; a numeric string is accepted even when no member has that value.
                skin = (Skin)Enum.Parse(typeof(Skin), value);
            }
        }

        /// <summary>
        /// Leaves field unchanged when the setting is missing; bool.Parse ignores case and
        /// surrounding white space, so "true" and "True" both work, and any other text throws
        /// FormatException.
        /// </summary>
        private static void ReadBool(Func<string, string> read, string name, ref bool field)
        {
            string value = read(name);
            if (value != null)
            {
                field = bool.Parse(value);
            }
        }

        /// <summary>
        /// Leaves field unchanged when the setting is missing; text that is not an integer throws
        /// FormatException, and a number outside the int range throws OverflowException.
        /// </summary>
        private static void ReadInt(Func<string, string> read, string name, ref int field)
        {
            string value = read(name);
            if (value != null)
            {
                field = int.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
