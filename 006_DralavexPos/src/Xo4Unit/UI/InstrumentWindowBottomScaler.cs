/*
 * Lays out one row of three small boxes, peristaltic pump, irrigation and a blank filler, inside a
 * transparent panel that fills a control one box high. The pump and irrigation boxes are exposed
 * as read-only properties so the owner can update them. The designer method separately builds a
 * green label and two picture boxes whose images come from the class resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Xo4Unit;


namespace Dralavex.Pos.Xo4Unit.UI
{
    public class InstrumentWindowBottomScaler : System.Windows.Forms.UserControl
    {
        #region components
        private System.Windows.Forms.Panel panel;
        private WaterSmallBoxControl irrigationSmallBox;
        private PeristalticPumpSmallBoxControl peristalticPumpSmallBox;
        private SmallBoxControl emptyBox;

        private System.Windows.Forms.Label lb_spray;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Properties
        public WaterSmallBoxControl IrrigationSmallBox { get { return irrigationSmallBox; } }
        public PeristalticPumpSmallBoxControl PeristalticPumpSmallBox { get { return peristalticPumpSmallBox; } }
        #endregion

        #region Constructor Disposer

        public InstrumentWindowBottomScaler()
        {
            this.BackColor = Color.Transparent;
            // The height is a single small box, so only one row of boxes fits.
            this.Size = new Size(InstrumentWindowConstants.BoxWidth, InstrumentWindowConstants.SmallBoxSize.Height);

            this.panel = new System.Windows.Forms.Panel();
            this.panel.BackColor = Color.Transparent;
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;

            // create small box controls

            // first row
            peristalticPumpSmallBox = new PeristalticPumpSmallBoxControl();
            peristalticPumpSmallBox.Left = 0;
            peristalticPumpSmallBox.Top = 0;

            irrigationSmallBox = new WaterSmallBoxControl();
            // Column 1, one box width plus one spacing from the left edge.
            irrigationSmallBox.Left = InstrumentWindowConstants.SmallBoxSize.Width + InstrumentWindowConstants.SmallBoxSpacing;
            irrigationSmallBox.Top = 0;

            emptyBox = new SmallBoxControl();
            // Column 2, twice that offset, which closes the row.
            emptyBox.Left = 2 * InstrumentWindowConstants.SmallBoxSize.Width + 2 * InstrumentWindowConstants.SmallBoxSpacing;
            emptyBox.Top = 0;

            // add small boxes to panel
            this.panel.Controls.Add(this.peristalticPumpSmallBox);
            this.panel.Controls.Add(this.irrigationSmallBox);
            this.panel.Controls.Add(this.emptyBox);

            // The panel is added after it holds its three boxes.
            this.Controls.Add(this.panel);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on an explicit Dispose and only when it
            // exists; the base class always runs.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstrumentWindowBottomScaler));
            this.lb_spray = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // lb_spray
            // 
            this.lb_spray.BackColor = System.Drawing.Color.Transparent;
            this.lb_spray.ForeColor = System.Drawing.Color.Green;
            this.lb_spray.Location = new System.Drawing.Point(64, 8);
            this.lb_spray.Name = "lb_spray";
            this.lb_spray.Size = new System.Drawing.Size(32, 16);
            this.lb_spray.TabIndex = 1;
            this.lb_spray.Text = "100";
            this.lb_spray.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(55, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(40, 40);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(7, 3);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(40, 40);
            this.pictureBox2.TabIndex = 3;
            this.pictureBox2.TabStop = false;
            // 
            // InstrumentWindowBottomScaler
            // 
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.lb_spray);
            this.Controls.Add(this.pictureBox1);
            this.Name = "InstrumentWindowBottomScaler";
            this.Size = new System.Drawing.Size(152, 48);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
