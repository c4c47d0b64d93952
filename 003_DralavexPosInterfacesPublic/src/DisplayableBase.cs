using System;
using System.Drawing;

namespace Dralavex.Pos.Interfaces.Public
{
    /// <summary>
    /// A base implementation of the IDisplayable interface should inherit from directly.
    /// 
    /// Not inherting from it makes no sense as it would just unnecessarily force you to define a strange image interaction.
    /// </summary>
    [Serializable]
    public class DisplayableBase : IDisplayable
    {
        /// <summary>
        /// Handlers receive this instance as the sender, not the registered parent.
        /// </summary>
        public event EventHandler NameChanged;
        public event EventHandler ImageChanged;
        public event EventHandler DescriptionChanged;

        private IDisplayable parent;

        private string name;
        private WrappedImage imageBytes;
        private string description;
        private bool imageStrikedOut;

        private Image image;

        /// <summary>
        /// A later call replaces the stored parent.
        /// </summary>
        public void RegisterStubClass(IDisplayable parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Name of the StubClass.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Raised on every assignment, even when the name is unchanged.
                if (NameChanged != null) NameChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Get or sets the Image of a StubClass. This Image may be used in various places on how objects should be presented.
        /// </summary>
        public Image Image
        {
            get
            {
                return image; 
            }
            set
            {
                // A null value keeps the current image, but ImageChanged is still raised, so this
                // setter cannot clear the image.
                if (value != null) image = value;
                if (ImageChanged != null) ImageChanged(this, new EventArgs());
            }
        }

        public WrappedImage ImageBytes
        {
            get { return imageBytes; }
            set
            {
                // Only a value that differs by != replaces the bytes and raises ImageChanged;
                // assigning an equal value again raises nothing.
                if(imageBytes != value)
                {
                    imageBytes = value;
                    if (ImageChanged != null) ImageChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// If set to true, the Image may only be shown to a reduced amount of users.
        /// The idea is to let some User never see certain Images, to let them stay anonymous.
        /// </summary>
        public bool ImageStrikedOut
        {
            get { return imageStrikedOut; }
            set
            {
                imageStrikedOut = value;
                // The flag has no event of its own and is reported as ImageChanged, even when the
                // value is unchanged. Image listeners must re-read ImageStrikedOut.
                if (ImageChanged != null) ImageChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Get or set the Description of a StubClass. Used to optionally provide the user with a little info what his
        /// action item may not be clear about.
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                if (DescriptionChanged != null) DescriptionChanged(this, new EventArgs());
            }
        }


        /// <summary>
        /// Initiates a new instance of a StubClass.
        /// </summary>
        /// <param name="name">Name of the action item. Must be set.</param>
        public DisplayableBase(string name)
        {
            this.name = name;
            // No handler can be attached while a constructor runs, so setting through the property
            // here raises no event.
            this.ImageBytes = null;
            this.description = null;
        }

        /// <summary>
        /// Initiates a new instance of a StubClass.
        /// </summary>
        /// <param name="name">Name of the action item. Must be set.</param>
        /// <param name="image">Image of the action item. Not neccessary.</param>
        public DisplayableBase(string name, Image image)
        {
            this.name = name;
            // A null image leaves the field at its default of null.
            this.Image = image;
            this.description = null;
        }

        /// <summary>
        /// Initiates a new instance of a StubClass.
        /// </summary>
        /// <param name="name">Name of the action item. Must be set.</param>
        /// <param name="image">Image of the action item. Not neccessary.</param>
        /// <param name="description">Description of the action item. Not neccessary.</param>
        public DisplayableBase(string name, Image image, string description)
        {
            this.name = name;
            this.Image = image;
            this.description = description;
        }
    }
}
