namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Speed (or power) level of an instrument. The value goes unchanged into the low nibble of the
    /// select-speed command and indexes the program's level 1..3 maxima from 0.
    /// </summary>
    public enum SpeedLevel
    {
        Low = 0,
        Min = Low,
        Level1 = Low,

        Medium = 1,
        Standard = Medium,
        Level2 = Medium,

        High = 2,
        Max = High,
        Level3 = High
    }
}
