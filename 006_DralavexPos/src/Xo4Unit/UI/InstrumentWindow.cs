/*
 * Builds the controls of an instrument window: a panel that paints a white face with a
 * skin-coloured border, and small boxes that each set a background image on the panel they inherit
 * from SmallBoxControl and lay transparent labels over it. Label colours and heights are read from
 * the current skin resources and InstrumentWindowConstants once, in each constructor. The border
 * colour and thickness are read again on every paint. Callers update a box through its Set
 * methods, which replace label text, or, for the pump box, swap the background image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Application.UI;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.UI
{
    public class InstrumentWindowPanel : Panel
    {
        private static readonly int GradientCutoff = 35; // height at which gradient changes from lighter to darker

        public InstrumentWindowPanel()
        {
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The white fill covers the whole client area first, so the border and image are drawn
            // over a cleared face on every repaint.
            pe.Graphics.FillRectangle(Brushes.White, ClientRectangle);

            Pen p = new Pen(SkinLoader.CurrentSkinResources.InstrumentWindowBorderColor, (float)SkinLoader.CurrentSkinResources.InstrumentWindowBorderThickness);
            // A pen draws centred on its path, so the rectangle is inset by half the thickness to
            // keep the whole stroke inside the client area. With thickness 4 the inset is 2, and
            // the rectangle is one thickness narrower and lower than the panel.
            int offset = SkinLoader.CurrentSkinResources.InstrumentWindowBorderThickness / 2;
            pe.Graphics.DrawRectangle(p, offset, offset, Width - (int)p.Width, Height - (int)p.Width);
            // A new Pen is made on each paint and disposed here to release its GDI handle.
            p.Dispose();

            if (BackgroundImage != null)
            {
                // The image is drawn at its own size from the top-left corner and after the
                // border, so where it reaches the panel edges it covers the border.
                pe.Graphics.DrawImage(BackgroundImage, 0, 0, BackgroundImage.Width, BackgroundImage.Height);
            }
            // Calling the base last raises the Paint event, so any handler draws on top of
            // everything above.
            base.OnPaint(pe);
        }

    }

    // DRILL ///////////////////////
    public class DrillSmallBoxControl : SmallBoxControl
    {
        private Label lb_drillName;

        public DrillSmallBoxControl()
            : base()
        {
            // ImageLayout.None places the image once at the top-left without stretching, and the
            // transparent label added below lets it show through.
            panel.BackgroundImage = EmbeddedGraphics.GetImage("box_drill.png");
            panel.BackgroundImageLayout = ImageLayout.None;

            lb_drillName = new Label();
            // The label fills the whole box, and TopRight alignment with 4 pixels of top padding
            // puts the name in the upper right corner.
            lb_drillName.Dock = DockStyle.Fill;
            lb_drillName.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
            lb_drillName.Height = InstrumentWindowConstants.SmallBoxSize.Height;
            lb_drillName.TextAlign = ContentAlignment.TopRight;
            lb_drillName.Text = "drill";
            lb_drillName.BackColor = Color.Transparent;
            lb_drillName.Padding = new Padding(0, 4, 0, 0);

            panel.Controls.Add(lb_drillName);
        }

        public void Set(String value)
        {
            lb_drillName.Text = value;
        }
    }


    // TORQUE ///////////////////////
    public class TorqueSmallBoxControl : SmallBoxControl
    {
        private Label lb_torque;
        private Label lb_unit;

        public TorqueSmallBoxControl()
            : base()
        {
            panel.BackgroundImage = EmbeddedGraphics.GetImage("box_torque.png");
            panel.BackgroundImageLayout = ImageLayout.None;

            // Value and unit each take half the box height, with the value docked to the top half
            // and the unit to the bottom, both right-aligned.
            lb_torque = new Label();
            lb_torque.Dock = DockStyle.Top;
            lb_torque.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
            lb_torque.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
            lb_torque.TextAlign = ContentAlignment.MiddleRight;
            lb_torque.Text = "drill";
            lb_torque.BackColor = Color.Transparent;

            lb_unit = new Label();
            lb_unit.Dock = DockStyle.Bottom;
            lb_unit.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
            lb_unit.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
            lb_unit.TextAlign = ContentAlignment.MiddleRight;
            lb_unit.BackColor = Color.Transparent;

            panel.Controls.Add(lb_torque);
            panel.Controls.Add(lb_unit);
        }

        public void SetAsPercentage(String value)
        {
            lb_torque.Text = value;
            lb_unit.Text = "%";
        }

        /// <summary>
        /// Each setter writes both lines, so switching between percentage, Ncm and MAX needs no
        /// other call.
        /// </summary>
        public void SetAsNcm(String value)
        {
            lb_torque.Text = value;
            lb_unit.Text = "Ncm";
        }

        public void SetAsNotSpecified()
        {
            // The value is left blank and MAX appears in the unit line.
            lb_torque.Text = "";
            lb_unit.Text = "MAX";
        }
    }   

    // WATER ///////////////////////
    public class WaterSmallBoxControl : SmallBoxControl
    {
        private Label lb_water;
        private Label lb_unit;

        public WaterSmallBoxControl()
            : base()
        {
            panel.BackgroundImage = EmbeddedGraphics.GetImage("box_water.png");
            panel.BackgroundImageLayout = ImageLayout.None;

            lb_water = new Label();
            lb_water.Dock = DockStyle.Top;
            lb_water.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
            lb_water.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
            lb_water.TextAlign = ContentAlignment.MiddleRight;
            lb_water.Text = "drill";
            lb_water.BackColor = Color.Transparent;

            lb_unit = new Label();
            lb_unit.Dock = DockStyle.Bottom;
            lb_unit.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
            lb_unit.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
            lb_unit.TextAlign = ContentAlignment.MiddleRight;
            // The unit stays ml, and Set changes only the value line.
            lb_unit.Text = "ml";
            lb_unit.BackColor = Color.Transparent;

            panel.Controls.Add(lb_water);
            panel.Controls.Add(lb_unit);
        }

        public void Set(String value)
        {
            lb_water.Text = value;
        }
    }   

    // Air ///////////////////////
    public class AirSmallBoxControl : SmallBoxControl
    {
        private Label lb_air;
        private Label lb_unit;

        public AirSmallBoxControl()
            : base()
        {
            panel.BackgroundImage = EmbeddedGraphics.GetImage("box_air.png");
            panel.BackgroundImageLayout = ImageLayout.None;

            lb_air = new Label();
            lb_air.Dock = DockStyle.Top;
            lb_air.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
            lb_air.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
            lb_air.TextAlign = ContentAlignment.MiddleRight;
            // The box shows 100 % until Set supplies a value, and the unit line is never changed.
            lb_air.Text = "100";
            lb_air.BackColor = Color.Transparent;

            lb_unit = new Label();
            lb_unit.Dock = DockStyle.Bottom;
            lb_unit.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
            lb_unit.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
            lb_unit.TextAlign = ContentAlignment.MiddleRight;
            lb_unit.Text = "%";
            lb_unit.BackColor = Color.Transparent;
            
            panel.Controls.Add(lb_air);
            panel.Controls.Add(lb_unit);
        }

        public void Set(String value)
        {
            lb_air.Text = value;
        }
    }   

    //PeristalticPump ////////////////
    public class PeristalticPumpSmallBoxControl : SmallBoxControl
    {
        /// <summary>
        /// The image is loaded once here and reused for every Set(true).
        /// </summary>
        private Image pumpOnImage; 

        public PeristalticPumpSmallBoxControl()
            : base()
        {
            pumpOnImage = EmbeddedGraphics.GetImage("peristaltic_pump.PNG");
        }

        public void Set(bool enabled)
        {
            // With false the background is cleared to null, leaving the box without an image.
            // Invalidate queues a repaint so the change shows without waiting for another redraw.
            panel.BackgroundImage = enabled ? pumpOnImage : null;
            panel.Invalidate();
        }
    }   
}
