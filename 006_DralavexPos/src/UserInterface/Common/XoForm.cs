using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// A borderless window that paints its own 20-pixel window bar with the text, an optional close
    /// button and a 2-pixel border in the skin colours. Subclasses leave room for it with a padding
    /// of 2,22,2,2. The window is moved by dragging its bar. With DrawWindowBar false nothing is
    /// painted over the background.
    /// </summary>
    public class XoForm : Form
    {
        private const int BAR_HEIGHT = 20;
        private const int CLOSE_BUTTON_SIZE = 16;

        private bool closeButton;
        private bool drawWindowBar = true;
        private bool dragging;
        private Point dragStart;

        public XoForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            BackColor = SkinLoader.CurrentSkinResources.InstrumentWindowBackgroundColor;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Shows an "X" at the right of the window bar that closes the window.
        /// </summary>
        public bool CloseButton
        {
            get { return closeButton; }
            set { closeButton = value; Invalidate(); }
        }

        public bool DrawWindowBar
        {
            get { return drawWindowBar; }
            set { drawWindowBar = value; Invalidate(); }
        }

        private Rectangle CloseButtonBounds
        {
            get { return new Rectangle(Width - CLOSE_BUTTON_SIZE - 2, (BAR_HEIGHT - CLOSE_BUTTON_SIZE) / 2, CLOSE_BUTTON_SIZE, CLOSE_BUTTON_SIZE); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (drawWindowBar)
            {
                Graphics g = e.Graphics;
                SkinResources skin = SkinLoader.CurrentSkinResources;
                int thickness = skin.InstrumentWindowBorderThickness;

                using (Brush barBrush = new SolidBrush(skin.InstrumentWindowBorderColor))
                {
                    g.FillRectangle(barBrush, 0, 0, Width, BAR_HEIGHT);
                }
                using (Pen borderPen = new Pen(skin.InstrumentWindowBorderColor, thickness))
                {
                    g.DrawRectangle(borderPen, thickness / 2, thickness / 2, Width - thickness, Height - thickness);
                }

                Rectangle textBounds = new Rectangle(4, 0, Width - 8 - (closeButton ? CLOSE_BUTTON_SIZE : 0), BAR_HEIGHT);
                TextRenderer.DrawText(g, Text, Font, textBounds, Color.White,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);

                if (closeButton)
                {
                    Rectangle r = CloseButtonBounds;
                    r.Inflate(-4, -4);
                    using (Pen crossPen = new Pen(Color.White, 2))
                    {
                        g.DrawLine(crossPen, r.Left, r.Top, r.Right, r.Bottom);
                        g.DrawLine(crossPen, r.Left, r.Bottom, r.Right, r.Top);
                    }
                }
            }

            base.OnPaint(e);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            Invalidate(new Rectangle(0, 0, Width, BAR_HEIGHT));
            base.OnTextChanged(e);
        }

        /// <summary>
        /// A left click on the close button closes the window; one elsewhere on the bar starts
        /// moving it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (drawWindowBar && e.Button == MouseButtons.Left && e.Y < BAR_HEIGHT)
            {
                if (closeButton && CloseButtonBounds.Contains(e.Location))
                {
                    Close();
                }
                else
                {
                    dragging = true;
                    dragStart = e.Location;
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragging)
            {
                Location = new Point(Left + e.X - dragStart.X, Top + e.Y - dragStart.Y);
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragging = false;

            base.OnMouseUp(e);
        }
    }
}
