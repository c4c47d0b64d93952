namespace Dralavex.Utillities.ApplicationBar
{
    /// <summary>
    /// The screen edge an application bar docks at.
    /// </summary>
    public enum AppBarDockStyle
    {
        Top,
        Bottom
    }
}
