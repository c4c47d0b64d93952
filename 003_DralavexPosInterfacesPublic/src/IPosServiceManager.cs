/*
 * Lets plug-ins share PosService objects by name: check, fetch, publish and remove.
 */
namespace Dralavex.Pos.Interfaces.Public
{
    /// <summary>
    /// Simple Service API exposed to plug ins.
    /// </summary>
    public interface IPosServiceManager
    {
        bool Exists(string name);
        PosService Get(string name);
        void Expose(PosService service);
        void Remove(string name);
    }
}
