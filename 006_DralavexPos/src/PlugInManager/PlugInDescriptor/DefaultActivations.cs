/*
 * Maps the XML of a descriptor's defaults section: each map element carries a unit attribute and
 * repeated entry elements, and each entry pairs an input name with an action name through its
 * input and action attributes.
 */
using System.Xml.Serialization;

namespace Dralavex.Pos.PlugInManager.PlugInDescriptor
{
    public class DefaultActivations
    {
        #region Fields

        private string unit;
        private Activation[] activations;

        #endregion

        public DefaultActivations()
        {
        }

        #region Methods & Properties

        [XmlAttribute( "unit" )]
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary>
        /// XmlElement rather than XmlArray, so the entry elements sit directly inside the map
        /// element with no wrapper element.
        /// </summary>
        [XmlElement( "entry" )]
        public Activation[] Activations
        {
            get { return activations; }
            set { activations = value; }
        }

        #endregion

        /// <summary>
        /// Its XmlRoot name only applies when an Activation is serialized on its own; as a member,
        /// the element name comes from the XmlElement above.
        /// </summary>
        [XmlRoot( "entry" )]
        public class Activation
        {
            #region Fields

            private string inputName;
            private string actionName;

            #endregion

            #region Methods & Properties

            [XmlAttribute( "input" )]
            public string InputName
            {
                get { return inputName; }
                set { inputName = value; }
            }

            [XmlAttribute( "action" )]
            public string ActionName
            {
                get { return actionName; }
                set { actionName = value; }
            }

            #endregion
        }
    }
}
