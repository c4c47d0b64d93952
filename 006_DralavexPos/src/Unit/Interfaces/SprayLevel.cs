namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Spray level (Low..High) and spray selection of an instrument. The value goes unchanged into
    /// the low nibble of the select-spray command, so it stays below 16. The percentage selections
    /// follow the levels: Spray25 + (level - 1), and 4 + level from Off.
    /// </summary>
    public enum SprayLevel
    {
        Off = 0,

        Low = 1,
        Min = Low,
        One = Low,
        Level1 = Low,

        Medium = 2,
        Standard = Medium,
        Two = Medium,
        Level2 = Medium,

        High = 3,
        Max = High,

        /// <summary>No water: wash for the motors, shown with water 0.</summary>
        Wash = 4,
        Lamp = Wash,
        Invalid = Wash,
        Level4 = Wash,

        Spray25 = 5,
        WaterMist = Spray25,
        Lamp1 = Spray25,
        Level5 = Spray25,

        Spray55 = 6,
        MinusWater = Spray55,
        Lamp2 = Spray55,

        Spray75 = 7,
        ReducedWater = Spray75,
        Lamp3 = Spray75,

        /// <summary>Turbine air without water; never a scaler selection.</summary>
        AirOnly = 8
    }
}
