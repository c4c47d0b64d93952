/*
 * Provides a base for built-in actions that the plug-in manager can also show on screen. Id,
 * ReferenceName, Name and Image come from the constructor. Execute, ExecuteContinuous and Release
 * do nothing. Setting Name or Image to a different value raises NameChanged or ImageChanged, while
 * Description is stored without raising any event. Every such action reports that it is allowed in
 * user configuration, has no input binding restriction, supplies no image bytes and is never
 * struck out.
 */
using System;
using Dralavex.Pos.Interfaces.Public;
using System.Drawing;

namespace Dralavex.Pos.PlugInManager.Core
{
    public abstract class InternalActionBase : IAction, IDisplayable
    {
        private int id;
        private string referenceName;
        private Image image;
        private string name;
        private string description;

        public event EventHandler DescriptionChanged;

        public event EventHandler ImageChanged;

        public event EventHandler NameChanged;


        public int Id
        {
            get { return id; }
        }

        public bool AllowInUserConfiguration
        {
            get { return true; }
        }

        public InputBindingRestriction InputBindingRestriction
        {
            get { return InputBindingRestriction.None; }
        }

        /// <summary>
        /// The three action callbacks are empty and not virtual, so calling them on any subclass
        /// has no effect through this type.
        /// </summary>
        public void ExecuteContinuous(int value)
        {
        }

        public void Execute()
        {
        }

        public void Release()
        {
        }


        public virtual string ReferenceName
        {
            get { return referenceName; }
        }

        public Dralavex.Pos.Interfaces.Public.WrappedImage ImageBytes
        {
            get { return null; }
        }

        public virtual Image Image
        {
            get { return image; }
            set 
            {
                // Image does not override !=, so this compares references. Assigning the same
                // instance raises nothing, while a different object with identical pixels still
                // raises ImageChanged.
                if (this.image != value)
                {
                    this.image = value;
                    if (this.ImageChanged!=null)
                        this.ImageChanged(this, new EventArgs());
                }
            }
        }

        public bool ImageStrikedOut
        {
            get { return false; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value;}
        }

        public string Name
        {
            get { return this.name; }
            // String != compares text, so assigning equal text from another instance raises no
            // NameChanged.
            set { if (this.name != value) { this.name = value; if (this.NameChanged != null) this.NameChanged(this, new EventArgs()); } }
        }

        /// <summary>
        /// The constructor raises no change events, and Description starts as null until it is set.
        /// </summary>
        public InternalActionBase(int id, string refName, string name, Image img)
        {
            this.id = id;
            this.name = name;
            referenceName = refName;
            image = img;
        }
    }
}
