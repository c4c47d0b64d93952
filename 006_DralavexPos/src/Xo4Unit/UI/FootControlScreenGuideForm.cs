/*
 * A window that stays on top shows a foot-control layout as its background image, with nine
 * transparent 40 by 40 cells placed over fixed spots on that image. OnStateChanged fills each cell
 * from a TransitionMap entry for the matching Xo4UnitInputSet input. OnInputActivated swaps the
 * background to the picture for the pressed input, or back to the basic picture on release.
 * Pressing or releasing the mouse on a cell raises InputEvent with that input or its released
 * counterpart, so clicking works like pressing a pedal. The window takes its size from the basic
 * image and its place from DesiredPosition, and a user close only hides it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Application.UI;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.UserInterface.Common;
using XoForm = Dralavex.Pos.UserInterface.Common.XoForm;

namespace Dralavex.Pos.Xo4Unit.UI
{
    public class FootControlScreenGuideForm : XoForm
    {
        /// <summary>
        /// Visibility flag read by ToggleOpenClose. Only OnFormClosing, ToggleOpenClose and the
        /// IsHidden setter change it, so a direct Show or Hide call elsewhere leaves it out of step
        /// with the window.
        /// </summary>
        bool isHidden = false;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// One basic picture plus one picture per input. OnInputActivated assigns these same
        /// objects to BackgroundImage in turn and never loads new ones.
        /// </summary>
        private Image noActivationsImg, downActivatedImg, eastActivatedImg, westActivatedImg, northActivatedImg, southActivatedImg, rightActivatedImg, leftActivatedImg , aActivatedImg, bActivatedImg;
        private Cell c_right;
        private Cell c_down;
        private Cell c_left;
        private Cell c_a;
        private Cell c_b;
        private Cell c_south;
        private Cell c_north;
        private Cell c_east;
        private Cell c_west;
        /// <summary>
        /// Screen coordinates for the window's top-left corner. Setting DesiredPosition does not
        /// move the window; PositionReset or OnLoad applies it.
        /// </summary>
        private Point desiredPosition;
        public Point DesiredPosition { get => desiredPosition; set => desiredPosition = value; }
        public bool IsHidden { get => isHidden; set => isHidden = value; }
        /// <summary>
        /// Raised by the cell mouse handlers with a press input on mouse down and the released
        /// input on mouse up.
        /// </summary>
        public event InputEventHandler InputEvent;

        public FootControlScreenGuideForm()
        {
            Text = "";
            TopMost = true;
            ShowInTaskbar = false;
            DrawWindowBar = false;

            // The cells are built before the images load, but nothing in SetupCells depends on the
            // images.
            SetupCells();

            // The basic picture also becomes the starting background, so the window first shows no
            // input as active.
            noActivationsImg = BackgroundImage = EmbeddedGraphics.GetSkinImage("fc_basic.png");
            downActivatedImg = EmbeddedGraphics.GetSkinImage("fc_down_activated.png");
            eastActivatedImg = EmbeddedGraphics.GetSkinImage("fc_east_activated.png");
            westActivatedImg = EmbeddedGraphics.GetSkinImage("fc_west_activated.png");
            northActivatedImg = EmbeddedGraphics.GetSkinImage("fc_north_activated.png");
            southActivatedImg = EmbeddedGraphics.GetSkinImage("fc_south_activated.png");
            aActivatedImg = EmbeddedGraphics.GetSkinImage("fc_leftwing_activated.png");
            bActivatedImg = EmbeddedGraphics.GetSkinImage("fc_rightwing_activated.png");
            leftActivatedImg = EmbeddedGraphics.GetSkinImage("fc_left_activated.png");
            rightActivatedImg = EmbeddedGraphics.GetSkinImage("fc_right_activated.png");

            // Must run after noActivationsImg is loaded, because the window size is read from that
            // image.
            setHeightAndWidth();
        }

        /// <summary>
        /// Sizes the window to the basic picture so the cells' fixed pixel locations line up with
        /// the artwork. Both the constructor and OnLoad call it, so the size is set again before
        /// the first show.
        /// </summary>
        private void setHeightAndWidth()
        {
            Height = noActivationsImg.Height;
            Width = noActivationsImg.Width;
        }

        /// <summary>
        /// Creates the nine cells, sets their look and places them, hooks a MouseDown and MouseUp
        /// handler on each, and adds them to the form. ICell starts as null, so every cell is empty
        /// until OnStateChanged fills it.
        /// </summary>
        private void SetupCells()
        {
            c_right = new Cell();
            c_down = new Cell();
            c_left = new Cell();
            c_a = new Cell();
            c_b = new Cell();
            c_south = new Cell();
            c_north = new Cell();
            c_east = new Cell();
            c_west = new Cell();
            // 
            // c_right
            // 
            c_right.BackColor = Color.Transparent;
            c_right.Font = new Font("Microsoft Sans Serif", 11F);
            c_right.ICell = null;
            c_right.IsActivated = false;
            c_right.IsDiabled = false;
            c_right.IsDisabled = false;
            c_right.IsSelected = false;
            // The cell covers x 108 to 147 and y 153 to 192. c_left and c_down share this row at x
            // 9 and x 59.
            c_right.Location = new Point(108, 153);
            c_right.Name = "c_right";
            c_right.NoBorder = true;
            c_right.Size = new Size(40, 40);
            c_right.TabIndex = 0;
            c_right.Text = "cell1";
            c_right.UsePresentationImage = false;
            // Each cell gets a pair of handlers: mouse down sends the press and mouse up sends the
            // release.
            c_right.MouseDown += new MouseEventHandler(c_right_MouseDown);
            c_right.MouseUp += new MouseEventHandler(c_right_MouseUp);

            // 
            // c_down
            // 
            c_down.BackColor = Color.Transparent;
            c_down.Font = new Font("Microsoft Sans Serif", 11F);
            c_down.ICell = null;
            c_down.IsActivated = false;
            c_down.IsDiabled = false;
            c_down.IsDisabled = false;
            c_down.IsSelected = false;
            c_down.Location = new Point(59, 153);
            c_down.Name = "c_down";
            c_down.NoBorder = true;
            c_down.Size = new Size(40, 40);
            c_down.TabIndex = 1;
            c_down.Text = "cell2";
            c_down.UsePresentationImage = false;
            c_down.MouseDown += new MouseEventHandler(c_down_MouseDown);
            c_down.MouseUp += new MouseEventHandler(c_down_MouseUp);

            // 
            // c_left
            // 
            c_left.BackColor = Color.Transparent;
            c_left.Font = new Font("Microsoft Sans Serif", 11F);
            c_left.ICell = null;
            c_left.IsActivated = false;
            c_left.IsDiabled = false;
            c_left.IsDisabled = false;
            c_left.IsSelected = false;
            c_left.Location = new Point(9, 153);
            c_left.Name = "c_left";
            c_left.NoBorder = true;
            c_left.Size = new Size(40, 40);
            c_left.TabIndex = 2;
            c_left.Text = "cell3";
            c_left.UsePresentationImage = false;
            c_left.MouseDown += new MouseEventHandler(c_left_MouseDown);
            c_left.MouseUp += new MouseEventHandler(c_left_MouseUp);

            // 
            // c_a
            // 
            c_a.BackColor = Color.Transparent;
            c_a.Font = new Font("Microsoft Sans Serif", 11F);
            c_a.ICell = null;
            c_a.IsActivated = false;
            c_a.IsDiabled = false;
            c_a.IsDisabled = false;
            c_a.IsSelected = false;
            // c_a and c_b sit on one row at y 95, at x 10 and x 108.
            c_a.Location = new Point(10, 95);
            c_a.Name = "c_a";
            c_a.NoBorder = true;
            c_a.Size = new Size(40, 40);
            c_a.TabIndex = 3;
            c_a.Text = "cell4";
            c_a.UsePresentationImage = false;
            c_a.MouseDown += new MouseEventHandler(c_a_MouseDown);
            c_a.MouseUp += new MouseEventHandler(c_a_MouseUp);

            // 
            // c_b
            // 
            c_b.BackColor = Color.Transparent;
            c_b.Font = new Font("Microsoft Sans Serif", 11F);
            c_b.ICell = null;
            c_b.IsActivated = false;
            c_b.IsDiabled = false;
            c_b.IsDisabled = false;
            c_b.IsSelected = false;
            c_b.Location = new Point(108, 95);
            c_b.Name = "c_b";
            c_b.NoBorder = true;
            c_b.Size = new Size(40, 40);
            c_b.TabIndex = 4;
            c_b.Text = "cell5";
            c_b.UsePresentationImage = false;
            c_b.MouseDown += new MouseEventHandler(c_b_MouseDown);
            c_b.MouseUp += new MouseEventHandler(c_b_MouseUp);

            // 
            // c_south
            // 
            c_south.BackColor = Color.Transparent;
            c_south.Font = new Font("Microsoft Sans Serif", 11F);
            c_south.ICell = null;
            c_south.IsActivated = false;
            c_south.IsDiabled = false;
            c_south.IsDisabled = false;
            c_south.IsSelected = false;
            // c_north, c_south and c_down share the middle column at x 59, with c_north at y 15
            // and c_south at y 63. Their 40 pixel heights leave an 8 pixel gap between north and
            // south.
            c_south.Location = new Point(59, 63);
            c_south.Name = "c_south";
            c_south.NoBorder = true;
            c_south.Size = new Size(40, 40);
            c_south.TabIndex = 5;
            c_south.Text = "cell6";
            c_south.UsePresentationImage = false;
            c_south.MouseDown += new MouseEventHandler(c_south_MouseDown);
            c_south.MouseUp += new MouseEventHandler(c_south_MouseUp);

            // 
            // c_north
            // 
            c_north.BackColor = Color.Transparent;
            c_north.Font = new Font("Microsoft Sans Serif", 11F);
            c_north.ICell = null;
            c_north.IsActivated = false;
            c_north.IsDiabled = false;
            c_north.IsDisabled = false;
            c_north.IsSelected = false;
            c_north.Location = new Point(59, 15);
            c_north.Name = "c_north";
            c_north.NoBorder = true;
            c_north.Size = new Size(40, 40);
            c_north.TabIndex = 6;
            c_north.Text = "cell7";
            c_north.UsePresentationImage = false;
            c_north.MouseDown += new MouseEventHandler(c_north_MouseDown);
            c_north.MouseUp += new MouseEventHandler(c_north_MouseUp);

            // 
            // c_east
            // 
            c_east.BackColor = Color.Transparent;
            c_east.Font = new Font("Microsoft Sans Serif", 11F);
            c_east.ICell = null;
            c_east.IsActivated = false;
            c_east.IsDiabled = false;
            c_east.IsDisabled = false;
            c_east.IsSelected = false;
            // c_east at x 107 and c_west at x 10 share the row at y 38, to each side of the middle
            // column.
            c_east.Location = new Point(107, 38);
            c_east.Name = "cell1";
            c_east.NoBorder = true;
            c_east.Size = new Size(40, 40);
            c_east.TabIndex = 7;
            c_east.Text = "cell1";
            c_east.UsePresentationImage = false;
            c_east.MouseDown += new MouseEventHandler(c_east_MouseDown);
            c_east.MouseUp += new MouseEventHandler(c_east_MouseUp);
            // 
            // c_west
            // 
            c_west.BackColor = Color.Transparent;
            c_west.Font = new Font("Microsoft Sans Serif", 11F);
            c_west.ICell = null;
            c_west.IsActivated = false;
            c_west.IsDiabled = false;
            c_west.IsDisabled = false;
            c_west.IsSelected = false;
            c_west.Location = new Point(10, 38);
            c_west.Name = "cell2";
            c_west.NoBorder = true;
            c_west.Size = new Size(40, 40);
            c_west.TabIndex = 8;
            c_west.Text = "cell1";
            c_west.UsePresentationImage = false;
            c_west.MouseDown += new MouseEventHandler(c_west_MouseDown);
            c_west.MouseUp += new MouseEventHandler(c_west_MouseUp);
            //
            // FootControlScreenGuideForm
            // 
            Controls.Add(this.c_west);
            Controls.Add(this.c_down);
            Controls.Add(this.c_east);
            Controls.Add(this.c_north);
            Controls.Add(this.c_south);
            Controls.Add(this.c_b);
            Controls.Add(this.c_a);
            Controls.Add(this.c_left);
            Controls.Add(this.c_down);
            Controls.Add(this.c_right);
        }

        /// <summary>
        /// Gives the cell the transition's Container when it implements IDisplayable and clears the
        /// cell otherwise. A null transition, or a container that isn't displayable, therefore
        /// leaves an empty cell. Invalidate followed by Update repaints the cell at once instead of
        /// waiting for the next paint message.
        /// </summary>
        void Set(Cell cell, Dralavex.Pos.Interfaces.Unit.Graph.Transition transition)
        {
            if (transition != null && transition.Container is IDisplayable)
            {
                cell.ICell = ((IDisplayable)transition.Container);
            }
            else
            {
                cell.ICell = null;
            }
            cell.Invalidate();
            cell.Update();
        }

       /// <summary>
       /// Handler shape (sender, map) so it can be attached to a state-change event. A null map
       /// empties all nine cells by setting ICell directly, which skips the per-cell repaint that
       /// Set does. A non-null map fills each cell from the entry for its own input.
       /// </summary>
       public void OnStateChanged(object sender, TransitionMap map)
        {
            if (map == null)
            {
                c_north.ICell = null;
                c_south.ICell = null;
                c_east.ICell = null;
                c_west.ICell = null;
                c_a.ICell = null;
                c_b.ICell = null;
                c_right.ICell = null;
                c_left.ICell = null;
                c_down.ICell = null;
            }
            else
            {
                // Each cell is looked up by the input it stands for; for example, c_north reads
                // the map's North entry.
                Set(c_north, map[Xo4UnitInputSet.North]);
                Set(c_east, map[Xo4UnitInputSet.East]);
                Set(c_west, map[Xo4UnitInputSet.West]);
                Set(c_south, map[Xo4UnitInputSet.South]);
                Set(c_a, map[Xo4UnitInputSet.A]);
                Set(c_b, map[Xo4UnitInputSet.B]);
                Set(c_left, map[Xo4UnitInputSet.Left]);
                Set(c_right, map[Xo4UnitInputSet.Right]);
                Set(c_down, map[Xo4UnitInputSet.Down]);
            }
            // The form repaints after either branch, so the new cell contents show before the
            // method returns.
            Invalidate();
            Update();
        }

        /// <summary>
        /// Changes only the background picture and leaves the cells as they are. Released is
        /// checked first, so any input whose Released is true restores the basic picture, whatever
        /// pedal it came from. An input that matches none of the nine branches keeps the current
        /// picture but still causes a repaint.
        /// </summary>
        public void OnInputActivated(IUnitInput input)
        {
            if (input.Released)
            {
                BackgroundImage = noActivationsImg;
            }
            else if (input == Xo4UnitInputSet.North)
            {
                // For example, a North press shows the north picture until some released input
                // arrives.
                BackgroundImage = northActivatedImg;
            }
            else if (input == Xo4UnitInputSet.East)
            {
                BackgroundImage = eastActivatedImg;
            }
            else if (input == Xo4UnitInputSet.West)
            {
                BackgroundImage = westActivatedImg;
            }
            else if (input == Xo4UnitInputSet.South)
            {
                BackgroundImage = southActivatedImg;
            }
            else if (input == Xo4UnitInputSet.Left)
            {
                BackgroundImage = leftActivatedImg;
            }
            else if (input == Xo4UnitInputSet.Right)
            {
                BackgroundImage = rightActivatedImg;
            }
            else if (input == Xo4UnitInputSet.Down)
            {
                BackgroundImage = downActivatedImg;
            }
            else if (input == Xo4UnitInputSet.A)
            {
                BackgroundImage = aActivatedImg;
            }
            else if (input == Xo4UnitInputSet.B)
            {
                BackgroundImage = bActivatedImg;
            }
            Invalidate();
            Update();
        }
        /// <summary>
        /// Size and place are applied before base.OnLoad raises the Load event, so Load handlers
        /// see the final bounds.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            setHeightAndWidth();
            PositionReset();
            base.OnLoad(e);
        }
        /// <summary>
        /// Moves the window to DesiredPosition. It is public so a caller can place the window again
        /// after changing DesiredPosition, and base.Update repaints right away.
        /// </summary>
        public void PositionReset()
        {
            Left = this.desiredPosition.X;
            Top = this.desiredPosition.Y;
            base.Update();
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose, then passes to the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// A user's close never destroys this window, whether from the title bar, Alt+F4 or code;
        /// it only hides it. An application exit or a system shut down closes it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
            {
                base.OnFormClosing(e);
                return;
            }

            // Cancel is set before base.OnFormClosing raises FormClosing, so FormClosing handlers
            // see the close already cancelled.
            e.Cancel = true;
            base.OnFormClosing(e);
            Hide();
            // Keeps the flag in step, so the next ToggleOpenClose shows the window again.
            isHidden = true;
        }
        /// <summary>
        /// Adapts ToggleOpenClose to the EventHandler shape so a menu item or button event can be
        /// wired to it. Sender and args are ignored.
        /// </summary>
        public void OnOpenClose(object sender, EventArgs e)
        {
            ToggleOpenClose();
        }
        /// <summary>
        /// Decides from isHidden, not from the form's Visible property. For example, after a user
        /// close sets isHidden to true, one toggle shows the window again and sets the flag to
        /// false.
        /// </summary>
        public void ToggleOpenClose()
        {
            if (isHidden)
            {
                isHidden = false;
                Show();
            }
            else
            {
                isHidden = true;
                Hide();
            }
        }
        #region Cells Click Handlers
        /// <summary>
        /// Each cell sends its press input on mouse down and the released counterpart on mouse up,
        /// which mirrors a pedal press and release. The MouseEventArgs are not read, so any mouse
        /// button triggers the event.
        /// </summary>
        private void c_down_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.Down);
        }
        private void c_down_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.DownReleased);
        }
        private void c_right_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.Right);
        }
        private void c_right_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.RightReleased);
        }
        private void c_left_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.Left);
        }
        private void c_left_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.LeftReleased);
        }
        private void c_a_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.A);
        }
        private void c_a_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.AReleased);
        }
        private void c_b_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.B);
        }
        private void c_b_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.BReleased);
        }
        private void c_south_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.South);
        }
        private void c_south_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.SouthReleased);
        }
        private void c_north_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.North);
        }
        private void c_north_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.NorthReleased);
        }
        private void c_east_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.East);
        }
        private void c_east_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.EastReleased);
        }
        private void c_west_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.West);
        }
        private void c_west_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.WestReleased);
        }
        #endregion
    }
}
