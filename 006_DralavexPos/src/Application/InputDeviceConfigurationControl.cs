/*
 * A Windows Forms control that shows an image centred in a bordered picture box and lays draggable
 * 40x40 cells over it, one per supplied cell position. Callers must set Image first, because the
 * positions setter adds its cells into that picture box. CellDragContext should also be set before
 * the positions, since each cell is handed the context held at creation. Initialize then
 * re-centres the image and gives each cell a Clear menu item. That item raises InputClearedEvent
 * with the last right-clicked cell as sender.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Interfaces.Unit;

namespace Dralavex.Pos.Application
{
	public class InputDeviceConfigurationControl : System.Windows.Forms.Control
	{
		private System.Drawing.Image image;
		internal System.Windows.Forms.PictureBox imagePictureBox;

		private Cell[] cells;
		private UnitInputCellPosition[] unitInputCellPositions;
		private CellDragContext cellDragContext;

		public event System.EventHandler InputClearedEvent;

		public Cell[] Cells
		{
			get { return cells; }
		}

		public CellDragContext CellDragContext
		{
			get { return cellDragContext; }
			set { cellDragContext = value; }
		}
			
		public System.Drawing.Image Image 
		{
			get { return image; }
			set 
			{ 
				image = value;

				imagePictureBox = new PictureBox();
				imagePictureBox.Image = image;
				imagePictureBox.BorderStyle = BorderStyle.FixedSingle;

				imagePictureBox.Size = image.Size;
				// The image is centred in the control's current size: a 300-wide control with a
				// 200-wide image gives Left = 50. A control smaller than the image gives a
				// negative offset.
				imagePictureBox.Left = (this.Width - imagePictureBox.Width) / 2;
				imagePictureBox.Top = (this.Height - imagePictureBox.Height) / 2;

				Controls.Add(imagePictureBox);
			}
		}

		public UnitInputCellPosition[] UnitInputCellPositions
		{
			get { return unitInputCellPositions; }
			set 
			{ 
				unitInputCellPositions = value;
				// Assigning positions replaces the cells array with one cell per position, so the
				// two arrays share indexes.
				cells = new Cell[unitInputCellPositions.Length];
				for (int i = 0; i < unitInputCellPositions.Length; i++)
				{
					cells[i] = new Cell();
					cells[i].Location = unitInputCellPositions[i].Location;
					cells[i].Size = new Size(40, 40);
					cells[i].NoBorder = true;
					// The cell receives whatever context the field holds now; setting
					// CellDragContext later does not reach cells already built.
					cells[i].EnableDrag(cellDragContext, true);
					imagePictureBox.Controls.Add(cells[i]);
				}
			}
		}

		public void Initialize()
		{
			// Centring is repeated here because the control may have been resized since the image
			// was assigned.
			imagePictureBox.Size = image.Size;
			imagePictureBox.Left = (this.Width - imagePictureBox.Width) / 2;
			imagePictureBox.Top = (this.Height - imagePictureBox.Height) / 2;

			// This relies on UnitInputCellPositions having been set, so that cells exists and
			// matches the positions in length.
			for (int i = 0; i < unitInputCellPositions.Length; i++)
			{
				cells[i].Location = unitInputCellPositions[i].Location;
				cells[i].Size = new Size(40, 40);
				cells[i].ContextMenu = new ContextMenu();
				cells[i].ContextMenu.MenuItems.Add(new MenuItem(Dralavex.Pos.Application.Localization.Strings.STR_CLEAR, new EventHandler(HandleClearCell)));
			}
		}

		private void HandleClearCell(object sender, EventArgs e)
		{
			if (InputClearedEvent != null)
			{
				// The sender is the cell last right-clicked, not the menu item, so handlers can
				// tell which cell to clear.
				InputClearedEvent(Cell.LastRightClickedCell, EventArgs.Empty);
			}
		}
			

		private System.ComponentModel.Container components = null;


		public InputDeviceConfigurationControl() : base()
		{
			InitializeComponent();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
		}

		protected override void InitLayout()
		{
			base.InitLayout();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

	}
}
