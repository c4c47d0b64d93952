using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.Application.Controls
{
	/// <summary>
	/// Summary description for ActionInfoControl.
	/// </summary>
	public class ActionInfoControl : UserControl
	{
		#region Variables

        private Panel panel1;
        private TextBox plusTextBox1;
        private TextBox plusTextBox2;
        private PictureBox pictureBox1;
        private System.ComponentModel.IContainer components;

        private IAction action;
        private CellDragContext cellDragContext;

		#endregion
		#region Construction

        public ActionInfoControl()
        {
            InitializeComponent();
            pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
        }

		#endregion

        #region Properties

        /// <summary>
        /// The action shown: name, description and image.
        /// </summary>
        public IAction Action
        {
            get { return action; }
            set
            {
                action = value;
                plusTextBox1.Text = action.Name;
                plusTextBox2.Text = action.Description;
                pictureBox1.Image = action.Image;
            }
        }

        /// <summary>
        /// Once set, the picture can be dragged onto the cells sharing this context.
        /// </summary>
        public CellDragContext CellDragContext
        {
            get { return cellDragContext; }
            set { cellDragContext = value; }
        }

        #endregion

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && cellDragContext != null && action != null)
            {
                pictureBox1.DoDragDrop(cellDragContext.Register(action), DragDropEffects.Copy);
            }
        }

        #region Dispose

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

        #endregion
        #region Initialization

        /// <summary>
        /// Fixed layout: a one-line text box on top, then a 64x56 picture beside a multi-line
        /// scrolling text box of the same height.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.plusTextBox2 = new System.Windows.Forms.TextBox();
            this.plusTextBox1 = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.plusTextBox2);
            this.panel1.Controls.Add(this.plusTextBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(360, 96);
            this.panel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(8, 32);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 56);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // plusTextBox2
            // 
            this.plusTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.plusTextBox2.Location = new System.Drawing.Point(80, 32);
            this.plusTextBox2.Multiline = true;
            this.plusTextBox2.Name = "plusTextBox2";
            this.plusTextBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.plusTextBox2.Size = new System.Drawing.Size(272, 56);
            this.plusTextBox2.TabIndex = 1;
            this.plusTextBox2.Text = "plusTextBox2";
            // 
            // plusTextBox1
            // 
            this.plusTextBox1.Location = new System.Drawing.Point(8, 8);
            this.plusTextBox1.Name = "plusTextBox1";
            this.plusTextBox1.Size = new System.Drawing.Size(344, 20);
            this.plusTextBox1.TabIndex = 0;
            this.plusTextBox1.Text = "plusTextBox1";
            // 
            // ActionInfoControl
            // 
            this.Controls.Add(this.panel1);
            this.Name = "ActionInfoControl";
            this.Size = new System.Drawing.Size(360, 96);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
    }
}
