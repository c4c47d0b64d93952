/*
 * Delegate type for handlers that receive a single IUnitInput.
 */
namespace Dralavex.Pos.Interfaces.Unit
{
    public delegate void InputEventHandler(IUnitInput input);
}
