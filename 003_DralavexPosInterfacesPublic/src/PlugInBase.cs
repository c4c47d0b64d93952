/*
 * Default IPlugIn implementation that stores the version, company, options flag and the service
 * manager supplied by the host. It owns one ActionCollection created with the instance. Every
 * lifecycle method is empty, so a subclass overrides only what it needs. ReferenceName defaults to
 * the runtime type's namespace and class name, the same scheme ActionBase uses for actions.
 */
using System;
using System.Drawing;

namespace Dralavex.Pos.Interfaces.Public
{
	[Serializable()]
	public abstract class PlugInBase : DisplayableBase, IPlugIn
    {
        private string company;
        private string referenceName;
        private int version;

        /// <summary>
        /// Starts false; it is only a flag, and ShowOptions still does nothing unless a subclass
        /// overrides it.
        /// </summary>
        private bool hasOptions = false;

        private IPosServiceManager serviceManager;

        #region IPlugIn Members
        public bool HasOptions
        {
            get
            {
                return hasOptions;
            }
            set
            {
                hasOptions = value;
            }
        }

        public IPosServiceManager ServiceManager
        {
            get
            {
                return serviceManager;
            }
            set
            {
                serviceManager = value;
            }
        }

        /// <summary>
        /// Created once per instance and never replaced, since Actions has no setter; subclasses
        /// fill it with their actions.
        /// </summary>
        private ActionCollection actions = new ActionCollection();

        public ActionCollection Actions
        {
            get { return actions; }
        }

        public string ReferenceName
        {
            get
            {
                return referenceName;
            }
            set
            {
                referenceName = value;
            }
        }

        public string Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;
            }
        }

        public int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
        #endregion

        /// <summary>
        /// With this constructor the name is "unknown", version stays 0 and company stays null.
        /// </summary>
        protected PlugInBase() : base("unknown")
		{
            SetReferenceName();
		}

        private void SetReferenceName()
        {
		    // Uses the runtime type, so a subclass Demo in namespace X.Y gets the name "X.Y.Demo"
		    // without passing anything in.
		    Type t = this.GetType();
			ReferenceName = t.Namespace + "." + t.Name;
        }

		/// <summary>
		/// Version and company are assigned before SetReferenceName, though that method reads
		/// neither, so the order has no effect.
		/// </summary>
		protected PlugInBase(int version, string company, string name) : base(name)
		{
			this.version = version;
			this.company = company;
            SetReferenceName();
		}

		protected PlugInBase(int version, string company, string name, Image image) : base(name, image)
		{
			this.version = version;
			this.company = company;
            SetReferenceName();
		}

		protected PlugInBase(int version, string company, string name, Image image, string description) : 
            base(name, image, description)
		{
			this.version = version;
			this.company = company;
            SetReferenceName();
		}

        #region IPlugIn Members
        public virtual void Load(int id, byte[] configuration)
        {
        }

        /// <summary>
        /// The empty default leaves the caller's configuration array as it was passed in.
        /// </summary>
        public virtual void Unload(ref byte[] configuration)
        {
        }

        public virtual void Selected()
        {
        }

        public virtual void Deselected()
        {
        }

        public virtual void Activated()
        {
        }

        public virtual void Deactivated()
        {
        }

        public virtual void ShowOptions()
        {
        }

        public virtual void DefaultChanged(bool isDefault)
        {
        }
        #endregion
	}
}
