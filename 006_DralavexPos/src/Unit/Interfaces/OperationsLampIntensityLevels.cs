namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Operations lamp intensity stored in the user's unit settings; cycled Light, Medium,
    /// MediumHigh and sent as lamp levels 1 to 3.
    /// </summary>
    public enum OperationsLampIntensityLevels
    {
        Light = 0,
        Medium = 1,
        MediumHigh = 2
    }
}
