/*
 * Base for the per-instrument controllers of one position. It holds the owning PositionController
 * and the Instrument kind, and it declares the per-step value sets and the Select hook that each
 * subclass must supply. Every speed, spray, water, torque and switch operation is virtual and
 * throws NotSupportedException here, so a caller only gets a result from an operation that the
 * subclass overrides.
 */
using System;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    public abstract class InstrumentController
    {
        protected PositionController positionController;
        /// <summary>
        /// Subclasses pass this to PlaySound when a level is stepped past its end.
        /// </summary>
        protected static readonly int ERROR_SOUND_NUMBER = 5;
        /// <summary>
        /// Subclasses use this as the key into the setup's ProgramControllers to find their own
        /// programs.
        /// </summary>
        protected Instrument instrumentType;

        public Instrument InstrumentType
        {
            get
            {
                return instrumentType;
            }
        }

        public abstract CurrentValueSet CurrentValueSet { get; }

        public abstract CurrentValueSet[] CurrentValueSets { get; }

        public InstrumentController(PositionController positionController, Instrument instrumentType)
        {
            this.positionController = positionController;
            this.instrumentType = instrumentType;
        }
        
        /// <summary>
        /// Called to push the stored values of the current program step to the hardware. Subclasses
        /// with nothing to send return at once.
        /// </summary>
        public abstract void Select(int number);

        /// <summary>
        /// An unsupported operation throws instead of returning a default, so a caller must know
        /// the instrument kind before calling it.
        /// </summary>
        public virtual SpeedLevel IncreaseSpeed()
        {
            throw new NotSupportedException();
        }

        public virtual SpeedLevel DecreaseSpeed()
        {
            throw new NotSupportedException();
        }

        public virtual SprayLevel IncreaseSpray()
        {
            throw new NotSupportedException();
        }

        public virtual SprayLevel DecreaseSpray()
        {
            throw new NotSupportedException();
        }

        public virtual SprayLevel CycleSprayLevel()
        {
            throw new NotSupportedException();
        }

        public virtual SprayLevel CycleSpraySelection()
        {
            throw new NotSupportedException();
        }

        public virtual bool SwitchAutoStop()
        {
            throw new NotSupportedException();
        }
        
        public virtual bool SwitchAutoReverse()
        {
            throw new NotSupportedException();
        }

        public virtual bool SwitchAutoForward()
        {
            throw new NotSupportedException();
        }

        public virtual bool SwitchChipBlow()
        {
            throw new NotSupportedException();
        }

        public virtual int IncreaseWaterFlow()
        {
            throw new NotSupportedException();
        }

        public virtual int DecreaseWaterFlow()
        {
            throw new NotSupportedException();
        }

        public virtual double IncreaseTorque()
        {
            throw new NotSupportedException();
        }

        public virtual double DecreaseTorque()
        {
            throw new NotSupportedException();
        }
    }
}
