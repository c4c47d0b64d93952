namespace Dralavex.Pos.PlugInManager
{
    /// <summary>
    /// Defines delegate for event handling concerning intialization and closing of app domains.
    /// </summary>
    public delegate void AppDomainEventHandler();
}
