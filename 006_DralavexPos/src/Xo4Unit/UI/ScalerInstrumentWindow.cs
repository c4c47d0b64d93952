/*
 * Shows a scaler program in a topmost form with no taskbar entry: a name label, a speed panel with
 * the scaler caption, and a bottom panel of irrigation and pump boxes. Initialize writes the
 * program's power range and the irrigation chosen by the current value set, and it stores the
 * program. HandleInstrumentDataChanged then overwrites the range and irrigation with unscaled live
 * values, but only after Initialize. Closing, toggling and screen placement work as in the other
 * instrument windows.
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
	/// Summary description for ScalerInstrumentWindow.
	/// </summary>
	public class ScalerInstrumentWindow : XoForm
	{
        #region Interface
        public void Initialize( ScalerProgram program, ScalerCurrentValueSet currentValueSet )
		{
			this.program = program;

			this.nameControl.FillLabel = program.Name;
			this.nameControl.ShowFillLabel = true;
            // The pump indicator follows the program, replacing the off state set in the
            // constructor.
            this.bottom.PeristalticPumpSmallBox.Set( program.UsePeristalticPump );

            this.top.ActivationCurve = program.ActivationCurve;
			// The MinSpeed and MaxSpeed labels carry power values here. Level1 and Level2 pick
			// their own maximum, and any other level shows MaximumPowerLevel3.
			this.top.MinSpeed = program.MinimumPower.ToString();
			this.top.MaxSpeed
				=
				( currentValueSet.CurrentSpeedLevel == SpeedLevel.Level1 )
				?
				program.MaximumPowerLevel1.ToString()
				:
				( currentValueSet.CurrentSpeedLevel == SpeedLevel.Level2 )
				?
				program.MaximumPowerLevel2.ToString()
				:
				program.MaximumPowerLevel3.ToString();
			
			this.top.Invalidate();
			this.top.Update();
			
			// The selection decides only whether irrigation is zero. The value then comes from
			// CurrentSprayLevel: Level1 or Level2 pick their entry, and any other level picks
			// IrrigationLevel3.
			if( currentValueSet.CurrentSpraySelect == SprayLevel.Off
				||
				currentValueSet.CurrentSpraySelect == SprayLevel.Invalid )
			{
				this.bottom.IrrigationSmallBox.Set( "0" );
			}
			else
			{
				this.bottom.IrrigationSmallBox.Set( 
					( currentValueSet.CurrentSprayLevel == SprayLevel.Level1 )
					?
					program.IrrigationLevel1.ToString()
					:
					( currentValueSet.CurrentSprayLevel == SprayLevel.Level2 )
					?
					program.IrrigationLevel2.ToString()
					:
					program.IrrigationLevel3.ToString()
					);
			}

			this.bottom.Invalidate();
			this.bottom.Update();
		}

		/// <summary>
		/// Returns until Initialize has stored a program. Live values are shown as given, with no
		/// scaling, and the pump indicator is left unchanged.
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

			this.bottom.IrrigationSmallBox.Set( data.CurrentWaterLevel.ToString() );
			this.bottom.Invalidate();
			this.bottom.Update();
		}
        #endregion

        #region Events
        protected override void OnLoad( EventArgs e )
		{
			PositionSelf();

			base.OnLoad( e );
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
		/// A user's close is cancelled and the window hidden so it can be reopened later. isHidden is set
		/// to keep OnOpenClose in step.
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
			// Here the form is hidden before base.OnFormClosing raises FormClosing, so subscribers
			// run with it already hidden and Cancel already true.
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
        /// The form is built from three stacked panels, so the height uses three VerticalPadding
        /// gaps: two between panels and one below the last.
        /// </summary>
        public ScalerInstrumentWindow()
		{
			this.Name = "";
			this.Text = "Scaler";
			this.TopMost = true;
			this.ShowInTaskbar = false;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.CloseButton = true;
			this.DockPadding.Bottom = 2;
			this.DockPadding.Left = 2;
			this.DockPadding.Right = 2;
			this.DockPadding.Top = 22;

			this.nameControl = new InstrumentWindowName();
			this.nameControl.Left = InstrumentWindowConstants.HorizontalPadding;
			this.nameControl.Top = InstrumentWindowConstants.TopPadding;

			this.top = new InstrumentWindowTop();
			// The scaler caption is applied to the shared top panel before it is placed.
			this.top.UseScalerCaption();
			this.top.Left = InstrumentWindowConstants.HorizontalPadding;
			this.top.Top = nameControl.Bottom + InstrumentWindowConstants.VerticalPadding;

			this.bottom = new InstrumentWindowBottomScaler();
			this.bottom.Left = InstrumentWindowConstants.HorizontalPadding;
			this.bottom.Top = top.Bottom + InstrumentWindowConstants.VerticalPadding;
            // The pump indicator shows off until Initialize sets it from the program.
            this.bottom.PeristalticPumpSmallBox.Set( false );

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
		private InstrumentWindowBottomScaler bottom;
		private int screenIndex;
		/// <summary>
		/// Null until Initialize runs, which makes HandleInstrumentDataChanged a no-op.
		/// </summary>
		private ScalerProgram program;
		private bool isHidden;
	}
}
