using System.Drawing;

namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// The cell of one input on an input device's picture, at (x, y) in pixels.
    /// </summary>
    public class UnitInputCellPosition
    {
        private Point location;
        private IUnitInput input;

        public UnitInputCellPosition(int x, int y, IUnitInput input)
        {
            this.location = new Point(x, y);
            this.input = input;
        }

        public Point Location
        {
            get { return location; }
        }

        public IUnitInput Input
        {
            get { return input; }
        }
    }
}
