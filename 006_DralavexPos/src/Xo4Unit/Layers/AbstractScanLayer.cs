/*
 * Passes unit input, instrument, chair and operating-lamp changes from a concrete scan layer to
 * subscribers through events. Subclasses report chair and backrest state and call the protected
 * Raise methods, each of which invokes its event only when it has a subscriber. A held input gets
 * a release before any instrument state change is reported.
 */
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    public abstract class AbstractScanLayer
    {
        public abstract bool ChairMoving
        {
            get;
        }

        public abstract bool BackrestMoving
        {
            get;
        }

        public event ScanLayerInputEventHandler OnInput;
        public event InstrumentStateChangedEventHandler OnInstrumentStateChanged;

		public event ChairStateChanged OnChairStateChanged;
		public event InstrumentDataChanged OnInstrumentDataChanged;
		public event InstrumentPrimaryParameterChanged OnInstrumentPrimaryParameterChanged;
		public event InstrumentChanged OnInstrumentChanged;
		public event OPLampLuxChanged OnOPLampLuxChanged;

        /// <summary>
        /// Last input passed to OnInput that has not yet been released, or UnitInput.None when
        /// nothing is held; it changes only while OnInput has a subscriber.
        /// </summary>
        private UnitInput currentInput;

		internal abstract short ChairPosition
		{
			get;
		}

		internal abstract short BackrestPosition
		{
			get;
		}

		protected void RaiseOnChairStateChanged(bool chairMoving, bool backrestMoving)
		{
			if (OnChairStateChanged != null)
			{
				OnChairStateChanged(chairMoving, backrestMoving);
			}
		}

		protected void RaiseOnOPLampLuxChanged(OPLampLux lux)
		{
			if (OnOPLampLuxChanged != null)
			{
				OnOPLampLuxChanged(lux);
			}
		}

		protected void RaiseOnInput(UnitInput input, bool released)
		{
			if (OnInput != null)
			{
				currentInput = input;
				OnInput(input, released);

				if (released)
				{
					currentInput = UnitInput.None;
				}
			}
		}

		/// <summary>
		/// A held input is first raised again with released true, so subscribers see it end before
		/// the new instrument state; that call also sets currentInput back to None.
		/// </summary>
		protected void RaiseOnInstrumentStateChanged(InstrumentState state, int position)
		{
			if (currentInput != UnitInput.None)
			{
				RaiseOnInput(currentInput, true);
			}

			if (OnInstrumentStateChanged != null)
			{
				OnInstrumentStateChanged(state, position);
			}
		}

		protected void RaiseOnInstrumentDataChanged(InstrumentData data)
		{
			if (OnInstrumentDataChanged != null)
			{
				OnInstrumentDataChanged(data);
			}
		}

		protected void RaiseOnInstrumentPrimaryParameterChanged(int newValue)
		{
			if (OnInstrumentPrimaryParameterChanged != null)
			{
				OnInstrumentPrimaryParameterChanged(newValue);
			}
		}

		protected void RaiseOnInstrumentChanged(int position, Instrument type)
		{
			if (OnInstrumentChanged != null)
			{
				OnInstrumentChanged(position, type);
			}
		}
    }
}
