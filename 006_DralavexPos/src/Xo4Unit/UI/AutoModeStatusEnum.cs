/*
 * Auto-mode states with explicit values; Normal is zero, so an unset field of this type reads as
 * Normal.
 */
namespace Dralavex.Pos.Xo4Unit.UI
{
    public enum AutoModeStatusEnum
    {
        Normal = 0,
        AutoStopEnabled = 1,
        AutoStopDisabled = 2,
        AutoReverseEnabled = 3,
        AutoReverseDisabled = 4,
        AutoForwardEnabled = 5,
        AutoForwardDisabled = 6,
        NiTiSafe = 7
    }
}
