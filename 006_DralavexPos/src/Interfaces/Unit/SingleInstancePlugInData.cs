using System;

namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// The saved data of a single-instance plug-in, kept per user and found by reference name and
    /// version.
    /// </summary>
    [Serializable]
    public class SingleInstancePlugInData
    {
        private string plugInReferenceName;
        private int plugInVersion;
        private byte[] data;

        public SingleInstancePlugInData(string plugInReferenceName, int plugInVersion, byte[] data)
        {
            this.plugInReferenceName = plugInReferenceName;
            this.plugInVersion = plugInVersion;
            this.data = data;
        }

        public string PlugInReferenceName
        {
            get { return plugInReferenceName; }
        }

        public int PlugInVersion
        {
            get { return plugInVersion; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
