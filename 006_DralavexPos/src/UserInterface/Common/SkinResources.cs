/*
 * Holds one skin's colours and the instrument window border thickness as read-only values fixed at
 * construction.
 */
using System.Drawing;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// The colours of one skin, as read by the instrument windows and the plug-in windows.
    /// </summary>
    public class SkinResources
    {
        private Color foreColor;
        private Color instrumentWindowBorderColor;
        private int instrumentWindowBorderThickness;
        private Color instrumentWindowBackgroundColor;
        private Color instrumentWindowBoxBackgroundColor;

        /// <summary>
        /// Internal, so only code in this assembly creates a skin; since the properties have no
        /// setters, a skin never changes once built, and a new look needs a new instance.
        /// </summary>
        internal SkinResources(Color foreColor, Color borderColor, int borderThickness, Color backgroundColor, Color boxBackgroundColor)
        {
            this.foreColor = foreColor;
            this.instrumentWindowBorderColor = borderColor;
            this.instrumentWindowBorderThickness = borderThickness;
            this.instrumentWindowBackgroundColor = backgroundColor;
            this.instrumentWindowBoxBackgroundColor = boxBackgroundColor;
        }

        public Color ForeColor { get { return foreColor; } }
        public Color InstrumentWindowBorderColor { get { return instrumentWindowBorderColor; } }
        public int InstrumentWindowBorderThickness { get { return instrumentWindowBorderThickness; } }
        public Color InstrumentWindowBackgroundColor { get { return instrumentWindowBackgroundColor; } }
        public Color InstrumentWindowBoxBackgroundColor { get { return instrumentWindowBoxBackgroundColor; } }
    }
}
