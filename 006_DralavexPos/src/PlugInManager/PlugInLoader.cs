/*
 * Finds plug-ins on disk, loads their assemblies, and creates, shares and unloads plug-in
 * instances. The constructor scans each subfolder of the plug-in directory for files ending in
 * .pos.xml, reads each into a PlugInDescriptor, and loads its dependent files and main assembly
 * with the current directory switched to the plug-in folder. Load picks a descriptor, creates the
 * named type through reflection, wraps it in a PlugIn and records it in an AppDomainInfo, and
 * single-instance plug-ins are shared with a use count. Unload counts down shared uses and, on the
 * last one, unloads the plug-in and keeps the data of single-instance plug-ins in the
 * SystemController.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;

using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit.References;

using Dralavex.Pos.PlugInManager.PlugInDescriptor;

using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.PlugInManager
{
    public class PlugInLoader
    {
        #region Fields

        /// <summary>
        /// Raised with no arguments after a new instance is created but before it is recorded, and
        /// after an unload but before the plug-in is removed.
        /// </summary>
        public PlugInEventHandler PlugInLoadedEvent;
        public PlugInEventHandler PlugInUnloadedEvent;

        // model variables
        private bool suppressDescriptorXmlErrors = false;
        /// <summary>
        /// Null until ServiceManager is set; Load hands this value to every instance it creates.
        /// </summary>
        private IPosServiceManager serviceManager;

        // data holders
        private AppDomainInfoCollection appDomains = new AppDomainInfoCollection();
        /// <summary>
        /// Filled in scan order; calling ScanForPlugIns again appends the same descriptors a second
        /// time.
        /// </summary>
        private PlugInDescriptorCollection plugIns = new PlugInDescriptorCollection();
        /// <summary>
        /// Per-descriptor domain lookup, consulted only when useSingleAppDomain is false.
        /// </summary>
        private Hashtable appDomainMap = new Hashtable();

        /// <summary>
        /// While true, Load and Unload use AppDomainInfo.Default for every plug-in.
        /// </summary>
        private bool useSingleAppDomain = true;

        #endregion

        #region Constructor

        /// <summary>
        /// The default constructor will also try to find plugins in the plugin directory.
        /// </summary>
        public PlugInLoader()
        {
            // A missing plug-in directory makes the constructor throw.
            ScanForPlugIns();
        }

        public IPosServiceManager ServiceManager
        {
            set
            {
                this.serviceManager = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether errors in descriptor XML files are suppressed.
        /// </summary>
        public bool SuppressDescriptorXmlErrors
        {
            get
            {
                return this.suppressDescriptorXmlErrors;
            }
            set
            {
                this.suppressDescriptorXmlErrors = value;
            }
        }

        public string PlugInDirectory
        {
            get
            {
                FileInfo f = new FileInfo( Assembly.GetExecutingAssembly().Location );

                // Example: for an assembly at C:\Pos\bin\Pos.exe this returns
                // C:\Pos\bin\..\PlugIns, a folder beside bin.
                return f.Directory.ToString() + "\\..\\PlugIns";
            }
        }

        public PlugInDescriptorCollection AvailablePlugIns
        {
            get
            {
                return this.plugIns;
            }
        }

        #endregion

        #region Methods

        public void ScanForPlugIns()
        {
            string[] directoryEntries = null;

            try
            {
                directoryEntries = Directory.GetDirectories( PlugInDirectory );
            }
            catch ( DirectoryNotFoundException e )
            {
                throw e;
            }

            foreach ( string oneDirectory in directoryEntries )
            {
                foreach ( string potentialDescriptor in Directory.GetFiles( oneDirectory ) )
                {

                    // Splits on dots into at most 50 parts. C:\Pos\PlugIns\Scan\scan.pos.xml ends
                    // in pos and xml and is read, while scan.xml or scan.POS.XML is skipped,
                    // because the test needs both suffixes and is case-sensitive.
                    string[] nameParts = potentialDescriptor.Split( new char[] { '.' }, 50 );

                    if ( nameParts.Length > 2 && ( nameParts[nameParts.Length - 1] == "xml" &&
                        nameParts[nameParts.Length - 2] == "pos" ) )
                    {

                        try
                        {
                            PlugInDescriptor.PlugInDescriptor descriptor = PlugInDescriptor.PlugInDescriptor.ReadDescriptor( oneDirectory,
                                potentialDescriptor );

                            // Added before its assemblies load, so the descriptor stays listed
                            // even when a later step throws.
                            plugIns.Add( descriptor );

                            string lastDirectory = Directory.GetCurrentDirectory();

                            // LoadFrom resolves the relative names in DependentFiles and
                            // AssemblyFile against the current directory, so the current directory
                            // is pointed at the plug-in folder first.
                            Directory.SetCurrentDirectory( descriptor.Directory );

                            // load dependent files
                            if ( descriptor.DependentFiles != null )
                            {
                                foreach ( string dependentFile in descriptor.DependentFiles )
                                {
                                    Assembly.LoadFrom( dependentFile );
                                }
                            }

                            // load the plugin assembly
                            descriptor.Assembly = Assembly.LoadFrom( descriptor.AssemblyFile );

                            Directory.SetCurrentDirectory( lastDirectory );
                        }
                        catch ( Exception e )
                        {
                            // Any error is shown for that file, and the scan goes on with the next
                            // file.
                            ErrorForm.Show( e, " XML", "file: " + potentialDescriptor, true );
                        }
                    }
                }
            }
        }

        public IPlugIn Load( PlugInInstanceReference reference )
        {
            foreach ( PlugInDescriptor.PlugInDescriptor pid in this.plugIns )
            {
                if ( reference.Name == pid.ReferenceName )
                {
                    // A reference version of 0 accepts any version, and the first match in scan
                    // order wins; with no match the result is null.
                    if ( reference.Version == 0 || reference.Version == pid.Version )
                    {
                        // found plugin!
                        return this.Load( pid );
                    }
                }
            }

            return null;
        }

        public IPlugIn Load( PlugInDescriptor.PlugInDescriptor pid )
        {
            FileInfo fi = new FileInfo( Assembly.GetExecutingAssembly().Location );

            string workDir = fi.Directory.ToString();

            // Because lastDir is read after this change, the finally block restores the executing
            // assembly's folder, not the directory that was current when Load was called.
            Directory.SetCurrentDirectory( workDir );


            AppDomainInfo adi = ( !this.useSingleAppDomain ) ?
                ( AppDomainInfo )this.appDomainMap[pid] :
                AppDomainInfo.Default;

            // Reached only when useSingleAppDomain is false and no domain was mapped for this
            // descriptor.
            if ( adi == null )
            {
                throw new NotSupportedException();
            }

            string lastDir = Directory.GetCurrentDirectory();

            Directory.SetCurrentDirectory( pid.Directory );

            try
            {
                // A single-instance plug-in already loaded with the same name and version is
                // returned as it is, with its use count raised, without creating an instance or
                // raising PlugInLoadedEvent.
                if ( pid.IsSingleInstance )
                {
                    foreach ( PlugIn currentPlugIn in adi.LoadedPlugIns )
                    {
                        if ( ( currentPlugIn.ReferenceName == pid.ReferenceName &&
                            currentPlugIn.Version == pid.Version ) )
                        {
                            currentPlugIn.Instances++;

                            return currentPlugIn;
                        }
                    }
                }

                // activate and return the plugin
                IPlugIn source = ( IPlugIn )pid.Assembly.CreateInstance( pid.Type );

                source.ServiceManager = this.serviceManager;

                PlugIn plugIn = new PlugIn( source, pid );

                if ( PlugInLoadedEvent != null )
                    PlugInLoadedEvent();

                plugIn.Instances = 1;
                adi.LoadedPlugIns.Add( plugIn );

                return plugIn;
            }
            catch ( PlugInException e )
            {
                // Both catches show the error and let the method return null.
                XoMessageBox.Show( "Failed to load", e.Message, e );
            }
            catch ( Exception e )
            {
                ErrorForm.Show( e, true );
            }
            finally
            {
                Directory.SetCurrentDirectory( lastDir );
            }

            return null;
        }

        public byte[] Unload( IPlugIn _plugIn )
        {
            // The cast throws if the object did not come from Load as a PlugIn.
            PlugIn plugIn = ( PlugIn )_plugIn;

            // Example: a single-instance plug-in loaded three times has a count of 3; the first
            // two calls only count it down to 1 and return null, and the third does the real
            // unload.
            if ( plugIn.PlugInDescription.IsSingleInstance && plugIn.Instances > 1 )
            {
                plugIn.Instances--;

                return null;
            }

            byte[] data = null;

            AppDomainInfo adi = ( !this.useSingleAppDomain ) ?
                ( AppDomainInfo )this.appDomainMap[plugIn.PlugInDescription] :
                AppDomainInfo.Default;

            if ( adi != null )
            {
                try
                {
                    byte[] pStoreData = null;

                    // The plug-in hands back its data through the ref parameter; that data is the
                    // method's result even if a later step fails.
                    plugIn.Unload( ref pStoreData );

                    data = pStoreData;

                    if ( plugIn.PlugInDescription.IsSingleInstance )
                    {
                        bool found = false;

                        // Every stored entry with the same name and version gets the new data,
                        // because the loop does not stop at the first match.
                        foreach ( Dralavex.Pos.Interfaces.Unit.SingleInstancePlugInData sip in Dralavex.Pos.PlugInManager.PlugInManager.SystemController.SingleInstancePlugInDataCollection )
                        {
                            if ( ( sip.PlugInReferenceName == plugIn.ReferenceName ) && ( sip.PlugInVersion == plugIn.Version ) )
                            {
                                sip.Data = data;
                                found = true;
                            }
                        }

                        // A new entry is added only when no matching entry was updated.
                        if ( !found )
                        {
                            Dralavex.Pos.PlugInManager.PlugInManager.SystemController.
                                SingleInstancePlugInDataCollection.Add( new
                                Dralavex.Pos.Interfaces.Unit.SingleInstancePlugInData( plugIn.ReferenceName, plugIn.Version, data ) );
                        }
                    }

                    if ( PlugInUnloadedEvent != null )
                        PlugInUnloadedEvent();

                    adi.LoadedPlugIns.Remove( plugIn );

                    plugIn.PlugInDescription = null;
                }
                catch ( Exception e )
                {
                    ErrorForm.Show( e, true );
                }
            }
            else
            {
                // With no domain for the plug-in, a message is shown and the process ends with
                // exit code 0.
                MessageBox.Show( string.Format( "Unexpected error: No appdomain exists for plugin {0} (unload method)", plugIn.Name ) );
                System.Environment.Exit( 0 );
            }

            return data;
        }

        public void UnloadAll()
        {
        }

        #endregion

        #region Events

        public Assembly AppDomain_AssemblyResolve( object sender, ResolveEventArgs args )
        {
            // Shows the requested assembly name and returns null, so the resolution is not
            // satisfied.
            MessageBox.Show( args.Name );

            return null;
        }

        #endregion


    }
}
