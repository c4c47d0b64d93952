using System.Drawing;
using System.IO;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// Holds the current skin and loads the images shared by all skins. They are embedded in this
    /// assembly under "Dralavex.Pos.UserInterface.Common.Graphics." followed by the file name.
    /// </summary>
    public class SkinLoader
    {
        private const string RESOURCE_PREFIX = "Dralavex.Pos.UserInterface.Common.Graphics.";

        private static readonly SkinLoader instance = new SkinLoader();
        private static Skin currentSkin = Skin.Green;

        private static readonly SkinResources greenResources = new SkinResources(
            Color.Black, Color.FromArgb(94, 139, 113), 2, Color.FromArgb(178, 199, 187), Color.White);
        private static readonly SkinResources greyResources = new SkinResources(
            Color.White, Color.FromArgb(64, 64, 64), 2, Color.FromArgb(128, 128, 128), Color.White);

        private SkinLoader()
        {
        }

        public static SkinLoader Instance
        {
            get { return instance; }
        }

        public static Skin CurrentSkin
        {
            get { return currentSkin; }
            set { currentSkin = value; }
        }

        public static SkinResources CurrentSkinResources
        {
            get { return currentSkin == Skin.Grey ? greyResources : greenResources; }
        }

        /// <summary>
        /// Returns null when no resource has that name.
        /// </summary>
        public Stream GetStream(string name)
        {
            return typeof(SkinLoader).Assembly.GetManifestResourceStream(RESOURCE_PREFIX + name);
        }

        public Image GetImage(string name)
        {
            return Image.FromStream(GetStream(name));
        }

        /// <summary>
        /// The size is square, for example 16 giving the 16x16 image of the icon.
        /// </summary>
        public Icon GetIcon(string name, int size)
        {
            return new Icon(GetStream(name), size, size);
        }
    }
}
