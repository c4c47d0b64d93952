namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Operations lamp level reported by the unit in the low two bits of the status packet.
    /// </summary>
    public enum OPLampLux
    {
        Off = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3
    }
}
