/*
 * One local-strings entry of a descriptor: language and default are attributes, and name and
 * description are child elements. PlugInDescriptor compares Language with the UI culture name
 * exactly and falls back to an entry whose IsDefault is set.
 */
using System.Xml.Serialization;

namespace Dralavex.Pos.PlugInManager.PlugInDescriptor
{
    [XmlRoot( "local-strings" )]
    public class PlugInLocalInfo
    {
        #region Fields

        private string language;
        private string name;
        private string description;

        private bool isDefault;

        #endregion

        public PlugInLocalInfo()
        {
        }

        /// <summary>
        /// Leaves IsDefault false; set it afterwards to make this entry the fallback.
        /// </summary>
        public PlugInLocalInfo( string language, string name, string description )
        {
            this.language = language;
            this.name = name;
            this.description = description;
        }

        #region Methods & Properties

        [XmlAttribute( "language" )]
        public string Language
        {
            get { return this.language; }
            set { this.language = value; }
        }

        /// <summary>
        /// A missing default attribute deserializes as false.
        /// </summary>
        [XmlAttribute( "default" )]
        public bool IsDefault
        {
            get { return this.isDefault; }
            set { this.isDefault = value; }
        }

        [XmlElement( "name" )]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [XmlElement( "description" )]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        #endregion

        /// <summary>
        /// Joins the three values for display, for example Language: en, name: Scanner,
        /// description: Reads codes.
        /// </summary>
        public override string ToString()
        {
            return "Language: " + language + ", name: " + name + ", description: " + description;
        }
    }
}
