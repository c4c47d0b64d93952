namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// Raised by a cell when the item registered under incommingId is dropped on it. Setting abort
    /// keeps the cell as it was.
    /// </summary>
    public delegate void IncommingDragEventHandler(Cell sender, int incommingId, ref bool abort);
}
