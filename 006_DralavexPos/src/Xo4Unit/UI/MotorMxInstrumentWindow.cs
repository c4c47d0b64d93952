/*
 * Shows an Mx micromotor program's settings in a window that stays on top. The window stacks four
 * child controls: a name header, a speed row, a contra-angle section and a box for torque, water,
 * air, drill and the Mx mode. Initialize fills every section from the program and a current value
 * set and stores the program for HandleInstrumentDataChanged. Speeds and torque are scaled by the
 * contra-angle's combined gear ratio. The window sits at the top-right of a selectable screen, and
 * a user close only hides it so OnOpenClose can show it again.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Application.UI;

namespace Dralavex.Pos.Xo4Unit.UI
{
    /// <summary>
    /// Provides the informative window for presenting 
    /// the instrument parameters for the Mx motor in SmartLink mode.
    /// The window presents the current values and parameter names.
    /// </summary>
    public class MotorMxInstrumentWindow : XoForm
    {
        /// <summary>
        /// Represents the name, for example a micromotor name such as 'Mx01',
        /// or a treatment name such as 'Professional cleaning'
        /// </summary>
        private InstrumentWindowName nameControl;

        /// <summary>
        /// Represents the speed setting
        /// </summary>
        private InstrumentWindowTop top;

        /// <summary>
        /// Contains the contraangle name and gear ratio.
        /// </summary>
        private InstrumentWindowMiddle middle;

        /// <summary>
        /// Specifices all other information like torque, water, air and so on.
        /// </summary>
        private InstrumentWindowBottomMotor bottom;

        /// <summary>
        /// Index into Screen.AllScreens; read it through ScreenIndex so an out-of-range value falls
        /// back to 0.
        /// </summary>
        private int screenIndex = 0;
        private MotorMxProgram program;
        /// <summary>
        /// Read only in Initialize; set it beforehand for the header to show the treatment.
        /// </summary>
        private TreatmentBase treatment;
        /// <summary>
        /// Set true by a user close or an OnOpenClose hide; OnOpenClose reads it to choose between
        /// Show and Hide.
        /// </summary>
        private bool isHidden;

        public TreatmentBase Treatment
        {
            get { return treatment; }
            set { treatment = value; }
        }

        public void Initialize(MotorMxProgram program, MotorMxCurrentValueSet currentValueSet)
        {
            // Trace.Assert reports a failure when program is null; currentValueSet must also be
            // non-null, since its members are read below.
            Trace.Assert(program != null, "Invalid program, null not allowed");

            this.program = program;

            #region Top
            // With a treatment, the header shows the treatment name over the program's long name;
            // otherwise only the program's short name fills it.
            if (treatment != null)
            {
                nameControl.TopLabel = treatment.Name;
                nameControl.BottomLabel = program.LongName;
                nameControl.ShowFillLabel = false;
            }
            else
            {
                nameControl.FillLabel = program.Name;
                nameControl.ShowFillLabel = true;
            }
            #endregion Top

            #region middle Micromotor
            middle.Manufacturer = program.ContraAngle.Manufacturer;
            middle.GearRatio = program.ContraAngle.GearRatio.ToString();
            middle.Name = program.ContraAngle.Name;
            middle.HeadGearRatio = program.ContraAngle.HeadGearRatio.ToString();
            middle.HeadName = program.ContraAngle.HeadName;
            // The drill and pump boxes belong to the bottom section but are filled here, before
            // the bottom repaint.
            bottom.DrillSmallBox.Set(program.DrillName);
            bottom.PeristalticPumpSmallBox.Set(program.UsePeristalticPump);
            middle.Invalidate();
            middle.Update();
            #endregion middle Micromotor

            #region bottom
            int minimumSpeed = program.MinimumSpeed;
            int maximumSpeed;

            // Speed level 1 to 3 selects the programmed maximum; any other level falls back to
            // level 1.
            switch (currentValueSet.CurrentSpeedLevel)
            {
                case SpeedLevel.Level1:
                    maximumSpeed = program.MaximumSpeedLevel1;
                    break;
                case SpeedLevel.Level2:
                    maximumSpeed = program.MaximumSpeedLevel2;
                    break;
                case SpeedLevel.Level3:
                    maximumSpeed = program.MaximumSpeedLevel3;
                    break;
                default:
                    maximumSpeed = program.MaximumSpeedLevel1;
                    break;
            }

            // Multiplies both gear stages, each as Value2 over Value1. Value1 1 and Value2 5 with
            // a head of 1 over 1 give a ratio of 5, so a maximum of 6000 becomes 30000 before
            // SpeedConstants.Speed.
            double gearRatio = ((program.ContraAngle.GearRatio.Value2 * program.ContraAngle.HeadGearRatio.Value2) /
                (program.ContraAngle.GearRatio.Value1 * program.ContraAngle.HeadGearRatio.Value1));
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
            // neighbour.
            maximumSpeed = Convert.ToInt32(maximumSpeed * gearRatio);
            maximumSpeed = SpeedConstants.Speed(maximumSpeed);

            minimumSpeed = Convert.ToInt32(minimumSpeed * gearRatio);
            minimumSpeed = SpeedConstants.Speed(minimumSpeed);

            top.ActivationCurve = program.ActivationCurve;
            top.MinSpeed = minimumSpeed.ToString();
            top.MaxSpeed = maximumSpeed.ToString();

            top.Invalidate();
            top.Update();

            if (program.TorqueLimited)
            {
                // Torque divided by the ratio and scaled by efficiency: 40 / 5 * 0.9 = 7.2, shown
                // as "7.2".
                double torque = program.Torque / gearRatio * (program.ContraAngle.Efficiency / 100.0);
                bottom.TorqueSmallBox.SetAsNcm(torque.ToString("0.#"));
            }
            else
            {
                bottom.TorqueSmallBox.SetAsNotSpecified();
            }

            // Water shows 0 when the spray selection is Lamp or Off. Otherwise level One or Two
            // picks its programmed value, and anything else uses level 3.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.Lamp ||
                currentValueSet.CurrentSpraySelect == SprayLevel.Off)
            {
                bottom.WaterSmallBox.Set("0");
            }
            else
            {
                switch (currentValueSet.CurrentSprayLevel)
                {
                    case SprayLevel.One:
                        bottom.WaterSmallBox.Set(program.SprayWaterLevel1.ToString());
                        break;
                    case SprayLevel.Two:
                        bottom.WaterSmallBox.Set(program.SprayWaterLevel2.ToString());
                        break;
                    default:
                        bottom.WaterSmallBox.Set(program.SprayWaterLevel3.ToString());
                        break;
                }
            }

            // Air shows 0 for any lamp spray level, tested on CurrentSprayLevel rather than the
            // spray selection.
            if (currentValueSet.CurrentSprayLevel == SprayLevel.Lamp ||
                currentValueSet.CurrentSprayLevel == SprayLevel.Lamp1 ||
                currentValueSet.CurrentSprayLevel == SprayLevel.Lamp2 ||
                currentValueSet.CurrentSprayLevel == SprayLevel.Lamp3)
            {
                bottom.AirSmallBox.Set("0");
            }
            else
            {
                bottom.AirSmallBox.Set(program.SprayAir.ToString());
            }

            // The feature box follows the Mx mode: reverse and forward show their auto modes, and
            // normal shows normal. Any other mode leaves the box as it was.
            switch (currentValueSet.CurrentMode)
            {
                case MotorMxMode.Reverse:
                    bottom.TorqueFeatureSmallBox.Set(AutoModeStatusEnum.AutoReverseEnabled);
                    break;
                case MotorMxMode.Forward:
                    bottom.TorqueFeatureSmallBox.Set(AutoModeStatusEnum.AutoForwardEnabled);
                    break;
                case MotorMxMode.Normal:
                    bottom.TorqueFeatureSmallBox.Set(AutoModeStatusEnum.Normal);
                    break;
            }

            bottom.Invalidate();
            bottom.Update();
            #endregion bottom
        }

        /// <summary>
        /// Changes the data shown by the window.
        /// </summary>
        /// <param name="data"></param>
        public void HandleInstrumentDataChanged(InstrumentData data)
        {
            if (program == null)
            {
                return;
            }
            // The ratio is computed again from the stored program, so it always matches the
            // contra-angle passed to the last Initialize.
            double gearRatio = ((program.ContraAngle.GearRatio.Value2 * program.ContraAngle.HeadGearRatio.Value2) /
                (program.ContraAngle.GearRatio.Value1 * program.ContraAngle.HeadGearRatio.Value1));

            // Instrument speed levels are multiplied by 10 and then scaled: a maximum level of 600
            // with ratio 5 gives 6000, then 30000.
            int minSpeedLevel = data.CurrentMinSpeedLevel * 10;
            minSpeedLevel = Convert.ToInt32(minSpeedLevel * gearRatio);
            minSpeedLevel = SpeedConstants.Speed(minSpeedLevel);

            int maxSpeedLevel = data.CurrentMaxSpeedLevel * 10;
            maxSpeedLevel = Convert.ToInt32(maxSpeedLevel * gearRatio);
            maxSpeedLevel = SpeedConstants.Speed(maxSpeedLevel);

            top.MaxSpeed = maxSpeedLevel.ToString();
            top.MinSpeed = minSpeedLevel.ToString();

            top.Invalidate();
            top.Update();

            // Air and water are shown straight from the instrument data and replace the
            // program-derived values.
            bottom.AirSmallBox.Set(data.CurrentAirLevel.ToString());

            bottom.WaterSmallBox.Set(data.CurrentWaterLevel.ToString());

            // MaxTorque is the sentinel for a torque that is not limited.
            if (data.TorqueLevel == TorqueConstants.MaxTorque)
            {
                bottom.TorqueSmallBox.SetAsNotSpecified();
            }
            else
            {
                // A level of 1500 becomes 15.0; with ratio 5 and efficiency 80 it becomes 2.4.
                // LevelPointer then turns this into an index, and the LEVELS entry at that index
                // replaces the value.
                double torqueLevel = (data.TorqueLevel / 100.0);

                torqueLevel = torqueLevel / gearRatio * (program.ContraAngle.Efficiency / 100.0);

                int torquePointer = TorqueConstants.LevelPointer(torqueLevel);
                torqueLevel = TorqueConstants.LEVELS[torquePointer];

                // Values under 5 keep one optional decimal; larger values are shown as whole
                // numbers.
                if (torqueLevel < 5)
                {
                    bottom.TorqueSmallBox.SetAsNcm(torqueLevel.ToString("0.#"));

                }
                else
                {
                    bottom.TorqueSmallBox.SetAsNcm(torqueLevel.ToString("#"));
                }
            }
            bottom.Invalidate();
            bottom.Update();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad, so the window is in place when Load handlers run.
            PositionSelf();
            base.OnLoad(e);
        }

        public int ScreenIndex
        {
            get
            {
                // The range is checked on every read because the number of screens can change
                // after the index was stored.
                if (screenIndex < 0 || screenIndex >= Screen.AllScreens.Length)
                {
                    screenIndex = 0;
                }
                return screenIndex;
            }
            set
            {
                // The change is judged before clamping, so an out-of-range value repositions the
                // window even when the index stays 0.
                bool changed = (value != screenIndex);
                if (value < 0 || value >= Screen.AllScreens.Length)
                {
                    screenIndex = 0;
                }
                else
                {
                    screenIndex = value;
                }

                if (changed)
                {
                    PositionSelf();
                }
            }
        }

        private void PositionSelf()
        {
            // Top-right of the working area with a 1-pixel inset: a Right of 1920 and a width of
            // 300 give a Left of 1619.
            Left = Screen.AllScreens[ScreenIndex].WorkingArea.Right - Width - 1;
            Top = Screen.AllScreens[ScreenIndex].WorkingArea.Top + 1;
        }

        public void MakeTransparent()
        {
            Opacity = 0.5;
        }

        public void MakeSolid()
        {
            Opacity = 1.0;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // An application exit or a system shut down closes the window.
            if (e.CloseReason != CloseReason.UserClosing)
            {
                base.OnFormClosing(e);
                return;
            }

            // A user close becomes a hide: Cancel keeps the form alive, and isHidden makes the
            // next OnOpenClose show it.
            isHidden = true;
            e.Cancel = true;
            base.OnFormClosing(e);
            Hide();
        }

        public void OnOpenClose(object sender, EventArgs e)
        {
            // The flag flips after each call, so it matches the window only if its Show and Hide
            // calls go through here or OnFormClosing.
            if (isHidden)
            {
                Show();
            }
            else
            {
                Hide();
            }
            isHidden = !isHidden;
        }

        #region Constructor
        public MotorMxInstrumentWindow()
        {
            Name = "";

            TopMost = true;
            ShowInTaskbar = false;

            AutoScaleBaseSize = new System.Drawing.Size(5, 13);

            CloseButton = true;

            DockPadding.Bottom = 2;
            DockPadding.Left = 2;
            DockPadding.Right = 2;
            DockPadding.Top = 22;

            Text = "Micro motor (MX)";

            // Layout is held until ResumeLayout at the end, so the placements and client size
            // below are applied in one pass.
            SuspendLayout();


            this.BackgroundImage = EmbeddedGraphics.GetSkinImage("instrument-window-background-motor.png");


            //
            // instrumentwindowname
            //
            nameControl = new InstrumentWindowName();
            // Each section is placed at the previous section's Bottom plus VerticalPadding, so
            // they must be created in this order.
            nameControl.Location = new System.Drawing.Point(
                InstrumentWindowConstants.HorizontalPadding,
                InstrumentWindowConstants.TopPadding);

            //
            // instrumentwindowtop
            //
            top = new InstrumentWindowTop();
            top.Location = new System.Drawing.Point(
                InstrumentWindowConstants.HorizontalPadding,
                nameControl.Bottom + InstrumentWindowConstants.VerticalPadding);

            //
            // instrumentwindowmiddle
            //
            middle = new InstrumentWindowMiddle();
            middle.Location = new System.Drawing.Point(
                InstrumentWindowConstants.HorizontalPadding,
                top.Bottom + InstrumentWindowConstants.VerticalPadding);

            //
            // instrumentwindowbottom
            //
            bottom = new InstrumentWindowBottomMotor();
            bottom.Location = new System.Drawing.Point(
                InstrumentWindowConstants.HorizontalPadding,
                middle.Bottom + InstrumentWindowConstants.VerticalPadding);

            //
            // MicromotorInstrumentWindow
            //
            Controls.Add(nameControl);
            Controls.Add(middle);
            Controls.Add(top);
            Controls.Add(bottom);

            // The height adds the top padding, four vertical paddings and the four section
            // heights.
            ClientSize = new Size(
                InstrumentWindowConstants.Width,
                 InstrumentWindowConstants.TopPadding +
                            (InstrumentWindowConstants.VerticalPadding * 4) +
                             nameControl.Height +
                             top.Height +
                             middle.Height +
                             bottom.Height);
            ResumeLayout();

        }

        #endregion
    }
}
