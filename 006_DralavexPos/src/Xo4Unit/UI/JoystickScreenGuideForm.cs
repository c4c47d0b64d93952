/*
 * Shows an always-on-top on-screen joystick with four clickable direction cells (north, south,
 * east, west) laid over a skin image, and turns clicks on those cells into joystick inputs.
 * OnStateChanged fills each cell from the TransitionMap entry for its direction. The form then
 * shows itself when at least one cell has content and hides when none do, unless the user hid it
 * by hand. OnInputActivated swaps in a highlighted background image, and a 500 ms timer swaps the
 * plain one back. The isHidden and isHiddenManually flags are read and written by OnStateChanged,
 * OnOpenClose, ToggleOpenClose and OnFormClosing, so any change to one of these must keep the
 * others consistent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.Xo4Unit.UI
{
    public class JoystickScreenGuideForm : XoForm
    {
        /// <summary>
        /// Hides the base class event. The cell mouse handlers raise it with a press input from
        /// Xo4UnitInputSet on mouse down and the matching Released input on mouse up.
        /// </summary>
        public new event InputEventHandler InputEvent;

        /// <summary>
        /// True while the form is hidden, whether it was hidden automatically or by the user.
        /// </summary>
        private bool isHidden;
        /// <summary>
        /// Set when the user hides the form with the window close button or OnOpenClose; while it
        /// is set, OnStateChanged neither shows nor hides the form on its own.
        /// </summary>
        private bool isHiddenManually;
        private Cell c_south;
        private Cell c_north;
        private Cell c_east;
        private Cell c_west;
        /// <summary>
        /// Screen position that PositionReset applies; OnLoad applies it before the form first
        /// appears.
        /// </summary>
        private Point desiredPosition;
        private System.Drawing.Image noActivationImg;
        private System.Drawing.Image northActivatedImg;
        private System.Drawing.Image southActivatedImg;
        private System.Drawing.Image eastActivatedImg;
        private System.Drawing.Image westActivatedImg;
        /// <summary>
        /// Ends a highlight started by OnInputActivated; timer_Tick stops it, so it fires once per
        /// Start.
        /// </summary>
        private Timer timer;

        public Point DesiredPosition { get { return desiredPosition; } set { desiredPosition = value; } }
        public bool IsHidden { get { return isHidden; } set { isHidden = value; } }
        public bool IsHiddenManually { get { return isHiddenManually; } set { isHiddenManually = value; } }
        /// <summary>
        /// The plain skin image also gives the form its size, through setHeightAndWidth.
        /// </summary>
        public int NoActivationImgHeight { get { return this.noActivationImg.Height; } }
        public int NoActivationImgWidth { get { return this.noActivationImg.Width; } }

        public JoystickScreenGuideForm()
        {
            //screenguide form properties
            this.Text = "";
            this.TopMost = true;
            this.ShowInTaskbar = false;
            this.DrawWindowBar = false;
            this.timer = new Timer();
            this.timer.Interval = 500;
            this.timer.Tick += new EventHandler(timer_Tick);

            // The cells are created and added before the images load; setHeightAndWidth must run
            // after noActivationImg is assigned because it reads that image's size.
            SetupCells();
            this.BackgroundImage = this.noActivationImg =
                Application.UI.EmbeddedGraphics.GetSkinImage("joystick_basic.png");
            this.northActivatedImg = Application.UI.EmbeddedGraphics.GetSkinImage("joystick_north_activated.png");
            this.southActivatedImg = Application.UI.EmbeddedGraphics.GetSkinImage("joystick_south_activated.png");
            this.eastActivatedImg = Application.UI.EmbeddedGraphics.GetSkinImage("joystick_east_activated.png");
            this.westActivatedImg = Application.UI.EmbeddedGraphics.GetSkinImage("joystick_west_activated.png");
            setHeightAndWidth();

        }

        /// <summary>
        /// Sizes the form to the plain skin image so the cell positions match the artwork. It runs
        /// from the constructor and again in OnLoad.
        /// </summary>
        private void setHeightAndWidth()
        {
            this.Height = noActivationImg.Height;
            this.Width = noActivationImg.Width;
        }

        /// <summary>
        /// Creates the four 40x40 cells in a cross. North sits at (59,28) and south at (59,76),
        /// sharing x 59, so north covers y 28–68 and south covers y 76–116. West sits at (10,50)
        /// and east at (107,50), sharing y 50. Each cell's mouse down and mouse up are wired to its
        /// direction's handlers.
        /// </summary>
        private void SetupCells()
        {
            c_south = new Cell();
            c_north = new Cell();
            c_east = new Cell();
            c_west = new Cell();

            // 
            // c_south
            // 
            this.c_south.BackColor = System.Drawing.Color.Transparent;
            this.c_south.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.c_south.ICell = null;
            this.c_south.IsActivated = false;
            this.c_south.IsDiabled = false;
            this.c_south.IsDisabled = false;
            this.c_south.IsSelected = false;
            this.c_south.Location = new System.Drawing.Point(59, 76);
            this.c_south.Name = "c_south";
            this.c_south.NoBorder = true;
            this.c_south.Size = new System.Drawing.Size(40, 40);
            this.c_south.TabIndex = 5;
            this.c_south.Text = "cell6";
            this.c_south.UsePresentationImage = false;
            this.c_south.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_south_MouseDown);
            this.c_south.MouseUp += new MouseEventHandler(c_south_MouseUp);
            
            // 
            // c_north
            // 
            this.c_north.BackColor = System.Drawing.Color.Transparent;
            this.c_north.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.c_north.ICell = null;
            this.c_north.IsActivated = false;
            this.c_north.IsDiabled = false;
            this.c_north.IsDisabled = false;
            this.c_north.IsSelected = false;
            this.c_north.Location = new System.Drawing.Point(59, 28);
            this.c_north.Name = "c_north";
            this.c_north.NoBorder = true;
            this.c_north.Size = new System.Drawing.Size(40, 40);
            this.c_north.TabIndex = 6;
            this.c_north.Text = "cell7";
            this.c_north.UsePresentationImage = false;
            this.c_north.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_north_MouseDown);
            this.c_north.MouseUp += new MouseEventHandler(c_north_MouseUp);
            
            // 
            // c_east
            // 
            this.c_east.BackColor = System.Drawing.Color.Transparent;
            this.c_east.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.c_east.ICell = null;
            this.c_east.IsActivated = false;
            this.c_east.IsDiabled = false;
            this.c_east.IsDisabled = false;
            this.c_east.IsSelected = false;
            this.c_east.Location = new System.Drawing.Point(107, 50);
            this.c_east.Name = "cell1";
            this.c_east.NoBorder = true;
            this.c_east.Size = new System.Drawing.Size(40, 40);
            this.c_east.TabIndex = 7;
            this.c_east.Text = "cell1";
            this.c_east.UsePresentationImage = false;
            this.c_east.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_east_MouseDown);
            this.c_east.MouseUp += new MouseEventHandler(c_east_MouseUp);
            // 
            // c_west
            // 
            this.c_west.BackColor = System.Drawing.Color.Transparent;
            this.c_west.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.c_west.ICell = null;
            this.c_west.IsActivated = false;
            this.c_west.IsDiabled = false;
            this.c_west.IsDisabled = false;
            this.c_west.IsSelected = false;
            this.c_west.Location = new System.Drawing.Point(10, 50);
            this.c_west.Name = "cell2";
            this.c_west.NoBorder = true;
            this.c_west.Size = new System.Drawing.Size(40, 40);
            this.c_west.TabIndex = 8;
            this.c_west.Text = "cell1";
            this.c_west.UsePresentationImage = false;
            this.c_west.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_west_MouseDown);
            this.c_west.MouseUp += new MouseEventHandler(c_west_MouseUp);

            // add cells to our grid
            Controls.Add(c_west);
            Controls.Add(c_east);
            Controls.Add(c_north);
            Controls.Add(c_south);
        }



        /// <summary>
        /// Size and position are set before base.OnLoad raises Load, so the form first appears at
        /// DesiredPosition.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.setHeightAndWidth();
            this.PositionReset();
            base.OnLoad(e);
        }

        /// <summary>
        /// Callers set DesiredPosition before calling this; Update repaints at once instead of
        /// waiting for the message loop.
        /// </summary>
        public void PositionReset()
        {
            this.Left = desiredPosition.X;
            this.Top = desiredPosition.Y;
            this.Update();
        }

        /// <summary>
        /// A cell gets the transition's container only when that container implements IDisplayable;
        /// a null transition or any other container clears the cell. Invalidate followed by Update
        /// forces an immediate repaint.
        /// </summary>
        private void Set(Cell cell, Transition transition)
        {
            if (transition != null && transition.Container is Interfaces.Public.IDisplayable)
            {
                cell.ICell = (Interfaces.Public.IDisplayable)transition.Container;
            }
            else
            {
                cell.ICell = null;
            }

            cell.Invalidate();
            cell.Update();
        }

        /// <summary>
        /// With a null map, all four cells are cleared directly without being repainted one by one.
        /// After the cells are filled, the visibility is adjusted. For example, if the form was
        /// hidden automatically (isHidden true, isHiddenManually false) and the map assigns north,
        /// JoystickFunctionsAssigned returns true and ToggleOpenClose shows the form.
        /// </summary>
        public void OnStateChanged(object sender, TransitionMap map)
        {
            if (map == null)
            {
                this.c_north.ICell = null;
                this.c_east.ICell = null;
                this.c_west.ICell = null;
                this.c_south.ICell = null;
            }
            else
            {
                Set(this.c_north, map[Xo4UnitInputSet.JoystickNorth]);
                Set(this.c_east, map[Xo4UnitInputSet.JoystickEast]);
                Set(this.c_west, map[Xo4UnitInputSet.JoystickWest]);
                Set(this.c_south,map[Xo4UnitInputSet.JoystickSouth]);

            }
            if (JoystickFunctionsAssigned() == true)
                if (this.isHidden && !this.isHiddenManually)
                {
                    this.ToggleOpenClose();
                }
            // ToggleOpenClose does not change the cells, so this second check gives the same
            // result as the first, and at most one of the two branches acts.
            if (JoystickFunctionsAssigned()== false)
                if (!this.isHidden && !this.isHiddenManually)
                {
                    this.ToggleOpenClose();
                }
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// An input other than the four directions leaves the background as it is, but still starts
        /// the timer, which then restores the plain image.
        /// </summary>
        public void OnInputActivated(IUnitInput input)
        {
            if (input == Xo4UnitInputSet.JoystickNorth)
            {
                this.BackgroundImage = this.northActivatedImg;
            }
            else if (input == Xo4UnitInputSet.JoystickEast)
            {
                this.BackgroundImage = this.eastActivatedImg;
            }
            else if (input == Xo4UnitInputSet.JoystickWest)
            {
                this.BackgroundImage = this.westActivatedImg;
            }
            else if (input == Xo4UnitInputSet.JoystickSouth)
            {
                this.BackgroundImage = this.southActivatedImg;
            }
            this.timer.Start();
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Stopping first means the tick runs once; a later activation has to call Start again.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            this.BackgroundImage = this.noActivationImg;
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Prevent manual closing of the form via X window side button. (inherited function)
        /// An application exit or a system shut down closes it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close by the user is intercepted; application exit, shutdown and other close
            // reasons go through to the base class unchanged.
            if (e.CloseReason != CloseReason.UserClosing)
            {
                base.OnFormClosing(e);
                return;
            }

            // The close is cancelled and turned into a hide marked as manual, so the next
            // OnStateChanged does not bring the form back.
            e.Cancel = true;
            base.OnFormClosing(e);
            this.Hide();
            this.isHidden = true;
            this.isHiddenManually = true;
        }

        /// <summary>
        /// EventHandler for manually closing Joystick screenguide
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnOpenClose(object sender, EventArgs e)
        {
            // Clearing the manual flag lets ToggleOpenClose show the form. For example, with the
            // form hidden by hand and a cell assigned, the flag becomes false and the form shows.
            // With no cell assigned, the form stays hidden but the flag is now clear, so a later
            // OnStateChanged that assigns a function shows it automatically.
            if (this.isHiddenManually)
            {
                this.isHiddenManually = !this.isHiddenManually;
            }
            else if (!this.isHidden)
            {
                // ToggleOpenClose hides the shown form; this is a close by hand, so OnStateChanged
                // does not show it again on its own.
                this.isHiddenManually = true;
            }

            this.ToggleOpenClose();
        }

        /// <summary>
        /// The form is shown only when it is hidden, not hidden by hand and at least one function
        /// is assigned; every other case hides it. A shown form is therefore always hidden, and an
        /// already hidden form stays hidden.
        /// </summary>
        public void ToggleOpenClose()
        {
            Boolean functionIsAssigned =JoystickFunctionsAssigned();
            if (this.isHidden && !this.isHiddenManually && functionIsAssigned==true)
            {
                this.Show();
                this.isHidden = false;
            }
            else
            {
                this.Hide();
                this.isHidden = true;
            }

        }

        //Checks if at the moment any functions are assigned to the Joystick, if not => joystick is hidden
        private bool JoystickFunctionsAssigned()
        {
            // True when at least one cell holds a displayable item, false when all four are empty.
            if( c_north.ICell != null || c_east.ICell != null || c_west.ICell != null ||   c_south.ICell != null)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }




        /// <summary>
        /// Each click on a cell produces a pair of inputs: the press on mouse down and the Released
        /// counterpart on mouse up.
        /// </summary>
        void c_south_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickSouth);
        }
        void c_south_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickSouthReleased);

        }


        void c_north_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickNorthReleased);
        }
        void c_north_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickNorth);
        }



        void c_east_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickEast);
        }
        void c_east_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickEastReleased);
        }


        void c_west_MouseDown(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickWest);

        }
        void c_west_MouseUp(object sender, MouseEventArgs e)
        {
            InputEvent(Xo4UnitInputSet.JoystickWestReleased);


        }
    }
}
