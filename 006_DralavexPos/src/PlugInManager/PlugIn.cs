/*
 * Wraps another IPlugIn so the host has one object to drive, and forwards each lifecycle call to
 * it: Load, Unload, Selected, Deselected, Activated, Deactivated, ShowOptions and DefaultChanged.
 * Version, Company, HasOptions and ReferenceName are copied once in the constructor. Name, Image,
 * Description, ImageStrikedOut, Actions and ServiceManager are read from the wrapped plug-in on
 * each access. The constructor subscribes to the wrapped plug-in's change events and raises this
 * object's events with the same sender and arguments. Instances and PlugInDescription are plain
 * values that the host reads and writes.
 */
using System;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using System.Drawing;
using Dralavex.Pos.PlugInManager.Core;

namespace Dralavex.Pos.PlugInManager
{
    /// <summary>
    /// Wraps a loaded plug-in for the host.
    /// </summary>
    public class PlugIn : IDisplayable, IPlugIn
    {
        /// <summary>
        /// The constructor reads from this plug-in straight away, so it must not be null.
        /// </summary>
        private IPlugIn plugInBase;
        private PlugInDescriptor.PlugInDescriptor plugInDescription;
        /// <summary>
        /// Only stored and returned here; nothing in this class changes it.
        /// </summary>
        private int instances;
        private bool hasOptions;
        private string company;
        private string referenceName;
        private int version;
        private System.Drawing.Image image;

        public int Instances
        {
            get
            {
                return this.instances;
            }
            set
            {
                this.instances = value;
            }
        }

        public bool HasOptions
        {
            get
            {
                return this.hasOptions;
            }
        }
        public PlugInDescriptor.PlugInDescriptor PlugInDescription
        {
            get
            {
                return this.plugInDescription;
            }
            set
            {
                this.plugInDescription = value;
            }
        }

        public ActionCollection Actions
        {
            get
            {
                return this.plugInBase.Actions;
            }
        }

        /// <summary>
        /// The service manager can only be read through the wrapper, and assigning it throws
        /// NotSupportedException.
        /// </summary>
        public IPosServiceManager ServiceManager
        {
            get
            {
                return this.plugInBase.ServiceManager;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public string Company
        {
            get
            {
                return this.company;
            }
        }

        public int Version
        {
            get
            {
                return this.version;
            }
        }

        public string ReferenceName
        {
            get
            {
                return this.referenceName;
            }
        }

        public void Load(int id, byte[] userCfg)
        {
            this.plugInBase.Load(id, userCfg);
        }

        /// <summary>
        /// The configuration array is passed by ref, so whatever array the wrapped plug-in assigns
        /// reaches the caller.
        /// </summary>
        public void Unload(ref byte[] userCfg)
        {
            this.plugInBase.Unload(ref userCfg);
        }

        /// <summary>
        /// These four values are snapshots. If the wrapped plug-in later returns a different
        /// Version or Company, this wrapper still reports the values from construction time.
        /// </summary>
        public PlugIn(IPlugIn plugInBase, PlugInDescriptor.PlugInDescriptor plugInDescription)
        {
            this.plugInBase = plugInBase;

            this.version = this.plugInBase.Version;
            this.company = this.plugInBase.Company;
            this.hasOptions = this.plugInBase.HasOptions;
            this.referenceName = this.plugInBase.ReferenceName;
            this.plugInDescription = plugInDescription;

            // Each handler keeps a reference from the wrapped plug-in to this wrapper for as long
            // as it stays attached.
            this.plugInBase.NameChanged += new EventHandler(plugInBase_NameChanged);
            this.plugInBase.ImageChanged += new EventHandler(plugInBase_ImageChanged);
            this.plugInBase.DescriptionChanged += new EventHandler(plugInBase_DescriptionChanged);
        }

        /// <summary>
        /// The original sender is passed on, so listeners see the wrapped plug-in as sender rather
        /// than this wrapper. The same holds for the image and description handlers below.
        /// </summary>
        void plugInBase_NameChanged(object sender, EventArgs e)
        {
            if (this.NameChanged != null)
            {
                this.NameChanged(sender, e);
            }
        }

        void plugInBase_ImageChanged(object sender, EventArgs e)
        {
            if (this.ImageChanged != null)
            {
                this.ImageChanged(sender, e);
            }
        }

        void plugInBase_DescriptionChanged(object sender, EventArgs e)
        {
            if (this.DescriptionChanged != null)
            {
                this.DescriptionChanged(sender, e);
            }
        }

        public void Selected()
        {
            this.plugInBase.Selected();
        }

        public void Deselected()
        {
            this.plugInBase.Deselected();
        }

        public void Activated()
        {
            this.plugInBase.Activated();
        }

        public void Deactivated()
        {
            this.plugInBase.Deactivated();
        }

        public void ShowOptions()
        {
            this.plugInBase.ShowOptions();
        }

        public void DefaultChanged(bool isDefault)
        {
            this.plugInBase.DefaultChanged(isDefault);
        }

        public string Description
        {
            get { return plugInBase.Description; }
        }

        public event EventHandler DescriptionChanged;

        public Image Image
        {
            get { return plugInBase.Image; }
        }

        /// <summary>
        /// Always throws, so callers must use Image for this wrapper.
        /// </summary>
        public WrappedImage ImageBytes
        {
            get { throw new NotSupportedException(); }
        }

        public event EventHandler ImageChanged;

        public bool ImageStrikedOut
        {
            get { return plugInBase.ImageStrikedOut; }
        }

        public string Name
        {
            get { return plugInBase.Name; }
        }

        public event EventHandler NameChanged;
    }
}
