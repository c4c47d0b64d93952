using System.Drawing;

namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// An input device of the unit (e.g. the foot control): its picture and where each input's
    /// cell lies on it. ToString gives the name shown in the device list.
    /// </summary>
    public class InputDeviceSpecification
    {
        private string name;
        private Image image;
        private UnitInputCellPosition[] unitInputCellPositions;

        public InputDeviceSpecification(string name, Image image, UnitInputCellPosition[] unitInputCellPositions)
        {
            this.name = name;
            this.image = image;
            this.unitInputCellPositions = unitInputCellPositions;
        }

        public Image Image
        {
            get { return image; }
        }

        public UnitInputCellPosition[] UnitInputCellPositions
        {
            get { return unitInputCellPositions; }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
