namespace Dralavex.Pos.UserInterface.Common
{
    /// <summary>
    /// The colour scheme of the user interface. The files name the two skins in three ways, so each
    /// name is an alias of one of two values.
    /// </summary>
    public enum Skin
    {
        Green = 0,
        Light = Green,
        Default = Green,
        Grey = 1,
        Dark = Grey,
        Black = Grey
    }
}
