namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// The two navigation schemes. The other names are aliases from the setup form and from older
    /// user files: Classic and Context are LeftRight; Simplified and List are UpDown.
    /// </summary>
    public enum NavigationPreference
    {
        LeftRight = 0,
        UpDown = 1,
        Classic = LeftRight,
        Context = LeftRight,
        Simplified = UpDown,
        List = UpDown
    }
}
