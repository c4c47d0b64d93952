using System.Collections;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// Shared by the drag sources and drop targets of one dialog. A source registers the item it
    /// drags and passes the returned id to DoDragDrop; the target looks the item up in Cells.
    /// </summary>
    public class CellDragContext
    {
        private Hashtable cells = new Hashtable();
        private int nextId;

        /// <summary>
        /// The dragged items by id. An unknown id gives null.
        /// </summary>
        public Hashtable Cells
        {
            get { return cells; }
        }

        public int Register(IDisplayable item)
        {
            int id = nextId++;
            cells[id] = item;
            return id;
        }
    }
}
