namespace Dralavex.Pos.PlugInManager
{
    /// <summary>
    /// Defines delegate for event handling of plugin changes etc.
    /// </summary>
    public delegate void PlugInEventHandler();
}
