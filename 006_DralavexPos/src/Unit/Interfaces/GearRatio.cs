using System;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Gear ratio of a contra-angle or its head, written Value1:Value2 (1:5 speeds up five times,
    /// 20:1 slows down twenty times). The default is 1:1.
    /// </summary>
    [Serializable]
    public class GearRatio
    {
        private double value1;
        private double value2;

        public GearRatio()
            : this(1.0, 1.0)
        {
        }

        public GearRatio(double value1, double value2)
        {
            this.value1 = value1;
            this.value2 = value2;
        }

        public double Value1
        {
            get { return value1; }
        }

        public double Value2
        {
            get { return value2; }
        }

        /// <summary>
        /// Speed at the output for a speed at the input, e.g. 40000 through 20:1 gives 2000.
        /// </summary>
        public int ToGearedValue(int value)
        {
            return Convert.ToInt32(value * value2 / value1);
        }

        public override string ToString()
        {
            return value1 + ":" + value2;
        }
    }
}
