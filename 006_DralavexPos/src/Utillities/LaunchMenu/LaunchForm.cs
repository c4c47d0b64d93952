using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Utillities.LaunchMenu
{
    /// <summary>
    /// The popup start menu: the header image on top, then the items. Items with sub-items show the
    /// expandable icon and open their list when pointed at. The menu closes after a click or when it
    /// loses the focus.
    /// </summary>
    public class LaunchForm : ContextMenuStrip
    {
        private static int screenIndex;

        private ToolStripLabel header = new ToolStripLabel();
        private Image expandableImage;
        private bool placeFromTop;
        private Point offsetPoint;

        public LaunchForm()
        {
            header.DisplayStyle = ToolStripItemDisplayStyle.Image;
            header.ImageScaling = ToolStripItemImageScaling.None;
            Items.Add(header);
        }

        /// <summary>
        /// The screen the menu belongs to; OffsetPoint is given on that screen.
        /// </summary>
        public static int ScreenIndex
        {
            get { return screenIndex; }
            set { screenIndex = value; }
        }

        public Image Header
        {
            set { header.Image = value; }
        }

        public Icon ExpandableIcon
        {
            set { expandableImage = value.ToBitmap(); }
        }

        /// <summary>
        /// True opens the menu downwards from OffsetPoint (bar at the top), false upwards.
        /// </summary>
        public bool PlaceFromTop
        {
            set { placeFromTop = value; }
        }

        /// <summary>
        /// The screen point the menu opens from, at its left edge.
        /// </summary>
        public Point OffsetPoint
        {
            set { offsetPoint = value; }
        }

        /// <summary>
        /// Removes all items; the header stays.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            Items.Add(header);
        }

        public void Add(LaunchItem item)
        {
            Items.Add(CreateMenuItem(item));
        }

        public void Expand()
        {
            Show(offsetPoint, placeFromTop ? ToolStripDropDownDirection.BelowRight : ToolStripDropDownDirection.AboveRight);
        }

        private ToolStripMenuItem CreateMenuItem(LaunchItem item)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text);
            if (item.ItemList.Count > 0)
            {
                menuItem.Image = expandableImage;
                foreach (LaunchItem child in item.ItemList)
                {
                    menuItem.DropDownItems.Add(CreateMenuItem(child));
                }
            }
            menuItem.Click += delegate(object sender, EventArgs e) { item.PerformClick(); };
            return menuItem;
        }
    }
}
