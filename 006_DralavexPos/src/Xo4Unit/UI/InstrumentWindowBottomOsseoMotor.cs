/*
 * Builds a transparent control whose docked panel holds six small box controls in a grid of two
 * rows and three columns: drill, torque feature and torque on top, peristaltic pump, water and a
 * blank filler below. Five boxes are exposed through read-only properties so the owner can update
 * them directly. A picture-box paint handler hides the box's first child Label and, if the box's
 * Tag says so, draws that label's text itself. Two helpers turn the label's ContentAlignment into
 * the horizontal and vertical StringAlignment the drawing needs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Xo4Unit;

namespace Dralavex.Pos.Xo4Unit.UI
{
    public class InstrumentWindowBottomOsseoMotor : System.Windows.Forms.UserControl
    {
        #region enums

        /// <summary>
        /// Read from a PictureBox's Tag in PictureBox_CustomPaint: Visible draws the hidden label's
        /// text over the image, Invisible draws nothing.
        /// </summary>
        enum OverlayLabel
        {
            Visible,
            Invisible
        }
        #endregion

        #region components

        private System.Windows.Forms.Panel panel;
        /// <summary>
        /// The constructor fills this field and the next five, and places each at a grid cell.
        /// </summary>
        private DrillSmallBoxControl drillSmallBox;
        private TorqueFeatureSmallBox torqueFeatureSmallBox;
        private TorqueSmallBoxControl torqueSmallBox;
        private WaterSmallBoxControl waterSmallBox;
        /// <summary>
        /// Plain box with no exposed property, filling the last cell of the second row.
        /// </summary>
        private SmallBoxControl emptyBox;
        private PeristalticPumpSmallBoxControl peristalticPumpSmallBox;

        private System.Windows.Forms.PictureBox pb_image1;
        private System.Windows.Forms.PictureBox pb_image2;
        private System.Windows.Forms.PictureBox pb_image3;
        private System.Windows.Forms.PictureBox pb_image4;
        private System.Windows.Forms.Label lb_torque;
        private System.Windows.Forms.Label lb_spray;
        private System.Windows.Forms.Label lblDrillName1;
        private System.Windows.Forms.Label lblDrillName2;
        private System.Windows.Forms.Label lb_reciproc;
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        #region images
        System.Drawing.Image waterImg;
        System.Drawing.Image m_imgTorque;
        System.Drawing.Image m_imgTorqueNcm;
        System.Drawing.Image peristalticPumpImg;
        System.Drawing.Image drillImg;
        #endregion

        #region properties

        public DrillSmallBoxControl DrillSmallBox { get { return drillSmallBox; } }
        public TorqueSmallBoxControl TorqueSmallBox { get { return torqueSmallBox; } }
        public PeristalticPumpSmallBoxControl PeristalticPumpSmallBox { get { return peristalticPumpSmallBox; } }
        public TorqueFeatureSmallBox TorqueFeatureSmallBox { get { return torqueFeatureSmallBox; } }
        public WaterSmallBoxControl WaterSmallBox { get { return waterSmallBox; } }
        #endregion

        #region Constructor Destructor
        public InstrumentWindowBottomOsseoMotor()
        {
            this.BackColor = Color.Transparent;
            // Width follows the shared box width; the height is fixed at 88 pixels for the two
            // rows of boxes.
            this.Size = new Size(InstrumentWindowConstants.BoxWidth, 88);

            this.panel = new System.Windows.Forms.Panel();
            this.panel.BackColor = Color.Transparent;
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Fill docking makes the panel cover the whole control, so box coordinates below are
            // relative to the control's corner.
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;

            // create small box controls

            // first row
            drillSmallBox = new DrillSmallBoxControl();
            drillSmallBox.Location = new Point(0, 0);

            peristalticPumpSmallBox = new PeristalticPumpSmallBoxControl();
            peristalticPumpSmallBox.Left = 0;
            // Column 0 of the second row, below the drill box; a row starts one box height plus
            // one spacing lower than the row above.
            peristalticPumpSmallBox.Top = InstrumentWindowConstants.SmallBoxSize.Height + InstrumentWindowConstants.SmallBoxSpacing;

            torqueFeatureSmallBox = new TorqueFeatureSmallBox();
            // Column 1 of the first row, one box width plus one spacing from the left edge.
            torqueFeatureSmallBox.Left = InstrumentWindowConstants.SmallBoxSize.Width + InstrumentWindowConstants.SmallBoxSpacing;
            torqueFeatureSmallBox.Top = 0;

            torqueSmallBox = new TorqueSmallBoxControl();
            // Column n starts at n * (box width + spacing). With a width of 40 and spacing of 8,
            // the third column is at 2*40 + 2*8 = 96.
            torqueSmallBox.Location = new Point(2 * InstrumentWindowConstants.SmallBoxSize.Width + 2 * InstrumentWindowConstants.SmallBoxSpacing, 0);

            // second row
            waterSmallBox = new WaterSmallBoxControl();
            // Column 1 of the second row, directly below the torque feature box.
            waterSmallBox.Location = new Point(InstrumentWindowConstants.SmallBoxSize.Width + InstrumentWindowConstants.SmallBoxSpacing, InstrumentWindowConstants.SmallBoxSize.Height + InstrumentWindowConstants.SmallBoxSpacing);

            emptyBox = new SmallBoxControl();
            // Column 2 of the second row, below the torque box, using the same offsets as the
            // cells beside it.
            emptyBox.Location = new Point(2 * InstrumentWindowConstants.SmallBoxSize.Width + 2 * InstrumentWindowConstants.SmallBoxSpacing, InstrumentWindowConstants.SmallBoxSize.Height + InstrumentWindowConstants.SmallBoxSpacing);

            // add small boxes to panel

            this.panel.Controls.Add(this.drillSmallBox);
            this.panel.Controls.Add(this.peristalticPumpSmallBox);
            this.panel.Controls.Add(this.torqueSmallBox);
            this.panel.Controls.Add(this.waterSmallBox);
            this.panel.Controls.Add(this.emptyBox);
            this.panel.Controls.Add(this.torqueFeatureSmallBox);

            // The panel is added after it holds all six boxes, so the control receives the
            // finished grid in one step.
            this.Controls.Add(this.panel);
        }
        /// <summary>
        /// Expects sender to be a PictureBox whose Tag holds an OverlayLabel value; unboxing a null
        /// or other Tag throws.
        /// </summary>
        void PictureBox_CustomPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Label lText = new Label();
            object currObject = new object();

            System.Collections.IEnumerator ielist = ((PictureBox)sender).Controls.GetEnumerator();
            ielist.Reset();
            // Reset followed by MoveNext puts the enumerator on the first child, which the loop
            // tests first; a box without children has nothing to overlay.


            if (ielist.MoveNext() && ielist.Current != null)
            {
                // Walks the children from the first until a Label is found. The walk also ends
                // when the children run out, Current repeats or the enumerator throws.
                while (!ielist.Current.Equals(currObject))
                {
                    // Remembering the current child lets the loop condition notice when the
                    // enumerator did not move on.
                    currObject = ielist.Current;
                    try
                    {
                        // An exact type comparison, so a control derived from Label is passed
                        // over.
                        if (ielist.Current.GetType() == lText.GetType())
                        {
                            // is Label
                            lText = (Label)ielist.Current;
                            lText.Visible = false; // don`t allow the default paint event to be raised, but leave painting the ROI for the custom event
                            break;
                        }
                        // False means the children ran out without a Label.
                        if (!ielist.MoveNext())
                        {
                            break;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        break;
                    }
                }

                // If no Label child was found, lText is still the blank Label created above, so
                // the drawing below uses its defaults and empty text.
                SolidBrush drawBrush = new SolidBrush(lText.ForeColor);

                StringFormat drawFormat = new StringFormat();
                // For example, MiddleRight gives Far horizontally here and Center vertically on
                // the next line.
                drawFormat.Alignment = Convert_TextAlign_To_Alignment(lText);
                drawFormat.LineAlignment = Convert_TextAlign_To_LineAlignment(lText);

                // overlay label text on image

                // draw label itself
                Point Pos = new Point();
                Pos = lText.Location;
                // Moves the label's position by the negative of the box's position; a label at
                // (60, 20) on a box at (50, 10) ends up at (10, 10).
                Pos.Offset(-((PictureBox)sender).Location.X, -((PictureBox)sender).Location.Y);


                // The drawing rectangle has the shifted position and the label's own size, so the
                // text sits where the label's alignment would put it.
                RectangleF TextROI_global = new RectangleF(Pos, lText.Size);

                switch ((OverlayLabel)((PictureBox)sender).Tag)
                {
                        case OverlayLabel.Visible:

                        g.DrawString(lText.Text, lText.Font, drawBrush, TextROI_global, drawFormat);
                        break;

                        case OverlayLabel.Invisible:
                        break;
                }
                // Both GDI objects are created on every paint, so they are released here each
                // time.
                drawBrush.Dispose();
                drawFormat.Dispose();
            }
            // Runs this control's OnPaint with the picture box's paint arguments, whether or not a
            // child was found.
            base.OnPaint(e);

        } // PictureBox_CustomPaint
        /// <summary>
        /// Maps the column of the label's alignment: Left to Near, Center to Center, Right to Far.
        /// </summary>
        private StringAlignment Convert_TextAlign_To_Alignment(Label lText)
        {
            switch (lText.TextAlign)
            {
                  case ContentAlignment.TopCenter:
                  case ContentAlignment.MiddleCenter:
                  case ContentAlignment.BottomCenter:
                    return StringAlignment.Center;

                  case ContentAlignment.TopLeft:
                  case ContentAlignment.MiddleLeft:
                  case ContentAlignment.BottomLeft:
                    return StringAlignment.Near;

                  case ContentAlignment.TopRight:
                  case ContentAlignment.MiddleRight:
                  case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
            }
            // Any value outside the nine named alignments falls back to centring.
            return StringAlignment.Center;
        }
        /// <summary>
        /// Maps the row of the label's alignment: Top to Near, Middle to Center, Bottom to Far.
        /// </summary>
        private StringAlignment Convert_TextAlign_To_LineAlignment(Label lText)
        {
            switch (lText.TextAlign)
            {
                  case ContentAlignment.MiddleLeft:
                  case ContentAlignment.MiddleCenter:
                  case ContentAlignment.MiddleRight:
                    return StringAlignment.Center;

                  case ContentAlignment.TopLeft:
                  case ContentAlignment.TopCenter:
                  case ContentAlignment.TopRight:
                    return StringAlignment.Near;

                  case ContentAlignment.BottomLeft:
                  case ContentAlignment.BottomCenter:
                  case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
            }
            return StringAlignment.Center;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the components container, and only when one
            // exists.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lb_torque = new System.Windows.Forms.Label();
            this.lb_spray = new System.Windows.Forms.Label();
            this.lblDrillName1 = new System.Windows.Forms.Label();
            this.lblDrillName2 = new System.Windows.Forms.Label();
            this.lb_reciproc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lb_torque
            // 
            this.lb_torque.BackColor = System.Drawing.Color.Transparent;
            this.lb_torque.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lb_torque.Location = new System.Drawing.Point(113, 14);
            this.lb_torque.Name = "lb_torque";
            this.lb_torque.Size = new System.Drawing.Size(28, 16);
            this.lb_torque.TabIndex = 0;
            this.lb_torque.Text = "100";
            this.lb_torque.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lb_spray
            // 
            this.lb_spray.BackColor = System.Drawing.Color.Transparent;
            this.lb_spray.ForeColor = System.Drawing.Color.Green;
            this.lb_spray.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lb_spray.Location = new System.Drawing.Point(64, 55);
            this.lb_spray.Name = "lb_spray";
            this.lb_spray.Size = new System.Drawing.Size(32, 16);
            this.lb_spray.TabIndex = 1;
            this.lb_spray.Text = "100";
            this.lb_spray.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDrillName1
            // 
            this.lblDrillName1.BackColor = System.Drawing.Color.Transparent;
            this.lblDrillName1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDrillName1.Location = new System.Drawing.Point(17, 10);
            this.lblDrillName1.Margin = new System.Windows.Forms.Padding(0);
            this.lblDrillName1.Name = "lblDrillName1";
            this.lblDrillName1.Size = new System.Drawing.Size(32, 20);
            this.lblDrillName1.TabIndex = 2;
            this.lblDrillName1.Text = "OOO";
            // 
            // lblDrillName2
            // 
            this.lblDrillName2.BackColor = System.Drawing.Color.Transparent;
            this.lblDrillName2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDrillName2.Location = new System.Drawing.Point(17, 24);
            this.lblDrillName2.Margin = new System.Windows.Forms.Padding(0);
            this.lblDrillName2.Name = "lblDrillName2";
            this.lblDrillName2.Size = new System.Drawing.Size(32, 20);
            this.lblDrillName2.TabIndex = 3;
            this.lblDrillName2.Text = "OOO";
            // 
            // lb_reciproc
            // 
            this.lb_reciproc.BackColor = System.Drawing.Color.Transparent;
            this.lb_reciproc.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lb_reciproc.Location = new System.Drawing.Point(56, 6);
            this.lb_reciproc.Name = "lb_reciproc";
            this.lb_reciproc.Size = new System.Drawing.Size(39, 34);
            this.lb_reciproc.TabIndex = 4;
            this.lb_reciproc.Text = "NiTi Safe";
            this.lb_reciproc.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // InstrumentWindowBottomOsseoMotor
            // 
            this.Controls.Add(this.lb_reciproc);
            this.Controls.Add(this.lblDrillName2);
            this.Controls.Add(this.lblDrillName1);
            this.Controls.Add(this.lb_spray);
            this.Controls.Add(this.lb_torque);
            this.Name = "InstrumentWindowBottomOsseoMotor";
            this.Size = new System.Drawing.Size(152, 98);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
