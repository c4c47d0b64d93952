/*
 * Keeps one user's saved settings (name, navigation preference, XoBar and screen-guide hiding and
 * timers, culture, photo, last context graph, raw unit configuration bytes, plugin data and
 * default activation input) and writes and reads them by hand through ISerializable. GetObjectData
 * stores each field under a fixed key, and the deserialization constructor reads the same keys
 * back. It gives defaults for four keys a stream may lack and fails on the rest. Create starts
 * from the default user file and overrides name, culture, navigation and photo. The three binder
 * classes map type and assembly names met during deserialization onto types in the assemblies
 * loaded now.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Services.UserManagement.Interface;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.Interfaces.Public;
using System.Reflection;
using System.Drawing;
using Dralavex.Pos.UserInterface.Common;
using System.Windows.Forms;
using Dralavex.Pos.Application.Localization;
using System.Runtime.Serialization.Formatters.Binary;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Application.Configurations
{
    /// <summary>
    /// Because the class implements ISerializable, the formatter uses GetObjectData and the
    /// (SerializationInfo, StreamingContext) constructor instead of copying fields, so a new field
    /// is lost on save or load unless it is added to both.
    /// </summary>
    [Serializable]
    public class User : ISerializable
    {
        // Serialized configuration parameters
        #region Serialized configuration parameters
        private string name;
        /// <summary>
        /// UserManager treats Name as the user's identity: lookups, duplicate checks and the stored
        /// file name all use it, so renaming a user makes the next Store write to a file under the
        /// new name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Read back as Context when a stream has no navigationPreference entry, while Create sets
        /// List, so a new user and a user loaded from such a stream start with different
        /// navigation.
        /// </summary>
        private NavigationPreference m_navigationPreference;
        public NavigationPreference NavigationPreference
        {
            get { return m_navigationPreference; }
            set { m_navigationPreference = value; }
        }

        private bool m_bHideInactiveXoBar;
        public bool HideInactiveXoBar
        {
            get { return m_bHideInactiveXoBar; }
            set { m_bHideInactiveXoBar = value; }
        }

        private bool m_bHideInactiveScreenGuides;
        public bool HideInactiveScreenGuides
        {
            get { return m_bHideInactiveScreenGuides; }
            set { m_bHideInactiveScreenGuides = value; }
        }

        private int m_nXoBarTimer;
        public int XoBarTimer
        {
            get { return m_nXoBarTimer; }
            set { m_nXoBarTimer = value; }
        }

        private int m_nScreenGuidesTimer;
        public int ScreenGuidesTimer
        {
            get { return m_nScreenGuidesTimer; }
            set { m_nScreenGuidesTimer = value; }
        }

        /// <summary>
        /// Has no accessor here; it is written under the key cultureName and set to en-US both by
        /// Create and when a stream lacks that key.
        /// </summary>
        private string m_strCultureName;

        /// <summary>
        /// Serialized as a Bitmap object inside the user stream under the key image; ImageData is a
        /// separate byte form of the same picture.
        /// </summary>
        private Bitmap image = null;

        private ContextGraph contextGraph = null;

        /// <summary>
        /// The chair configuration is not used by Xosmartlink, it's stored so it can be sent to plugins.
        /// </summary>
        private byte[] unitConfiguration;

        /// <summary>
        /// Read back with a required key, so a stream without singleInstancePlugInDataCollection
        /// fails to load; a stored null comes back as null.
        /// </summary>
        private SingleInstancePlugInDataCollection singleInstancePlugInDataCollection;

        /// <summary>
        /// Only the Id of the input is kept and serialized; the property maps it to and from one of
        /// the nine Xo4UnitInputSet members. A stream without the key gives Down.Id, and a stored
        /// Id matching none of the nine makes the getter throw.
        /// </summary>
        private int m_defaultActivationDeactivationInputId;
        /// <summary>
        /// XmlSerializer skips this property, and as the Id field is private it is not written that
        /// way either; only the ISerializable path keeps the choice.
        /// </summary>
        [XmlIgnore]
        public Xo4UnitInput DefaultActivationDeactiationInput
        {
            get
            {
                // Tries the nine inputs in a fixed order and returns the first whose Id equals the
                // stored one; for a stored Down.Id the tests for A, B, Left and Right fail and the
                // fifth test returns Xo4UnitInputSet.Down.
                if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.A.Id)
                {
                    return Xo4UnitInputSet.A;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.B.Id)
                {
                    return Xo4UnitInputSet.B;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.Left.Id)
                {
                    return Xo4UnitInputSet.Left;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.Right.Id)
                {
                    return Xo4UnitInputSet.Right;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.Down.Id)
                {
                    return Xo4UnitInputSet.Down;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.North.Id)
                {
                    return Xo4UnitInputSet.North;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.South.Id)
                {
                    return Xo4UnitInputSet.South;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.East.Id)
                {
                    return Xo4UnitInputSet.East;
                }
                else if (m_defaultActivationDeactivationInputId == Xo4UnitInputSet.West.Id)
                {
                    return Xo4UnitInputSet.West;
                }
                // Reached when the stored Id equals none of the nine Ids; no fallback input is
                // returned.
                throw new NotSupportedException();
            }
            set
            {
                // Matches by Id rather than by reference, so any input object carrying one of the
                // nine Ids is accepted and only that Id is stored; a null value throws
                // NullReferenceException at value.Id.
                if (Xo4UnitInputSet.A.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.A.Id;
                }
                else if (Xo4UnitInputSet.B.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.B.Id;
                }
                else if (Xo4UnitInputSet.Left.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.Left.Id;
                }
                else if (Xo4UnitInputSet.Right.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.Right.Id;
                }
                else if (Xo4UnitInputSet.Down.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.Down.Id;
                }
                else if (Xo4UnitInputSet.North.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.North.Id;
                }
                else if (Xo4UnitInputSet.South.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.South.Id;
                }
                else if (Xo4UnitInputSet.East.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.East.Id;
                }
                else if (Xo4UnitInputSet.West.Id == value.Id)
                {
                    m_defaultActivationDeactivationInputId = Xo4UnitInputSet.West.Id;
                }
                else
                {
                    // Thrown before any assignment, so an unknown input leaves the previous Id in
                    // place.
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary> Represents the current chair configuration </summary>
        public byte[] UnitConfiguration
        {
            // Returns the stored array itself, so changes a caller makes to its bytes change this
            // user's configuration and are written on the next store.
            get { return unitConfiguration; }
            set { unitConfiguration = value; }
        }

        /// <summary> Represents the last ContextGraph received from XONavigator </summary>
        public ContextGraph ContextGraph
        {
            get { return contextGraph; }
            set { contextGraph = value; }
        }

        /// <summary> Used as a buffer when serializing and deserializing just the user image </summary>
        [XmlIgnore]
        public Bitmap Image { get { return image; } set { image = value; } }
        /// <summary>
        /// Builds a new byte array on every read by running BinaryFormatter over the current
        /// Bitmap, and returns null when there is no image; UserManager reads it once per user each
        /// time the service lists users or reports the current one.
        /// </summary>
        public byte[] ImageData
        {
            get
            {
                if (image != null) 
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    MemoryStream output = new MemoryStream();
                    formatter.Serialize(output, image); 
                    // ToArray copies only the bytes written, not the whole buffer capacity.
                    return output.ToArray(); 
                } 
                else 
                {
                    return null;
                }
            }
            set
            {
                // A null value is ignored and the current image stays; clearing the picture goes
                // through Image instead.
                if (value != null) 
                {
                    MemoryStream ms = new MemoryStream(value);
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder must be set before Deserialize: every type name the formatter
                    // resolves from the stream passes through BitmapOnlyBinder, so bytes naming
                    // anything but Bitmap end in SerializationException and leave image unchanged.
                    formatter.Binder = new BitmapOnlyBinder();
                    image = (System.Drawing.Bitmap)formatter.Deserialize(ms);
                }
            }
        }

        /// <summary>
        /// Restricts deserialization of image data to bitmaps.
        /// </summary>
        private sealed class BitmapOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the type name is compared and the assembly name is ignored, so a Bitmap
                // recorded against any System.Drawing assembly binds to the one loaded now.
                if (typeName == typeof(Bitmap).FullName)
                {
                    return typeof(Bitmap);
                }
                throw new SerializationException("Unexpected type in image data: " + typeName);
            }
        }

        /// <summary>
        /// The new feature - singleinstanceplugins requires a data collection be saved persistently per user in the e-care application.
        /// Could be used for other purposes in some future, so a generic-type datacollection is used
        /// Different plugins will share this collection,and store their data here for persistence
        /// </summary>
        public SingleInstancePlugInDataCollection SingleInstancePlugInDataCollection
        {
            get
            {
                return singleInstancePlugInDataCollection;
            }
            set
            {
                singleInstancePlugInDataCollection = value;
            }
        }
        #endregion

        /// <summary>
        /// Creates a new User from a default user configuration.
        /// </summary>
        public static User Create(string name)
        {
            // create from default configuration
            bool bFileFormatNeedsUpdate = false;
            User user = null;
            try
            {
                // Load passes back a flag telling whether the file format needs updating; it is
                // discarded here. A result that is not a User makes the cast throw, which the
                // general handler below catches.
                user = (User)Application.Instance.PersistenceManager.Load(Path.Combine(@"DefaultUsers", "Default.posuser.cfg"), out bFileFormatNeedsUpdate);
            }
            catch (FileNotFoundException)
            {
                // This handler has to stay above catch (Exception), because C# rejects a specific
                // catch placed after a more general one. Either handler ends the process with exit
                // code 1, so user is never null after the try.
                MessageBox.Show("Error creating user: default user file not found");
                // panic and exit...
                Environment.Exit(1);
            }
            catch (Exception)
            {
                MessageBox.Show("Error creating user");
                // panic and exit...
                Environment.Exit(1);
            }

            // set name to requested.
            user.name = name;

            // set default culture
            user.m_strCultureName = "en-US";

            // Set default navigation
            user.NavigationPreference = NavigationPreference.List;

            // Migrate to the new format. Should not be necessary as this is only up and coming users, but be carefull now.
            user.Image = new Bitmap(SkinLoader.Instance.GetImage("defaultphoto.png"),
                                                new Size(40, 40));

            // The returned user keeps every other setting from the default file, such as timers,
            // context graph and unit configuration, and has its photo rescaled to 40 by 40 pixels.
            return user;
        }

        /// <summary>
        /// UserManager builds file names from this value, so the user created as User is stored as
        /// User.posuser.cfg.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Writes twelve entries. The key strings, not the field names, are what the constructor
        /// reads back, so keys such as cultureName and navigationPreference must keep matching
        /// there even though their fields are named otherwise.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("name", name);
            info.AddValue("m_bHideInactiveXoBar", m_bHideInactiveXoBar);
            info.AddValue("m_bHideInactiveScreenGuides", m_bHideInactiveScreenGuides);
            info.AddValue("m_nXoBarTimer", m_nXoBarTimer);
            info.AddValue("m_nScreenGuidesTimer", m_nScreenGuidesTimer);
            info.AddValue("cultureName", m_strCultureName);
            // The Bitmap goes into the same stream as a nested object, independent of ImageData.
            info.AddValue("image", image);
            info.AddValue("contextGraph", contextGraph);
            info.AddValue("unitConfiguration", unitConfiguration);
            info.AddValue("singleInstancePlugInDataCollection", singleInstancePlugInDataCollection);
            info.AddValue("navigationPreference", m_navigationPreference);
            info.AddValue("defaultActivationDeactivationInputId", m_defaultActivationDeactivationInputId);
        }

        /// <summary>
        /// name, the two hide flags and the two timers are read without a fallback: a missing key
        /// makes the Get call throw SerializationException, which leaves this constructor and fails
        /// the whole load, as the last three reads do too.
        /// </summary>
        public User(SerializationInfo info, StreamingContext context)
        {
            // Add members gracelessly because this is the current format, and every added member have to be there
            name = info.GetString("name");
            m_bHideInactiveXoBar = info.GetBoolean("m_bHideInactiveXoBar");
            m_bHideInactiveScreenGuides = info.GetBoolean("m_bHideInactiveScreenGuides");
            m_nXoBarTimer = info.GetInt32("m_nXoBarTimer");
            m_nScreenGuidesTimer = info.GetInt32("m_nScreenGuidesTimer");

            // A stream without this key selects Down as the default activation input.
            try
            {
                // New in version 400
                m_defaultActivationDeactivationInputId = info.GetInt32("defaultActivationDeactivationInputId");
            }
            catch (SerializationException)
            {
                m_defaultActivationDeactivationInputId = Xo4UnitInputSet.Down.Id;
            }

            // A stream without this key gets Context, not the List that Create sets.
            try
            {
                // New in version 400
                m_navigationPreference = (NavigationPreference)info.GetValue("navigationPreference", typeof(NavigationPreference));
            }
            catch (SerializationException)
            {
                m_navigationPreference = NavigationPreference.Context;
            }

            // Read entries that may not exist due to changed serialization across version
            try
            {
                // Culturename was introduced in version 313
                m_strCultureName = info.GetString("cultureName");
            }
            catch (SerializationException)
            {
                m_strCultureName = "en-US";
            }
            // A missing image key leaves the user without a photo, so ImageData then returns null.
            try
            {
                // Image was introduced in version 320 but ony used in 400
                image = (Bitmap)info.GetValue("image", typeof(Bitmap));
            }
            catch (SerializationException)
            {
                image = null;
            }
            
            // Required like the first five values; a null stored here comes back as null, so
            // contextGraph may be null after loading.
            contextGraph = (ContextGraph)info.GetValue("contextGraph", typeof(ContextGraph));
            unitConfiguration = (byte[])info.GetValue("unitConfiguration", typeof(byte[]));
            singleInstancePlugInDataCollection = (SingleInstancePlugInDataCollection)info.GetValue("singleInstancePlugInDataCollection", typeof(SingleInstancePlugInDataCollection));
        }

    }

 
    /// <summary>
    /// Version 121 used other names than the five versions after it. This binder intercepts deserialization and remaps 
    /// various 
    /// </summary>
    class User121CustomTypeBinder : SerializationBinder
    {
        // Helper function fteches the assembly with the given friendlyname.
        private Assembly getAssembly(string friendlyName)
        {
            // Compares the text before the first comma of each loaded assembly's full name, which
            // is its simple name, and returns the first match; it returns null when no assembly
            // already in the AppDomain has that name.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.FullName.Substring(0, a.FullName.IndexOf(",")) == friendlyName)
                {
                    return a;
                }
            }
            return null;
        }

        /// <summary>
        /// Helper function forwarding a call to the right version specifc type resolver
        /// </summary>
        private Type mapType(string typeName)
        {
            // Keeps the type name and appends the loaded assembly's full name, forming an
            // assembly-qualified name for Type.GetType.
            if (typeName.StartsWith("Dralavex.Pos.Interfaces.Unit."))
            {
                return Type.GetType(string.Format("{0}, {1}", typeName, getAssembly("Dralavex.Pos.Interfaces.Unit")));
            }

            switch (typeName)
            {
                // Type.GetType with a bare name searches the calling assembly, which here also
                // defines User, so this name resolves without an assembly part.
                case "Dralavex.Pos.Application.Configurations.User":
                    return Type.GetType(typeName);
                // This name is redirected to Xo4UnitInputSet in the AbstractXo4Unit namespace and
                // assembly.
                case "Dralavex.Pos.Unit.Physical.Xo4UnitInputSet":
                    return Type.GetType(string.Format("{0}, {1}", "Dralavex.Pos.Unit.AbstractXo4Unit.Xo4UnitInputSet", getAssembly("Dralavex.Pos.Unit.AbstractXo4Unit")));
                // Any other Dralavex.Pos. name gets null, which BindToType turns into an
                // exception.
                default:
                    return null;
            }
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Names outside Dralavex.Pos. return null below, which under the SerializationBinder
            // contract leaves the type to the formatter's own resolution from the stream's
            // assembly name. Dralavex.Pos. names must resolve here or loading stops.
            if (typeName.StartsWith("Dralavex.Pos."))
            {
                Type t = mapType(typeName);
                if (t == null)
                {
                    // Thrown as a plain Exception carrying the unresolved name.
                    throw new Exception("Could not find type: " + typeName);
                }

                return t;
            }

            // Return null if this intervention does not handle it. It's an important excape sequence.
            return null;
        }
    }
    class User320CustomTypeBinder : SerializationBinder
    {
        // Helper function fteches the assembly with the given friendlyname.
        private Assembly getAssembly(string friendlyName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.FullName.Substring(0, a.FullName.IndexOf(",")) == friendlyName)
                {
                    return a;
                }
            }
            return null;
        }

        /// <summary>
        /// Three routes. The AbstractXo4Unit Xo4UnitInputSet name binds to the current
        /// Xo4UnitInputSet type. Any type from an assembly whose name starts
        /// Dralavex.Pos.Xo4Unit.Interface keeps its name but is looked up in the loaded
        /// Dralavex.Pos.Interfaces.Unit assembly. Everything else goes to Type.GetType with no
        /// assembly part.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Forwards some well known classes

            if (assemblyName.StartsWith("Dralavex.Pos.Unit.AbstractXo4Unit"))
            {
                // Other types from the AbstractXo4Unit assembly fall through to the bare-name
                // lookup at the end.
                if (typeName == "Dralavex.Pos.Unit.AbstractXo4Unit.Xo4UnitInputSet")
                {
                    return typeof(Xo4UnitInputSet);
                }
            }

            // Dralavex.Pos.Xo4Unit.Interface.*
            else if (assemblyName.StartsWith("Dralavex.Pos.Xo4Unit.Interface"))
            {
                // If Dralavex.Pos.Interfaces.Unit is not loaded, getAssembly returns null and
                // string.Format leaves the assembly part empty.
                return Type.GetType(string.Format("{0}, {1}", typeName, getAssembly("Dralavex.Pos.Interfaces.Unit")));
            }

            // Without an assembly part, Type.GetType searches only the binder's own assembly and
            // mscorlib and returns null on failure, which hands the type back to the formatter's
            // default resolution.
            return Type.GetType(typeName);
        }
    }

    public class User400CustomTypeBinder : SerializationBinder
    {
        // Helper function fteches the assembly with the given friendlyname.
        private Assembly getAssembly(string friendlyName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.FullName.Substring(0, a.FullName.IndexOf(",")) == friendlyName)
                {
                    return a;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same Xo4UnitInputSet.Interface redirection as the binder above; every other
        /// type is looked up under the exact assembly name from the stream, so it binds only where
        /// that assembly name resolves in the running process.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Dralavex.Pos.Xo4Unit.Interface.*
            if (assemblyName.StartsWith("Dralavex.Pos.Xo4Unit.Interface"))
            {
                return Type.GetType(string.Format("{0}, {1}", typeName, getAssembly("Dralavex.Pos.Interfaces.Unit")));
            }
            return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
        }
    }
}
