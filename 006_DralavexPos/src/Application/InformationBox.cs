/*
 * Draws a user name and a room name as two centered lines of text on a control with a transparent
 * background, using a text color picked from the configured skin. Setting User or Room stores the
 * string and repaints at once. OnPaint works out both text rows from the current width each time
 * it runs.
 */
#region

using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Dralavex.Pos.UserInterface.Common;

#endregion

namespace Dralavex.Pos.Application
{
    namespace Controls
    {
        public class InformationBox : Control
        {
            /// <summary>
            /// Shared by every instance; it centers each string both horizontally and vertically
            /// inside its layout rectangle.
            /// </summary>
            private static readonly StringFormat stringFormat = InitializeStringFormat();

            private Image backgroundImage;
            private Rectangle roomRectangle;
            private string room;
            private Rectangle userRectanble;
            private string user;

            private static StringFormat InitializeStringFormat()
            {
                var sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Center;
                return sf;
            }

            public string User
            {
                get { return user; }
                set
                {
                    user = value;
                    // Invalidate marks the control for repainting and Update then paints it
                    // synchronously, so the new name is on screen before the setter returns.
                    Invalidate();
                    Update();
                }
            }

            public string Room
            {
                get { return room; }
                set
                {
                    room = value;
                    // Repaints at once, in the same way as User.
                    Invalidate();
                    Update();
                }
            }

            public InformationBox()
            {
                // The first style is needed for the Transparent BackColor set below. ResizeRedraw
                // repaints on every resize, so the width-based rectangles in OnPaint are
                // recomputed.
                SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                SetStyle(ControlStyles.ResizeRedraw, true);

                var assembly = Assembly.GetExecutingAssembly();

                backgroundImage = SkinLoader.Instance.GetImage("logo.png");
                BackColor = Color.Transparent;

                Font = new Font("Microsoft Sans Serif", 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);

                // Only the Green and Grey skins are handled; any other skin makes the constructor
                // throw NotSupportedException.
                switch (Application.Instance.ApplicationConfiguration.Skin)
                {
                    case Skin.Green:
                        {
                            ForeColor = Color.Black;
                            break;
                        }
                    case Skin.Grey:
                        {
                            ForeColor = Color.White;
                            break;
                        }
                    default:
                        {
                            throw new NotSupportedException();
                        }
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // Both rows are 18 pixels high with a 6-pixel left inset. For a Width of 200, the
                // user row covers y 4 to 22, the room row covers y 25 to 43, and each is 190
                // pixels wide.
                userRectanble = new Rectangle(6, 4, Width - 10, 18);
                roomRectangle = new Rectangle(6, 25, Width - 10, 18);
                var brush = new SolidBrush(ForeColor);
                // A null name skips its row and leaves it blank.
                if (user != null)
                {
                    e.Graphics.DrawString(user, Font, brush, userRectanble, stringFormat);
                }

                if (room != null)
                {
                    e.Graphics.DrawString(room, Font, brush, roomRectangle, stringFormat);
                }

                base.OnPaint(e);
            }
        }
    }
}
