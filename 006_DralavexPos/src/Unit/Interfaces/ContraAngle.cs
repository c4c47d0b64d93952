using System;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// The contra-angle (hand piece) a motor program is set up for. Efficiency is a percentage.
    /// </summary>
    [Serializable]
    public class ContraAngle
    {
        public GearRatio GearRatio { get; set; }

        public GearRatio HeadGearRatio { get; set; }

        public string Name { get; set; }

        public string Manufacturer { get; set; }

        public string HeadName { get; set; }

        public int Efficiency { get; set; }
    }
}
