/*
 * The contract the host uses to drive a plug-in. The host supplies a service manager and reads
 * Actions. It passes stored configuration bytes to Load and gets them back through the ref
 * parameter of Unload, which lets the plug-in replace the array. It also reports selection,
 * activation and default changes.
 */
namespace Dralavex.Pos.Interfaces.Public
{
    /// <summary>
    /// Interface that must be implemented by all plug ins.
    /// A plug in in this context is a set of actions that is logically 
    /// grouped together.
    /// </summary>
    public interface IPlugIn : IDisplayable
    {
        bool HasOptions { get; }
        int Version { get; }
        string Company { get; }
        string ReferenceName { get; }
        IPosServiceManager ServiceManager { get; set; }
        ActionCollection Actions { get; }
        void Load(int id, byte[] configuration);
        void Unload(ref byte[] configuration);
        void Selected();
        void Deselected();
        void Activated();
        void Deactivated();
        void ShowOptions();
        void DefaultChanged(bool isDefault);
    }
}
