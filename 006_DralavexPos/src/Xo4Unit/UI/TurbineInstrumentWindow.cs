/*
 * Shows a turbine program in a topmost form with no taskbar entry: a name label, a speed panel,
 * and water and air boxes. Initialize stores the program and writes the name, activation curve and
 * minimum speed. It then calls OnCurrentValueSetChanged, which writes the maximum speed, water and
 * air from the current value set. That method reads the stored program, so Initialize must run
 * first, and it can be called again when the value set changes. HandleInstrumentDataChanged
 * overwrites speeds, water and air with unscaled live data.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.UI
{
	/// <summary>
	/// Summary description for TurbineInstrumentWindow.
	/// </summary>
	public class TurbineInstrumentWindow : XoForm
	{
        #region Interface
        public void Initialize( TurbineProgram program, TurbineCurrentValueSet currentValueSet )
		{
			this.program = program;

			this.nameControl.ShowFillLabel = true;
			this.nameControl.FillLabel = program.Name;

			this.top.ActivationCurve = program.ActivationCurve;
			this.top.MinSpeed = program.MinimumSpeed.ToString();
			this.top.Invalidate();
			this.top.Update();

            // Sets the maximum speed, water and air that Initialize itself leaves unset.
            OnCurrentValueSetChanged( currentValueSet );
		}

        /// <summary>
        /// Casts to TurbineCurrentValueSet, so any other CurrentValueSet subtype throws
        /// InvalidCastException. It reads program without a null check.
        /// </summary>
        public void OnCurrentValueSetChanged( CurrentValueSet _currentValueSet )
        {
            TurbineCurrentValueSet currentValueSet = ( TurbineCurrentValueSet ) _currentValueSet;

			// Level1 and Level2 pick their own maximum, and any other level shows
			// MaximumSpeedLevel3.
			this.top.MaxSpeed
				=
				( currentValueSet.CurrentSpeedLevel == SpeedLevel.Level1 )
				?
				program.MaximumSpeedLevel1.ToString()
				:
				( currentValueSet.CurrentSpeedLevel == SpeedLevel.Level2 )
				?
				program.MaximumSpeedLevel2.ToString()
				:
				program.MaximumSpeedLevel3.ToString();
			this.top.Invalidate();
			this.top.Update();

			// Water is zero when the current selection is Off or when the program's
			// DefaultSpraySelect is Invalid. Otherwise CurrentSprayLevel picks Level1, Level2, or
			// Level3 for any other level.
			if( currentValueSet.CurrentSpraySelect == SprayLevel.Off
				||
                program.DefaultSpraySelect == SprayLevel.Invalid )
			{
				this.bottom.WaterSmallBox.Set( "0" );
			}
			else
			{
				this.bottom.WaterSmallBox.Set(
					( currentValueSet.CurrentSprayLevel == SprayLevel.Level1 )
					?
					program.SprayWaterLevel1.ToString()
					:
					( currentValueSet.CurrentSprayLevel == SprayLevel.Level2 )
					?
					program.SprayWaterLevel2.ToString()
					:
					program.SprayWaterLevel3.ToString()
					);
			}
			// Air depends only on CurrentSprayLevel: Invalid gives 0, and any other level shows
			// SprayAir, even with the spray selection Off.
			if( currentValueSet.CurrentSprayLevel == SprayLevel.Invalid )
			{
				this.bottom.AirSmallBox.Set( "0" );
			}
			else
			{
				this.bottom.AirSmallBox.Set( program.SprayAir.ToString() );
			}

			this.bottom.Invalidate();
			this.bottom.Update();
        }

		/// <summary>
		/// Returns until Initialize has stored a program. Live speeds, air and water are shown as
		/// given.
		/// </summary>
		public void HandleInstrumentDataChanged( InstrumentData data )
		{
			if( this.program == null )
			{
				return;
			}

			this.top.MaxSpeed = data.CurrentMaxSpeedLevel.ToString();
			this.top.MinSpeed = data.CurrentMinSpeedLevel.ToString();
			this.top.Invalidate();
			this.top.Update();

			this.bottom.AirSmallBox.Set( data.CurrentAirLevel.ToString() );
			this.bottom.WaterSmallBox.Set( data.CurrentWaterLevel.ToString() );
			this.bottom.Invalidate();
			this.bottom.Update();
		}
        #endregion

        #region Events
        /// <summary>
        /// The form is positioned before Load handlers run.
        /// </summary>
        protected override void OnLoad( EventArgs e )
		{
			PositionSelf();
            
            base.OnLoad(e);
		}
        #endregion

        #region Properties
        /// <summary>
        /// Invalid indices fall back to 0 in both the getter and the setter. A changed value
        /// repositions the form.
        /// </summary>
        public int ScreenIndex
		{
			get
			{
				if( this.screenIndex < 0 || this.screenIndex >= System.Windows.Forms.Screen.AllScreens.Length )
				{
					this.screenIndex = 0;
				}
				return this.screenIndex;
			}

			set
			{
				bool invalidateScreen = ( value != this.screenIndex );

				if( value < 0 || value >= System.Windows.Forms.Screen.AllScreens.Length )
				{
					this.screenIndex = 0;
				}
				else
				{
					this.screenIndex = value;
				}

				if( invalidateScreen )
				{
					PositionSelf();
				}
			}
		}
        #endregion

        #region Operations
        /// <summary>
        /// Right edge of the form aligned with the working area, one pixel below its top.
        /// </summary>
        private void PositionSelf()
		{
			this.Left 
				= 
				System.Windows.Forms.Screen.AllScreens[this.ScreenIndex].WorkingArea.Right - this.Width ;
			this.Top = System.Windows.Forms.Screen.AllScreens[this.ScreenIndex].WorkingArea.Top + 1;
		}

		/// <summary>
		/// Make the window transparent (50%).
		/// </summary>
		public void MakeTransparent()
		{
			this.Opacity = 0.5;
		}

		/// <summary>
		/// Make the window solid (100%).
		/// </summary>
		public void MakeSolid()
		{
			this.Opacity = 1.00;
		}


		/// <summary>
		/// A user's close is cancelled and the window hidden so it can be reopened. isHidden is set to
		/// keep OnOpenClose in step.
		/// </summary>
		protected override void OnFormClosing( FormClosingEventArgs e )
		{
			// An application exit or a system shut down closes the window.
			if( e.CloseReason != CloseReason.UserClosing )
			{
				base.OnFormClosing(e);
				return;
			}

			// Prevent the window from closing, by instead
			// hiding it.
			isHidden = true;
			// Cancel is set and the form hidden before FormClosing subscribers run.
			e.Cancel = true;
			this.Hide();
			
			base.OnFormClosing(e);
		}

		public void OnOpenClose( object sender, EventArgs e )
		{
			// Toggles from the isHidden flag rather than the Visible property.
			if( isHidden )
			{
				// Show the window.
				this.Show();
			}
			else
			{
				// Hide the window.
				this.Hide();
			}

			isHidden = !isHidden;
		}
        #endregion

        /// <summary>
        /// The panels are stacked, each Top taken from the previous Bottom. The height adds
        /// TopPadding, three VerticalPadding gaps and the three panel heights.
        /// </summary>
        public TurbineInstrumentWindow()
		{
			this.Name = "";
			this.Text = "Turbine";
			this.TopMost = true;
			this.ShowInTaskbar = false;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.CloseButton = true;
			this.DockPadding.Bottom = 2;
			this.DockPadding.Left = 2;
			this.DockPadding.Right = 2;
			this.DockPadding.Top = 22;

			// Initialize the name control.
			this.nameControl = new InstrumentWindowName();
			this.nameControl.Top = InstrumentWindowConstants.TopPadding;
			this.nameControl.Left = InstrumentWindowConstants.HorizontalPadding;

			// Initialize the top bar.
			this.top = new InstrumentWindowTop();
			this.top.Top = nameControl.Bottom + InstrumentWindowConstants.VerticalPadding;
			this.top.Left = InstrumentWindowConstants.HorizontalPadding;

			// Initialize the bottom bar.
			this.bottom = new InstrumentWindowBottomTurbine();
			this.bottom.Top = top.Bottom + InstrumentWindowConstants.VerticalPadding;
			this.bottom.Left = InstrumentWindowConstants.HorizontalPadding;

			// Initialize the window and make it be a certain size.
			this.Controls.Add( this.bottom );
			this.Controls.Add( this.top );
			this.Controls.Add( this.nameControl );

			this.ClientSize = new System.Drawing.Size(
				InstrumentWindowConstants.Width, 
				InstrumentWindowConstants.TopPadding 
				+ InstrumentWindowConstants.VerticalPadding * 3 + this.nameControl.Height + this.top.Height + this.bottom.Height
				);
		}

		// Data.
		private InstrumentWindowName nameControl;
		private InstrumentWindowTop top;
		private InstrumentWindowBottomTurbine bottom;
		private int screenIndex;
		/// <summary>
		/// Null until Initialize runs, which makes HandleInstrumentDataChanged a no-op.
		/// OnCurrentValueSetChanged reads it without a check.
		/// </summary>
		private TurbineProgram program;
		
		private bool isHidden;	
	}
}
