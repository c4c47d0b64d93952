using System;

namespace Dralavex.Pos.Interfaces.Unit.References
{
    /// <summary>
    /// Names one instance of a plug-in in a graph, with the data saved for it. Version 0 accepts
    /// any version of the plug-in. An instance is told apart from others of the same plug-in by
    /// its instance index, or, for a reference made from a descriptor or imported from a file, by
    /// the time it was made.
    /// </summary>
    [Serializable]
    public class PlugInInstanceReference
    {
        private string name;
        private int version;
        private int instance;
        private bool compareOnDate;
        private DateTime date;
        private byte[] data;
        private byte[] defaults;

        /// <summary>A new instance, identified by the time it is made.</summary>
        public PlugInInstanceReference(string referenceName, int version)
        {
            this.name = referenceName;
            this.version = version;
            UpdateToCompareOnDate();
        }

        /// <summary>A numbered instance of the plug-in, e.g. one of several programs.</summary>
        public PlugInInstanceReference(string referenceName, int version, int instance)
        {
            this.name = referenceName;
            this.version = version;
            this.instance = instance;
        }

        public string Name
        {
            get { return name; }
        }

        public int Version
        {
            get { return version; }
        }

        /// <summary>The plug-in's data saved for this instance, or null.</summary>
        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>The factory data for this instance, used while nothing was saved.</summary>
        public byte[] Defaults
        {
            get { return defaults; }
            set { defaults = value; }
        }

        /// <summary>
        /// True when both name the same plug-in instance: same name and version, and the same
        /// instance index or the same time stamp. Copies of a reference match each other.
        /// </summary>
        public bool ReferencesSamePlugIn(PlugInInstanceReference other)
        {
            if (other == null || other.name != name || other.version != version || other.compareOnDate != compareOnDate)
            {
                return false;
            }
            if (compareOnDate)
            {
                return other.date == date;
            }
            return other.instance == instance;
        }

        /// <summary>
        /// Makes this reference a new instance identified by the current time, e.g. after it was
        /// imported, so it cannot be taken for an instance already in use.
        /// </summary>
        public void UpdateToCompareOnDate()
        {
            date = DateTime.Now;
            compareOnDate = true;
        }
    }
}
