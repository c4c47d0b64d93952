/*
 * Sixteen offsets of instrument settings in the unit data, all even from 0 to 30, so consecutive
 * settings sit two apart.
 */
namespace Dralavex.Pos.Xo4Unit.Layers
{
    /// <summary>
    /// Positions of the instrument settings in the unit data.
    /// </summary>
    public enum DataPosition
    {
        MAX_SPEED = 0,
        MED_SPEED = 2,
        MIN_SPEED = 4,
        MAX_SPRAY = 6,
        MED_SPRAY = 8,
        MIN_SPRAY = 10,
        AIR = 12,
        CHIP = 14,
        COOLAIR = 16,
        FOUR_STATES = 18,
        FIBER = 20,
        TORQUE = 22,
        MIN = 24,
        ACTIVATION_CURVE = 26,
        AUTO_STOP = 28,
        GEAR = 30
    }
}
