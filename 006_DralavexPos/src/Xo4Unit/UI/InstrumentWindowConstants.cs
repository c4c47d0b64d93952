/*
 * Holds shared pixel sizes for the instrument window layouts.
 */
using System.Drawing;

namespace Dralavex.Pos.Xo4Unit.UI
{
	public static class InstrumentWindowConstants
	{
		public static readonly int Width = 156;
		public static readonly int HorizontalPadding = 10;
		public static readonly int VerticalPadding = 9;
		public static readonly int TopPadding = VerticalPadding + 25 - 3 - 7;
		/// <summary>
		/// 156 − 2 × 10 = 136, exactly three 40-pixel boxes plus two 8-pixel gaps. TopPadding works
		/// out to 9 + 25 − 3 − 7 = 24.
		/// </summary>
		public static readonly int BoxWidth = Width - 2 * HorizontalPadding;
		public static readonly Size SmallBoxSize = new Size(40, 40);
		public static readonly int SmallBoxSpacing = 8;
	}
}
