/*
 * Gives named integer positions within a unit packet, each pinned to an explicit value, so
 * reordering or adding members leaves the existing numbers unchanged.
 */
namespace Dralavex.Pos.Xo4Unit.Layers
{
    public enum UnitPacketPosition
    {
        BASE_JOYSTICK_STATUS = 2,
        FC_JOYSTICK_STATUS = 3,
        FC_SPEEDER_POSITION = 4,

        BUTTONS_STATUS = 6,

        INSTRUMENT_1 = 7,
        INSTRUMENT_2 = 8,
        INSTRUMENT_3 = 9,
        INSTRUMENT_4 = 10,
        INSTRUMENT_5 = 11,

        TEXT = 12,

        INSTRUMENTS_FORWARD = 49,
        ACTIVE_INSTRUMENT = 50,
        /// <summary>
        /// Values skip a number here and again at FEEDBACK_PARAM1, FEEDBACK_PARAM2 and CHAIR, so a
        /// member's value cannot be inferred by counting from the one before it.
        /// </summary>
        MAX_PRIMARY_PARAM = 51,
        MIN_PRIMARY_PARAM = 53,
        MAX_WATER = 55,
        MIN_WATER = 56,
        MAX_AIR = 57,
        SPRAY_SELECT = 58,
        PRIMARY_PARAM = 59,
        WATER_FLOW = 61,
        AIR_FLOW = 62,
        FEEDBACK_PARAM1 = 63,
        FEEDBACK_PARAM2 = 65,

        ERROR_CODE = 67,
        STATUS = 68, 
        CHAIR = 69,
        BACKREST = 71,

        DATA = 73,

        SW_VERSION = 140,
    }
}
