namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Raw input of the unit's foot control and joystick as the scan layer reports it. The scan
    /// layer's status-bit names and the chair controller's names are aliases of the thirteen
    /// inputs; the chair pairing follows the emergency-stop release words (0x8301-0x830D).
    /// </summary>
    public enum UnitInput
    {
        None = 0,
        NORMAL = None,

        NORTH = 1,
        DownForward = NORTH,
        RearDown = NORTH,

        EAST = 2,
        DownRight = EAST,
        BackrestUp = EAST,

        WEST = 3,
        DownLeft = WEST,
        LeftArmInside = WEST,

        SOUTH = 4,
        DownBack = SOUTH,
        Transport = SOUTH,

        A = 5,
        Previous = A,
        LowerArmLeftUp = A,

        B = 6,
        Next = B,
        LowerArmRightUp = B,

        LEFT = 7,
        SpeederDown = LEFT,
        LeftArmOutside = LEFT,

        RIGHT = 8,
        SpeederUp = RIGHT,
        RearReset = RIGHT,

        DOWN = 9,
        OnEscape = DOWN,
        Headrest = DOWN,

        JOYSTICK_NORTH = 10,
        RightJoystickForward = JOYSTICK_NORTH,
        LowerArmRightDown = JOYSTICK_NORTH,

        JOYSTICK_EAST = 11,
        RightJoystickRight = JOYSTICK_EAST,
        BackrestDown = JOYSTICK_EAST,

        JOYSTICK_WEST = 12,
        RightJoystickLeft = JOYSTICK_WEST,
        FrontDown = JOYSTICK_WEST,

        JOYSTICK_SOUTH = 13,
        RightJoystickBack = JOYSTICK_SOUTH,
        LeftLumbarExtend = JOYSTICK_SOUTH
    }
}
