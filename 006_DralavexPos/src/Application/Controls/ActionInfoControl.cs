/*
 * Shows one action's name, description and image in a bordered panel, and lets the image be
 * dragged onto cells as a copy. Assigning Action fills the two text boxes and the picture box
 * together. A left mouse press on the picture starts a drag only when both an action and a
 * CellDragContext have been set. The drag data is whatever the context's Register returns for that
 * action.
 */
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
        private TextBox nameTextBox;
        private TextBox descriptionTextBox;
        private PictureBox imagePictureBox;
        private System.ComponentModel.IContainer components;

        private IAction action;
        private CellDragContext cellDragContext;

		#endregion
		#region Construction

        public ActionInfoControl()
        {
            InitializeComponent();
            imagePictureBox.MouseDown += new MouseEventHandler(imagePictureBox_MouseDown);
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
                // The name, description and image are read from the action once, when it is
                // assigned. Later changes to the action's properties appear only after Action is
                // assigned again.
                action = value;
                nameTextBox.Text = action.Name;
                descriptionTextBox.Text = action.Description;
                imagePictureBox.Image = action.Image;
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

        private void imagePictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Any other button, or a missing action or drag context, makes the press do nothing.
            if (e.Button == MouseButtons.Left && cellDragContext != null && action != null)
            {
                // DoDragDrop does not return until the drop completes or is cancelled. Only the
                // Copy effect is offered to drop targets.
                imagePictureBox.DoDragDrop(cellDragContext.Register(action), DragDropEffects.Copy);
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

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.imagePictureBox = new System.Windows.Forms.PictureBox();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imagePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.imagePictureBox);
            this.panel1.Controls.Add(this.descriptionTextBox);
            this.panel1.Controls.Add(this.nameTextBox);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(360, 96);
            this.panel1.TabIndex = 0;
            // 
            // imagePictureBox
            // 
            this.imagePictureBox.BackColor = System.Drawing.Color.White;
            this.imagePictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imagePictureBox.Location = new System.Drawing.Point(8, 32);
            this.imagePictureBox.Name = "imagePictureBox";
            this.imagePictureBox.Size = new System.Drawing.Size(64, 56);
            this.imagePictureBox.TabIndex = 2;
            this.imagePictureBox.TabStop = false;
            // 
            // descriptionTextBox
            // 
            this.descriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.descriptionTextBox.Location = new System.Drawing.Point(80, 32);
            this.descriptionTextBox.Multiline = true;
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.descriptionTextBox.Size = new System.Drawing.Size(272, 56);
            this.descriptionTextBox.TabIndex = 1;
            this.descriptionTextBox.Text = "plusTextBox2";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(8, 8);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(344, 20);
            this.nameTextBox.TabIndex = 0;
            this.nameTextBox.Text = "plusTextBox1";
            // 
            // ActionInfoControl
            // 
            this.Controls.Add(this.panel1);
            this.Name = "ActionInfoControl";
            this.Size = new System.Drawing.Size(360, 96);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imagePictureBox)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
    }
}
