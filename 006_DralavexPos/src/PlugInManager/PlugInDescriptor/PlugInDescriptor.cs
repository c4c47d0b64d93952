/*
 * Describes one plug-in as read from a plug-in-descriptor XML file: its unique name, version,
 * company, the assembly and the type to create, dependent files, image file, single-instance flag,
 * localized strings, default activations and context restrictions. ReadDescriptor deserializes a
 * file and then fills the XmlIgnore fields for the file and its directory, which the XML does not
 * carry; the loader sets Assembly later. Name and Description pick the localized strings for the
 * current UI culture on first read and cache that choice, and Serialize writes the XML-mapped
 * properties back to a file.
 */
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Xml;
using System.Threading;
using System.Drawing;
using System.Collections;
using System.Globalization;

namespace Dralavex.Pos.PlugInManager.PlugInDescriptor
{
    [XmlRoot("plug-in-descriptor")]
    [System.Serializable]
    public class PlugInDescriptor
    {
        #region Fields

        /// <summary>
        /// Compared with a reference's name, together with Version, when the loader looks up or
        /// reuses a plug-in.
        /// </summary>
        private string referenceName;
        private int version;
        private string company;
        private Assembly assembly;
        private string assemblyFile;
        private string[] dependentFiles;
        private string type;
        private string imageFile;
        private bool isSingleInstance;

        private PlugInLocalInfo[] localInfo;
        /// <summary>
        /// Cached choice from LocalInfo; set on the first Name or Description read and kept until
        /// SetCurrentLocalInfo is called again, even if the UI culture changes.
        /// </summary>
        private PlugInLocalInfo currentLocalInfo;

        private DefaultActivations[] defaultActivations;

        private Restriction[] restrictions;

        /// <summary>
        /// Plug-in folder set by ReadDescriptor; the image path is built from it, and the loader
        /// makes it the current directory while loading assemblies.
        /// </summary>
        private string directory;
        private string configurationFile;

        private AppDomainInfo appDomainInfo;

        #endregion

        public PlugInDescriptor()
        {
        }

        #region Methods & Properties

        [XmlElement( "single-instance" )]
        public bool IsSingleInstance
        {
            get { return this.isSingleInstance; }
            set { this.isSingleInstance = value; }
        }

        [XmlElement( "unique-name" )]
        public string ReferenceName
        {
            get { return this.referenceName; }
            set { this.referenceName = value; }
        }

        [XmlElement( "version" )]
        public int Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        [XmlElement( "company" )]
        public string Company
        {
            get { return this.company; }
            set { this.company = value; }
        }

        [XmlElement( "assembly" )]
        public string AssemblyFile
        {
            get { return this.assemblyFile; }
            set { this.assemblyFile = value; }
        }

        [XmlArray( "dependent-files" )]
        [XmlArrayItem( "file" )]
        public string[] DependentFiles
        {
            get { return this.dependentFiles; }
            set { this.dependentFiles = value; }
        }

        [XmlElement( "plug-in-type" )]
        public string Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        [XmlElement( "image" )]
        public string ImageFile
        {
            get { return this.imageFile; }
            set { this.imageFile = value; }
        }

        [XmlArray( "defaults" )]
        [XmlArrayItem( "map" )]
        public DefaultActivations[] DefaultActivations
        {
            get { return this.defaultActivations; }
            set { this.defaultActivations = value; }
        }

        [XmlArray( "restrictions" )]
        [XmlArrayItem( "restriction" )]
        public Restriction[] Restrictions
        {
            get { return this.restrictions; }
            set { this.restrictions = value; }
        }

        [XmlArray( "localization" )]
        [XmlArrayItem( "local-strings" )]
        public PlugInLocalInfo[] LocalInfo
        {
            get { return this.localInfo; }
            set { this.localInfo = value; }
        }

        [XmlIgnore]
        public string ConfigurationFile
        {
            get { return this.configurationFile; }
            set { this.configurationFile = value; }
        }

        [XmlIgnore]
        public AppDomainInfo AppDomainInfo
        {
            get { return this.appDomainInfo; }
            set { this.appDomainInfo = value; }
        }

        [XmlIgnore]
        public string Directory
        {
            get { return this.directory; }
            set { this.directory = value; }
        }

        [XmlIgnore]
        public Assembly Assembly
        {
            get { return this.assembly; }
            set { this.assembly = value; }
        }

        [XmlIgnore]
        public Image Image
        {
            get
            {
                // The path is joined with a backslash, so ImageFile must be relative to Directory;
                // a missing file, or one that fails to load, gives null.
                if ( !File.Exists( this.directory + "\\" + this.imageFile ) )
                {
                    return null;
                }

                try
                {
                    // Each read loads a new Image object from disk, so every caller gets its own
                    // instance to keep or dispose.
                    return Image.FromFile( this.Directory + "\\" + this.imageFile );
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Walks LocalInfo once, and LocalInfo must be set: an entry whose Language equals the
        /// culture name exactly wins and stops the loop; otherwise the last default entry seen is
        /// kept, and with neither the result is null. Example: with entries en (default) and de,
        /// the culture de-DE gives en, since de does not equal de-DE.
        /// </summary>
        public void SetCurrentLocalInfo()
        {
            CultureInfo current = Thread.CurrentThread.CurrentUICulture;

            PlugInLocalInfo info = null;

            // Add if not found, try to set it to the default one

            for ( int x = 0; x < localInfo.Length; x++ )
            {
                if ( localInfo[x].IsDefault )
                    info = localInfo[x];

                if ( localInfo[x].Language == current.Name )
                {
                    info = localInfo[x];

                    break;
                }
            }

            currentLocalInfo = info;
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                if ( currentLocalInfo == null )
                    SetCurrentLocalInfo();

                // When no entry matched and none is default, the fixed fallback text below is
                // returned on every read, and SetCurrentLocalInfo runs again each time.
                if ( currentLocalInfo != null )
                {
                    return currentLocalInfo.Name;
                }

                return "No name found";
            }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                if ( currentLocalInfo == null )
                    SetCurrentLocalInfo();

                if ( currentLocalInfo != null )
                {
                    return currentLocalInfo.Description;
                }

                return "No description found";
            }
        }

        #endregion

        #region Static Methods & Properties

        static private ArrayList loadedAssemblies = new ArrayList();

        #endregion

        /// <summary>
        /// Writes a PlugInDescriptor to a XML file
        /// </summary>
        /// <param name="file">The full path and filename to save to</param>
        public void Serialize( string file )
        {
            // Open the file for writing

            XmlTextWriter writer = new XmlTextWriter( file, Encoding.Unicode );

            // Indented output, written as UTF-16 text because the writer uses Encoding.Unicode.
            writer.Formatting = Formatting.Indented;

            // Serialize to the XmlSerializer and close

            XmlSerializer xs = new XmlSerializer( typeof( PlugInDescriptor ) );

            // The finally block closes the file even when serialization throws, so the exception
            // reaches the caller with the file released.
            try
            {
                xs.Serialize( writer, this );
            }
            finally
            {
                writer.Close();
            }
        }

        /// <summary>
        /// Reads a PlugInDescriptor from a XML file
        /// </summary>
        /// <param name="directory">The directory of the plugin</param>
        /// <param name="file">The full path and filename to load from</param>
        /// <returns>The PlugInDescriptor</returns>
        public static PlugInDescriptor ReadDescriptor( string directory, string file )
        {
            // Open the file for reading

            XmlTextReader reader = new XmlTextReader(
                File.Open( file, FileMode.Open, FileAccess.Read ) );

            // With no resolver, external resources that the file refers to, such as DTDs, are not
            // fetched while reading.
            reader.XmlResolver = null;

            // Deserialize to the XmlSerializer and close

            XmlSerializer xs = new XmlSerializer( typeof( PlugInDescriptor ) );

            PlugInDescriptor pd;

            try
            {
                pd = ( PlugInDescriptor )xs.Deserialize( reader );
            }
            finally
            {
                reader.Close();
            }

            // These fields are XmlIgnore, so they can only be set after deserialization; a failed
            // read throws before reaching here and returns nothing.
            pd.configurationFile = file;
            pd.directory = directory;

            return pd;
        }

        public override string ToString()
        {
            // Uses the localized Name, so converting the descriptor to a string triggers the
            // culture lookup.
            return this.Name;
        }


        /// <summary>
        /// Returns true if the contextName is on the restriction list; a descriptor without the
        /// list, or a restriction without contexts, allows no context.
        /// </summary>
        /// <param name="contextName"></param>
        /// <returns></returns>
        public bool IsAllowedInContext( string contextName )
        {
            // Only the Contexts lists are checked; the Unit of each restriction plays no part.
            // Matching is exact and case-sensitive, so a restriction listing Sales allows Sales
            // but not sales.
            if ( restrictions == null )
                return false;

            foreach ( Restriction r in restrictions )
            {
                if ( r.Contexts == null )
                    continue;

                foreach ( string context in r.Contexts )
                {
                    if ( context == contextName )
                        return true;
                }
            }

            return false;
        }
    }
}
