/*
 * Holds the plug-in's tunable motion values. Each setter ignores values outside its Min and Max
 * constants. A read-only Velocity is recomputed from BaseVelocity, BaseMultiplier and UpdateTick
 * whenever one of them changes. The class is marked Serializable so FootMousePlugIn can store it
 * as configuration bytes.
 */
using System;

namespace Dralavex.Pos.PlugIns.FootMouse
{
    [Serializable()]
    public class Settings : ICloneable
    {
        #region Constants

        public const double BaseVelocityMin = 0;
        public const double BaseVelocityMax = 100;

        public const double BaseMultiplierMin = 0;
        public const double BaseMultiplierMax = 10;

        public const int UpdateTickMin=1;
        public const int UpdateTickMax = 1000;

        private const int VelocityMin = 1;

        public const int MotionDelayMin = 1;
        public const int MotionDelayMax = 1000;
        #endregion

        #region Members
        private double dBaseVelocity;
        private double dBaseMultiplier;
        private int iUpdateTick;

        /// <summary>
        /// Starts at VelocityMin and changes only through UpdateVelocity or Clone, since the
        /// property has no setter.
        /// </summary>
        private int iVelocity = VelocityMin; // Velocity has only a default value and is read only
        /// <summary>
        /// Defaults to 250 and, unlike the three inputs above, plays no part in Velocity.
        /// </summary>
        private int iMotionDelay = 250;
        #endregion

        #region Properties

        public double BaseVelocity
        {
            get { return dBaseVelocity; }
            set 
            {
                // An out-of-range value is dropped without an exception, keeping the previous
                // value and velocity; the other setters behave the same way.
                if ((value >= BaseVelocityMin) && (value <= BaseVelocityMax))
                {
                    dBaseVelocity = value;
                    UpdateVelocity();
                }
            }
        }
        public double BaseMultiplier
        {
            get { return dBaseMultiplier; }
            set 
            {
                if ((value >= BaseMultiplierMin) && (value <= BaseMultiplierMax))
                {
                    dBaseMultiplier = value;
                    UpdateVelocity();
                }
            }
        }

        public int UpdateTick
        {
            get { return iUpdateTick; }
            set 
            {
                if ((value >= UpdateTickMin) && (value <=UpdateTickMax))
                {
                    iUpdateTick = value;
                    UpdateVelocity();
                }
            }
        }

        public int Velocity
        {
            get { return iVelocity; }
        }

        public int MotionDelay
        {
            get { return iMotionDelay; }
            set 
            {
                if ((value >= MotionDelayMin) && (value <= MotionDelayMax))
                {
                    iMotionDelay = value;
                }
            }
        }
        
        #endregion

        #region Methods

        private void UpdateVelocity()
        {
            try
            {
                // The 1000.0 literal forces floating-point division, so a tick of 25 becomes 0.025
                // rather than the integer result 0.
                double dUpdateTick = iUpdateTick / 1000.0;
                // With the defaults, 20 * 1.0 / 0.025 gives 800. At the extremes, 100 * 10 / 0.001
                // gives 1,000,000, which still fits an int. The cast truncates toward zero.
                iVelocity = (int)(dBaseVelocity * dBaseMultiplier / dUpdateTick);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                iVelocity = VelocityMin;
            }
            // Floors the result at 1; for example, a BaseVelocity of 0 gives 0, which is raised to
            // 1.
            if (iVelocity < VelocityMin) iVelocity = VelocityMin;
        }


        #endregion
        #region Constructor

        public Settings()
        {
            dBaseMultiplier = 1.0;
            dBaseVelocity = 20.0;
            iUpdateTick = 25;
            UpdateVelocity();
        }

        public Settings(SettingsStandard type) : this()
        {
            switch (type)
            {
                case SettingsStandard.Standard:
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Fields are copied directly, skipping the setters' range checks and UpdateVelocity, so
        /// the clone keeps the copied velocity instead of recomputing it.
        /// </summary>
        public object Clone()
        {
            Settings value = new Settings();
            value.dBaseMultiplier = this.dBaseMultiplier;
            value.dBaseVelocity = this.dBaseVelocity;
            value.iUpdateTick = this.iUpdateTick;
            value.iVelocity = this.iVelocity;
            value.iMotionDelay = this.iMotionDelay;         
            return value;
        }

        #endregion
    }
}
