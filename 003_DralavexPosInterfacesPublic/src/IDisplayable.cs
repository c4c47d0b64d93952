/*
 * Describes what a displayable object shows: a name, an image and a description, with change
 * events so a view can refresh. ImageBytes carries the same image as bytes inside a WrappedImage.
 */
using System.Drawing;

namespace Dralavex.Pos.Interfaces.Public
{
	/// <summary>
	/// Interface for all objects that can be used in the <code>PropertyDialog</code>
	/// </summary>
	public interface IDisplayable
	{
        event System.EventHandler NameChanged;
        event System.EventHandler ImageChanged;
        event System.EventHandler DescriptionChanged;

        string Name { get; }
        Image Image { get; }
        bool ImageStrikedOut { get; }
        WrappedImage ImageBytes { get; }
        string Description { get; }       
    }
}
