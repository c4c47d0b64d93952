/*
 * Shows an osseo-motor program in a topmost form with no taskbar entry, built from four stacked
 * panels: name, speed range and activation curve, contra-angle details, and drill, torque, water
 * and pump boxes. Initialize fills every panel from a program and the current value set, and it
 * keeps the program. HandleInstrumentDataChanged then overwrites the speeds, water and torque with
 * live instrument data, and it does nothing until Initialize has stored a program. Speeds and
 * torque pass through both of the contra-angle's gear ratios. A user's close hides the form,
 * OnOpenClose toggles it, and ScreenIndex places it at the top-right of a screen.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Dralavex.Pos.UserInterface.Common;

using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.UI
{
	/// <summary>
	/// Summary description for OsseoMotorInstrumentWindow.
	/// </summary>
	public class OsseoMotorInstrumentWindow : XoForm
	{
        #region Read / Write
        /// <summary>
        /// Read only inside Initialize, so a treatment set later changes no label until Initialize
        /// runs again.
        /// </summary>
        public TreatmentBase Treatment
        {
            get
            {
                return this.treatment;
            }

            set
            {
                this.treatment = value;
            }
        }
        #endregion

        #region Interface
        public void Initialize( OsseoMotorProgram program, OsseoMotorCurrentValueSet currentValueSet )
		{
			// The asserts only report the problem and do not leave the method, so the code below
			// still runs with the null value.
			if( program == null )
			{
				Trace.Assert( false, "program cannot be null" );
			}

			if( currentValueSet == null )
			{
				Trace.Assert( false, "current value set cannot be null" );
			}

			this.program = program;

			// With a treatment, the top label shows the treatment name over the program's long
			// name. Without one, a single fill label shows LongName, or Name when LongName is null
			// or empty.
			if( this.treatment != null )
			{
				this.nameControl.TopLabel = this.treatment.Name;
				this.nameControl.BottomLabel = program.LongName;
				this.nameControl.ShowFillLabel = false;
			}
			else
			{
				if( program.LongName == null || program.LongName == "" )
				{
					this.nameControl.FillLabel = program.Name;
				}
				else
				{
					this.nameControl.FillLabel = program.LongName;
				}

				this.nameControl.ShowFillLabel = true;
			}

			// The contra-angle is required, because every speed and torque value below reads its
			// gear ratios and efficiency.
			if( program.ContraAngle == null )
			{
				throw new NullReferenceException();
			}

			// A null text field is shown as an empty string in the middle panel.
			if( program.ContraAngle.Manufacturer == null )
			{
				this.middle.Manufacturer = "";
			}
			else
			{
				this.middle.Manufacturer = program.ContraAngle.Manufacturer;
			}

			this.middle.GearRatio = program.ContraAngle.GearRatio.ToString();

			if( program.ContraAngle.Name == null )
			{
				this.middle.Name = "";
			}
			else
			{
				this.middle.Name = program.ContraAngle.Name;
			}

			this.middle.HeadGearRatio = program.ContraAngle.HeadGearRatio.ToString();

			if( program.ContraAngle.HeadName == null )
			{
				this.middle.HeadName = "";
			}
			else
			{
				this.middle.HeadName = program.ContraAngle.HeadName;
			}

			// Invalidate followed by Update repaints the panel at once instead of waiting for the
			// message loop. The same pair is used for each panel below.
			this.middle.Invalidate();
			this.middle.Update();

			// Now, put the other items in.
			// Get the minimum speed in RPM.
			int minSpeed = program.MinimumSpeed;
			// The minimum speed goes through the head gear ratio, then the gear ratio, then
			// SpeedConstants.Speed. The maximum speed and HandleInstrumentDataChanged use the same
			// chain.
			minSpeed = program.ContraAngle.HeadGearRatio.ToGearedValue( minSpeed );
			minSpeed = program.ContraAngle.GearRatio.ToGearedValue( minSpeed );
			minSpeed = SpeedConstants.Speed( minSpeed );

			// Level1 is the default. Level2 or Level3 replaces it, and any other level keeps the
			// Level1 maximum.
			int maxSpeed = program.MaximumSpeedLevel1;
			if( currentValueSet.CurrentSpeedLevel == SpeedLevel.Level2 )
			{
				maxSpeed = program.MaximumSpeedLevel2;
			}

			if( currentValueSet.CurrentSpeedLevel == SpeedLevel.Level3 )
			{
				maxSpeed = program.MaximumSpeedLevel3;
			}

			maxSpeed = program.ContraAngle.HeadGearRatio.ToGearedValue( maxSpeed );
			maxSpeed = program.ContraAngle.GearRatio.ToGearedValue( maxSpeed );
			maxSpeed = SpeedConstants.Speed( maxSpeed );

			// With NiTiSafe enabled, the top panel gets no activation curve, MinSpeed or MaxSpeed
			// from this method, so minSpeed and maxSpeed go unused. A mode other than AutoStop or
			// AutoReverse throws NotSupportedException.
			if( program.NiTiSafeEnabled )
			{
				this.top.ShowNitiSafe( true );
				switch( program.NiTiSafeMode )
				{
					case NitiSafeMode.AutoStop:
						this.bottom.TorqueFeatureSmallBox.Set( AutoModeStatusEnum.AutoStopEnabled );
						break;

					case NitiSafeMode.AutoReverse:
						this.bottom.TorqueFeatureSmallBox.Set( AutoModeStatusEnum.AutoReverseEnabled );
						break;

					default:
						throw new NotSupportedException();
				}
			}
			else
			{
				this.top.ShowNitiSafe( false );
				this.bottom.TorqueFeatureSmallBox.Set( AutoModeStatusEnum.Normal );
				this.top.ActivationCurve = program.ActivationCurve;
				this.top.MinSpeed = minSpeed.ToString();
				this.top.MaxSpeed = maxSpeed.ToString();
			}

			this.top.Invalidate();
			this.top.Update();

			this.bottom.DrillSmallBox.Set( program.DrillName );

			// Torque.
			double gearRatio = 
				program.ContraAngle.GearRatio.Value2
				*
				program.ContraAngle.HeadGearRatio.Value2
				/
				(
					program.ContraAngle.GearRatio.Value1
					*
					program.ContraAngle.HeadGearRatio.Value1
				);
			// gearRatio is (GearRatio.Value2 × HeadGearRatio.Value2) / (GearRatio.Value1 ×
			// HeadGearRatio.Value1). For example, ratios 4/1 and 1/1 give 4.
			if( program.TorqueLimited )
			{
				// The program torque is divided by gearRatio and scaled by Efficiency as a
				// percentage. For example, 40 / 4 × 0.90 = 9, which is shown as 9 Ncm with default
				// formatting.
				double torque = program.Torque / gearRatio * ( program.ContraAngle.Efficiency / 100.0 );
				this.bottom.TorqueSmallBox.SetAsNcm( torque.ToString() );
			}
			else
			{
				this.bottom.TorqueSmallBox.SetAsNotSpecified();
			}

			// Water.
			if( currentValueSet.CurrentSpraySelect == SprayLevel.Off
				||
				currentValueSet.CurrentSpraySelect == SprayLevel.Invalid )
			{
				// A spray selection of Off or Invalid shows no water and turns the pump indicator
				// off.
				this.bottom.WaterSmallBox.Set( "0" );
				this.bottom.PeristalticPumpSmallBox.Set( false );
			}
			else
			{
				// The selection names the level directly or as Spray25 + (level - 1); any other
				// selection uses level 1.
				this.bottom.WaterSmallBox.Set(
					( currentValueSet.CurrentSpraySelect == SprayLevel.Level2 || currentValueSet.CurrentSpraySelect == SprayLevel.Spray55 )
					?
					program.SprayWaterLevel2.ToString()
					:
					( currentValueSet.CurrentSpraySelect == SprayLevel.High || currentValueSet.CurrentSpraySelect == SprayLevel.Spray75 )
					?
					program.SprayWaterLevel3.ToString()
					:
					program.SprayWaterLevel1.ToString()
					);
				// The pump indicator is on for every selection other than Off or Invalid.
				this.bottom.PeristalticPumpSmallBox.Set( true );
			}

			this.bottom.Invalidate();
			this.bottom.Update();
		}

		/// <summary>
		/// Returns early until Initialize has stored a program. Unlike Initialize, it writes
		/// MinSpeed and MaxSpeed even when NiTiSafe is enabled.
		/// </summary>
		public void HandleInstrumentDataChanged( InstrumentData data )
		{
			if( this.program == null )
			{
				return;
			}

			// Live speed levels are multiplied by 10 before the gear chain, so a level of 120
			// enters the chain as 1200.
			int minSpeed = data.CurrentMinSpeedLevel * 10;
			minSpeed = program.ContraAngle.HeadGearRatio.ToGearedValue( minSpeed );
			minSpeed = program.ContraAngle.GearRatio.ToGearedValue( minSpeed );
			minSpeed = SpeedConstants.Speed( minSpeed );

			int maxSpeed = data.CurrentMaxSpeedLevel * 10;
			maxSpeed = program.ContraAngle.HeadGearRatio.ToGearedValue( maxSpeed );
			maxSpeed = program.ContraAngle.GearRatio.ToGearedValue( maxSpeed );
			maxSpeed = SpeedConstants.Speed( maxSpeed );

			this.top.MaxSpeed = maxSpeed.ToString();
			this.top.MinSpeed = minSpeed.ToString();
			this.top.Invalidate();
			this.top.Update();

			// The live water level is shown as given, and the pump indicator is left unchanged.
			this.bottom.WaterSmallBox.Set( data.CurrentWaterLevel.ToString() );

			// A TorqueLevel equal to TorqueConstants.MaxTorque is shown as not specified.
			if( data.TorqueLevel == TorqueConstants.MaxTorque )
			{
				this.bottom.TorqueSmallBox.SetAsNotSpecified();
			}
			else
			{
				// TorqueLevel is divided by 100 and then uses the same gear and efficiency formula
				// as Initialize. For example, 3600 gives 36, and 36 / 4 × 0.80 = 7.2.
				double torque = data.TorqueLevel / 100.0;
				double gearRatio = 
					program.ContraAngle.GearRatio.Value2
					*
					program.ContraAngle.HeadGearRatio.Value2
					/
					(
						program.ContraAngle.GearRatio.Value1
						*
						program.ContraAngle.HeadGearRatio.Value1
					);
				torque = torque / gearRatio * ( program.ContraAngle.Efficiency / 100.0 );

				// The computed torque is replaced by an entry of TorqueConstants.LEVELS, so the
				// displayed value always comes from that table.
				int torquePointer = TorqueConstants.LevelPointer( torque );
				torque = TorqueConstants.LEVELS[torquePointer];

				// Values below 5 keep at most one decimal with "0.#", so 2.5 shows as "2.5" and
				// 3.0 shows as "3". Larger values use "#", so 7.0 shows as "7".
				if( torque < 5.0 )
				{
					this.bottom.TorqueSmallBox.SetAsNcm( torque.ToString( "0.#" ) );
				}
				else
				{
					this.bottom.TorqueSmallBox.SetAsNcm( torque.ToString( "#" ) );
				}
			}

			this.bottom.Invalidate();
			this.bottom.Update();
		}
        #endregion

        #region Events
        /// <summary>
        /// The form is positioned before base.OnLoad raises Load, so Load handlers already see the
        /// final position.
        /// </summary>
        protected override void OnLoad( EventArgs e )
		{
			PositionSelf();

			base.OnLoad( e );
		}
      #endregion

        #region Properties
        /// <summary>
        /// The getter resets an index outside the current screen list to 0 and stores it, which
        /// covers a screen removed since the index was set. The setter also maps an invalid value
        /// to 0. It repositions the form only when the raw value differs from the stored one.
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
		/// Aligns the right edge with the working area's right edge and sets the top one pixel
		/// below the working area's top. It uses ScreenIndex, so the range check applies.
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
		/// A user's close is cancelled and the window is hidden instead, so it can be shown again
		/// with its state intact.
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
			// Cancel is set before base.OnFormClosing raises FormClosing, so subscribers see the
			// close already cancelled. The form is hidden afterwards.
			e.Cancel = true;
			base.OnFormClosing(e);
			
			this.Hide();
		}

		/// <summary>
		/// Toggles visibility. It relies on isHidden staying in step with Show and Hide made only
		/// through this method and OnFormClosing.
		/// </summary>
		public void OnOpenClose( object sender, EventArgs e )
		{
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

			// The flag flips after Show or Hide, so it describes the state just reached.
			isHidden = !isHidden;
		}
        #endregion

        /// <summary>
        /// Each panel's Top comes from the previous panel's Bottom, so the panels must be created
        /// in this order.
        /// </summary>
        public OsseoMotorInstrumentWindow()
		{
			this.Name = "";
			this.TopMost = true;
			this.ShowInTaskbar = false;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.CloseButton = true;
			this.Text = "XO Osseo";

			this.nameControl = new InstrumentWindowName();
			this.nameControl.Left = InstrumentWindowConstants.HorizontalPadding;
			this.nameControl.Top = InstrumentWindowConstants.TopPadding;

			this.top = new InstrumentWindowTop();
			this.top.Left = InstrumentWindowConstants.HorizontalPadding;
			this.top.Top = nameControl.Bottom + InstrumentWindowConstants.VerticalPadding;

			this.middle = new InstrumentWindowMiddle();
			this.middle.Left = InstrumentWindowConstants.HorizontalPadding;
			this.middle.Top = top.Bottom + InstrumentWindowConstants.VerticalPadding;

			this.bottom = new InstrumentWindowBottomOsseoMotor();
			this.bottom.Left = InstrumentWindowConstants.HorizontalPadding;
			this.bottom.Top = middle.Bottom + InstrumentWindowConstants.VerticalPadding;

			this.Controls.Add( this.bottom );
			this.Controls.Add( this.middle );
			this.Controls.Add( this.top );
			this.Controls.Add( this.nameControl );

			// The height is TopPadding plus four VerticalPadding gaps (three between panels and
			// one below the last) plus the four panel heights.
			this.ClientSize = new System.Drawing.Size(
				InstrumentWindowConstants.Width, 
				InstrumentWindowConstants.TopPadding 
				+ InstrumentWindowConstants.VerticalPadding * 4 + this.nameControl.Height + this.top.Height + this.middle.Height + this.bottom.Height
				);
		}

		// Data.
		private InstrumentWindowName nameControl;
		private InstrumentWindowTop top;
		private InstrumentWindowMiddle middle;
		private InstrumentWindowBottomOsseoMotor bottom;
		/// <summary>
		/// Defaults to 0, the first screen.
		/// </summary>
		private int screenIndex;
		private TreatmentBase treatment;
		/// <summary>
		/// Null until Initialize runs, which makes HandleInstrumentDataChanged a no-op.
		/// </summary>
		private OsseoMotorProgram program;
		
		/// <summary>
		/// Starts false, so the first OnOpenClose call hides the form.
		/// </summary>
		private bool isHidden;
	}
}
