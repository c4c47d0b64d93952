/*
 * Shows the lamp's exposure timing in a small window that stays on top, has no taskbar entry and
 * sits at the top-right corner of a chosen screen. Initialize stores the lamp program and sets the
 * timing control's total seconds. The later handlers read that stored program, so Initialize must
 * run first. Each update sets fields on the timing control, then invalidates and updates it so it
 * repaints at once. A user close only hides the window, and OnOpenClose shows or hides it, with
 * isHidden recording which state it is in.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.UI
{
    /// <summary>
    /// Provides the informative window for presenting 
    /// the instrument parameters for the lamp in SmartLink mode.
    /// The window presents the current values and parameter names.
    /// </summary>
    public class LampInstrumentWindow : XoForm
    {
        /// <summary>
        /// Represents the elapsed time, or ordinary running time if
        /// no softstart is present.
        /// </summary>
        private InstrumentWindowTiming timing;

        /// <summary>
        /// Index into Screen.AllScreens; read it through ScreenIndex, which falls back to 0 when
        /// the index is out of range.
        /// </summary>
        private int screenIndex = 0;
        private LampProgram program;
        /// <summary>
        /// Set true by a user close or an OnOpenClose hide; OnOpenClose reads it to choose between
        /// Show and Hide.
        /// </summary>
        private bool isHidden;

        public void Initialize(LampProgram program, LampCurrentValueSet currentValueSet)
        {
            if (program == null)
            {
                Trace.Assert(false, "program cannot be null");
            }
            if (currentValueSet == null)
            {
                Trace.Assert(false, "current value set cannot be null");
            }
            this.program = program;

            timing.Softstart = program.Softstart;
            // With softstart the total covers both phases, so exposure 20 and softstart 5 give 25
            // seconds; without softstart only the exposure time counts.
            if (program.Softstart)
            {
                timing.Seconds = program.ExposureTime + program.SoftstartTime;
            }
            else
            {
                timing.Seconds = program.ExposureTime;
            }
            // Invalidate marks the control for repaint, and Update paints it right away rather
            // than waiting for the message loop.
            timing.Invalidate();
            timing.Update();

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
            // Only the softstart flag is refreshed from the stored program; the seconds keep their
            // last value.
            timing.Softstart = program.Softstart;

            timing.Invalidate();
            timing.Update();
        }

        public void HandleInstrumentPrimaryParameterChanged(int newValue)
        {
            int exposureTime = program.ExposureTime;
            int softstartTime = program.SoftstartTime;
            bool softStart = program.Softstart;

            // A value past the total time shows 0. With exposure 20 and softstart 5, a value of 25
            // shows 25 and 26 shows 0; without softstart the limit is the exposure time alone.
            if (softStart)
            {
                if (newValue > (exposureTime + softstartTime))
                {
                    timing.Seconds = 0;
                }
                else
                {
                    timing.Seconds = newValue;
                }
            }
            else
            {
                if (newValue > (exposureTime))
                {
                    timing.Seconds = 0;
                }
                else
                {
                    timing.Seconds = newValue;
                }
            }
            timing.Softstart = softStart;
            timing.Invalidate();
            timing.Update();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad, so the window is already at its corner when Load handlers
            // run.
            PositionSelf();
            base.OnLoad(e);
        }

        public int ScreenIndex
        {
            get
            {
                // The range is checked on every read because the number of attached screens can
                // change after the index was stored.
                if (screenIndex < 0 || screenIndex >= Screen.AllScreens.Length)
                {
                    screenIndex = 0;
                }
                return screenIndex;
            }
            set
            {
                // The change is judged before clamping, so an out-of-range value still repositions
                // the window even when the index stays 0.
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
            // Puts the window at the top-right of the working area, 1 pixel in: with a working
            // area whose Right is 1920 and a width of 300, Left is 1619.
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

            // A user close becomes a hide. Cancel keeps the form alive, and isHidden is set so the
            // next OnOpenClose shows it again.
            isHidden = true;
            e.Cancel = true;
            Hide();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Toggles visibility; isHidden must follow every Show and Hide made here or in OnFormClosing.
        /// </summary>
        public void OnOpenClose(object sender, EventArgs e)
        {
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
        public LampInstrumentWindow()
        {
            Name = "";

            TopMost = true;
            ShowInTaskbar = false;

            AutoScaleBaseSize = new System.Drawing.Size(5, 13);

            CloseButton = true;

            Text = "LC Lamp";

            //
            // lamptiming
            //
            timing = new InstrumentWindowTiming();
            // The timing control sits at the padding offsets, and the client height below fits its
            // height plus top and vertical padding.
            timing.Top = InstrumentWindowConstants.TopPadding;
            timing.Left = InstrumentWindowConstants.HorizontalPadding;

            //
            // LampInstrumentWindow
            //
            ClientSize = new Size(
                InstrumentWindowConstants.Width,
                           InstrumentWindowConstants.TopPadding + timing.Height + InstrumentWindowConstants.VerticalPadding);

            Controls.Add(timing);

        }
        #endregion
    }
}
