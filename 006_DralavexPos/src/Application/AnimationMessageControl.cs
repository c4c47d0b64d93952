/*
 * Declares an empty control class with no members or behavior.
 */
using System.Windows.Forms;

namespace Dralavex.Pos.Application
{
    namespace Controls
    {
        class AnimationMessageControl
        {
        }
    }
}
