using System.Xml.Serialization;

namespace Dralavex.Pos.PlugInManager.PlugInDescriptor
{
    /// <summary>
    /// Lists the contexts for one unit in which a plug-in is allowed; IsAllowedInContext matches
    /// names exactly and ignores the unit.
    /// </summary>
    [XmlRoot( "restriction" )]
    public class Restriction
    {
        #region Fields
        private string unit;
        private string[] contexts;
        #endregion

        public Restriction()
        {
        }

        #region Methods & Properties

        
        /// <summary>
        /// The unit identification number.
        /// </summary>
        [XmlAttribute( "unit" )]
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        
        /// <summary>
        /// The names of the contexts for which this restriction applies.
        /// </summary>
        [XmlArray( "contexts" )]
        [XmlArrayItem( "context-restriction" )]
        public string[] Contexts
        {
            get { return contexts; }
            set { contexts = value; }
        }

        #endregion
    }
}
