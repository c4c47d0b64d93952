/*
 * Loads images and icons that are embedded as manifest resources in the executing assembly, all
 * under one shared resource-name prefix. GetSkinImage adds a prefix for the configured skin and
 * passes the result to GetImage. GetIcon reads from the same resource path as an icon.
 */
#region

using System;
using System.Drawing;
using System.Reflection;
using Dralavex.Pos.UserInterface.Common;

#endregion

namespace Dralavex.Pos.Application.UI
{
    public static class EmbeddedGraphics
    {
        public static Image GetImage(string name)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                return Image.FromStream(assembly.GetManifestResourceStream("Dralavex.Pos.Application.UI.Graphics." + name));
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException from Image.FromStream, such as when no resource has this
                // name and the stream is null, is logged with the requested name and then
                // rethrown.
                Console.WriteLine("Embedded image not found: " + name);
                throw ex;
            }
        }

        public static Image GetSkinImage(string name)
        {
            try
            {
                // The Grey skin maps to the "Gray." prefix, so for a name of logo.png it requests
                // Gray.logo.png. Other skins throw NotSupportedException, which this catch does
                // not handle.
                switch (Application.Instance.ApplicationConfiguration.Skin)
                {
                    case Skin.Green:
                    {
                        return GetImage("Green." + name);
                    }
                    case Skin.Grey:
                    {
                        return GetImage("Gray." + name);
                    }
                    default:
                    {
                        throw new NotSupportedException();
                    }
                }
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine("Embedded image not found: " + name);
                throw ex;
            }
        }

        public static Icon GetIcon(string icon, int size)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The size is passed as both width and height, so the icon image nearest to that
            // square size is chosen.
            return new Icon(assembly.GetManifestResourceStream("Dralavex.Pos.Application.UI.Graphics." + icon), size, size);
        }
    }
}
