/*
 * Draws one IDisplayable as a square tile with frame and highlight states, and lets tiles copy
 * items to each other by drag and drop. The item's ImageChanged and NameChanged events and every
 * state setter invalidate the control, so OnPaint always rebuilds the whole picture from the
 * fields. A drag carries only a key from the shared CellDragContext; the target looks the item up
 * in that context's Cells and may veto the drop through OnIncommingDrag. A static field remembers
 * the last right-clicked tile for context menu handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// A 40x40 tile that shows an IDisplayable: its image, or its name when it has none. Selected
    /// and activated cells get a coloured frame (activated wins), and in the bar look (barStyle) also a
    /// coloured background. After EnableDrag the cell is both a drag source and a drop target within
    /// its CellDragContext.
    /// </summary>
    public class Cell : Control
    {
        /// <summary>
        /// Frame colour of a selected cell. ActivatedColor serves both as the activated frame and
        /// as the activated bar fill, and SelectedFillColor only as the selected bar fill.
        /// </summary>
        private static readonly Color SelectedColor = Color.FromArgb(94, 139, 113);
        private static readonly Color ActivatedColor = Color.FromArgb(248, 102, 19);
        private static readonly Color SelectedFillColor = Color.FromArgb(178, 199, 187);

        private static Cell lastRightClickedCell;

        private IDisplayable iCell;
        private bool isActivated;
        private bool isSelected;
        private bool isDisabled;
        private bool isSecondarySelected;
        private bool isSecondaryActivated;
        private bool noBorder;
        private bool usePresentationImage = true;
        private CellDragContext dragContext;
        private bool dragEnabled;

        /// <summary>
        /// The bar look: selected and activated cells also get a coloured background.
        /// </summary>
        public bool barStyle;

        public event EventHandler IsActivatedChanged;
        public event EventHandler IsSelectedChanged;
        public event IncommingDragEventHandler OnIncommingDrag;

        public Cell()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            Size = new Size(40, 40);
        }

        /// <summary>
        /// The cell that last got a right mouse press, so the handlers of its context menu know
        /// which cell they act on.
        /// </summary>
        public static Cell LastRightClickedCell
        {
            get { return lastRightClickedCell; }
        }

        public IDisplayable ICell
        {
            get { return iCell; }
            set
            {
                // Detaches from the old item first, so its later changes no longer repaint this
                // cell; removing a freshly made delegate works because delegates compare by target
                // and method.
                if (iCell != null)
                {
                    iCell.ImageChanged -= new EventHandler(HandleDisplayableChanged);
                    iCell.NameChanged -= new EventHandler(HandleDisplayableChanged);
                }
                iCell = value;
                if (iCell != null)
                {
                    iCell.ImageChanged += new EventHandler(HandleDisplayableChanged);
                    iCell.NameChanged += new EventHandler(HandleDisplayableChanged);
                }
                Invalidate();
            }
        }

        public bool IsActivated
        {
            get { return isActivated; }
            set
            {
                // Equal values return early, so IsActivatedChanged fires only on a real change;
                // the disabled, secondary and border setters below have no such check and raise no
                // event.
                if (isActivated == value) return;
                isActivated = value;
                Invalidate();
                if (IsActivatedChanged != null) IsActivatedChanged(this, EventArgs.Empty);
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value) return;
                isSelected = value;
                Invalidate();
                if (IsSelectedChanged != null) IsSelectedChanged(this, EventArgs.Empty);
            }
        }

        public bool IsDisabled
        {
            get { return isDisabled; }
            set { isDisabled = value; Invalidate(); }
        }

        /// <summary>
        /// The same flag as IsDisabled.
        /// </summary>
        public bool IsDiabled
        {
            get { return IsDisabled; }
            set { IsDisabled = value; }
        }

        public bool IsSecondarySelected
        {
            get { return isSecondarySelected; }
            set { isSecondarySelected = value; Invalidate(); }
        }

        public bool IsSecondaryActivated
        {
            get { return isSecondaryActivated; }
            set { isSecondaryActivated = value; Invalidate(); }
        }

        public bool NoBorder
        {
            get { return noBorder; }
            set { noBorder = value; Invalidate(); }
        }

        /// <summary>
        /// Draws the item on a white tile. The screen guides turn it off, so their picture shows
        /// through.
        /// </summary>
        public bool UsePresentationImage
        {
            get { return usePresentationImage; }
            set { usePresentationImage = value; Invalidate(); }
        }

        public void Clear()
        {
            ICell = null;
        }

        /// <summary>
        /// Makes the cell drag its item into the context and accept items dragged from it.
        /// </summary>
        public void EnableDrag(CellDragContext context, bool enable)
        {
            dragContext = context;
            dragEnabled = enable;
            AllowDrop = enable;
        }

        private void HandleDisplayableChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Recorded before base.OnMouseDown raises MouseDown, so MouseDown handlers already
                // see this cell.
                lastRightClickedCell = this;
            }

            base.OnMouseDown(e);

            // The drag starts on the press itself, with no movement threshold, and DoDragDrop does
            // not return until the drag ends; the source keeps its own item, since the effect is
            // Copy.
            if (e.Button == MouseButtons.Left && dragEnabled && dragContext != null && iCell != null)
            {
                DoDragDrop(dragContext.Register(iCell), DragDropEffects.Copy);
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Only an int payload is accepted, matching what OnDragDrop reads; any other data
            // shows the no-drop cursor.
            e.Effect = dragContext != null && e.Data.GetDataPresent(typeof(int)) ? DragDropEffects.Copy : DragDropEffects.None;
            base.OnDragEnter(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            if (dragContext == null || !e.Data.GetDataPresent(typeof(int))) return;

            int id = (int)e.Data.GetData(typeof(int));
            // The id is resolved in this cell's own dragContext.Cells; an entry that is not an
            // IDisplayable leaves the cell unchanged.
            IDisplayable item = dragContext.Cells[id] as IDisplayable;
            if (item == null) return;

            bool abort = false;
            // Any handler may set abort to true to keep the current item; all handlers share the
            // one variable, so later handlers see what earlier ones set.
            if (OnIncommingDrag != null) OnIncommingDrag(this, id, ref abort);
            if (!abort)
            {
                ICell = item;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bounds = ClientRectangle;
            bool selected = isSelected || isSecondarySelected;
            bool activated = isActivated || isSecondaryActivated;

            // Layers are drawn back to front: white tile, bar fill, image or name, strike-through,
            // then frame. With this off and no bar fill, only what the base control painted lies
            // behind the item.
            if (usePresentationImage)
            {
                g.FillRectangle(Brushes.White, bounds);
            }
            if (barStyle && (selected || activated))
            {
                using (Brush fill = new SolidBrush(activated ? ActivatedColor : SelectedFillColor))
                {
                    g.FillRectangle(fill, bounds);
                }
            }

            if (iCell != null)
            {
                Image image = iCell.Image;
                if (image != null)
                {
                    if (isDisabled)
                    {
                        // DrawImageDisabled draws at the image's own size, so the image is first
                        // scaled to the cell, and the scaled copy is disposed once drawn.
                        using (Image scaled = new Bitmap(image, bounds.Size))
                        {
                            ControlPaint.DrawImageDisabled(g, scaled, 0, 0, BackColor);
                        }
                    }
                    else
                    {
                        g.DrawImage(image, bounds);
                    }
                }
                else
                {
                    // With no image, the name is centred and wrapped inside the tile, and drawn
                    // grey when disabled.
                    TextRenderer.DrawText(g, iCell.Name, Font, bounds, isDisabled ? SystemColors.GrayText : ForeColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                }

                if (iCell.ImageStrikedOut)
                {
                    using (Pen strike = new Pen(Color.Red, 2))
                    {
                        g.DrawLine(strike, bounds.Left, bounds.Bottom, bounds.Right, bounds.Top);
                    }
                }
            }

            if (selected || activated)
            {
                // Activated wins over selected, and the secondary flags count the same as the
                // primary ones; the 2-pixel pen on a rectangle inset by 1 keeps the frame inside
                // the client area.
                using (Pen frame = new Pen(activated ? ActivatedColor : SelectedColor, 2))
                {
                    g.DrawRectangle(frame, 1, 1, bounds.Width - 2, bounds.Height - 2);
                }
            }
            else if (!noBorder)
            {
                // Uses Width - 1 and Height - 1 because DrawRectangle includes the right and
                // bottom edges, so a 40-pixel cell gets a border from 0 to 39.
                g.DrawRectangle(Pens.Gray, 0, 0, bounds.Width - 1, bounds.Height - 1);
            }

            base.OnPaint(e);
        }
    }
}
