/*
 * Four language codes, numbered 0 to 3 by default in listed order.
 */
namespace Dralavex.Pos.Application.Enumerations
{
    /// <summary>
    /// Supported languages.
    /// </summary>
    public enum Languages
    {
        LANG_DK,
        LANG_DE,
        LANG_UK,
        LANG_FR
    }
}
