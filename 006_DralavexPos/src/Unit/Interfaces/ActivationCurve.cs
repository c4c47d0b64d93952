namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// How the pedal travel maps to speed. The value is the curve code of the program data, which
    /// the unit echoes back (0 to 3); the program names are aliases of those codes.
    /// </summary>
    public enum ActivationCurve
    {
        NotSet = 0,
        Test = NotSet,

        Exponential = 1,
        SwissParabolic = Exponential,

        Linear = 2,

        Square = 3,
        Steep = Square
    }
}
