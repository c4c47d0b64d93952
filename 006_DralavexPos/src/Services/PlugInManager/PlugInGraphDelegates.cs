namespace Dralavex.Pos.Services.PlugInManager
{
    /// <summary>
    /// Used by unit to request updated plugingraphs from plugin manager
    /// </summary>
    public delegate Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph PlugInGraphRequestDelegate(int plugInId);

    /// <summary>
    /// Used by plugin manager to deliver graph replacements for a plugin.
    /// </summary>
    public delegate void PlugInGraphReplaceDelegate(int PlugInId, Dralavex.Pos.Interfaces.Unit.Graph.PlugIn.PlugInGraph pig);
}
