/*
 * Shows three transparent labels for torque, water and air readings, with string properties that
 * read and write each label's Text directly; the constructor creates and places the labels through
 * InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Xo4Unit;

namespace Dralavex.Pos.Xo4Unit.UI
{
	public class InstrumentWindowBottom : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label lb_torque;
		private System.Windows.Forms.Label lb_spray;

		private System.Windows.Forms.Label lb_air;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// The string is shown exactly as given, including empty text, with no parsing or range
		/// check.
		/// </summary>
		public string AirLevel
		{
			get { return lb_air.Text;}
			set { lb_air.Text = value;}
		}
		
		/// <summary>
		/// Backed by lb_spray, the green centred label, not by a label named for water.
		/// </summary>
		public string WaterLevel
		{
			get { return lb_spray.Text;}
			set { lb_spray.Text = value;}
		}
		
		public string TorqueLevel
		{
			get { return lb_torque.Text;}
			set { lb_torque.Text = value;}
		}
		

		public InstrumentWindowBottom()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit Dispose and only when it
			// exists; the base class always gets its turn.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lb_torque = new System.Windows.Forms.Label();
			this.lb_spray = new System.Windows.Forms.Label();
			this.lb_air = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lb_torque
			// 
			this.lb_torque.BackColor = System.Drawing.Color.Transparent;
			this.lb_torque.Location = new System.Drawing.Point(16, 24);
			this.lb_torque.Name = "lb_torque";
			this.lb_torque.Size = new System.Drawing.Size(32, 16);
			this.lb_torque.TabIndex = 0;
			this.lb_torque.Text = "lb_torque";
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
			// lb_air
			// 
			this.lb_air.BackColor = System.Drawing.Color.Transparent;
			this.lb_air.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(0)))), ((System.Int32)(((System.Byte)(192)))), ((System.Int32)(((System.Byte)(192)))));
			this.lb_air.Location = new System.Drawing.Point(112, 8);
			this.lb_air.Name = "lb_air";
			this.lb_air.Size = new System.Drawing.Size(32, 16);
			this.lb_air.TabIndex = 2;
			this.lb_air.Text = "100";
			this.lb_air.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// InstrumentWindowBottom
			// 
			this.Controls.Add(this.lb_air);
			this.Controls.Add(this.lb_spray);
			this.Controls.Add(this.lb_torque);
			this.Name = "InstrumentWindowBottom";
			this.Size = new System.Drawing.Size(152, 48);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
