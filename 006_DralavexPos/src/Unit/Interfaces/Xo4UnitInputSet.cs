/*
 * Defines the unit's inputs as a fixed, ordered list that static initializers build once, where
 * each input's Id is its position in the list. It answers lookups by index, by name, and from a
 * released input to its pressed twin. Every instance reads the same static list, so instances
 * carry no state of their own and any two of them answer alike. GetPressed relies on a released
 * input and its pressed input sharing one friendly name.
 */
using System;
using System.Collections.Generic;
using Dralavex.Pos.Interfaces.Unit;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// The fixed set of the unit's inputs. Each input exists once (compare with ==); its Id is its
    /// index here and is stored with users and graphs, so the order below must never change and
    /// new inputs go at the end.
    /// </summary>
    [Serializable]
    public class Xo4UnitInputSet : IUnitInputSet
    {
        /// <summary>
        /// Must stay declared before the input fields, because static initializers run in text
        /// order and every Add call below needs this list to exist already; otherwise Add would
        /// meet null.
        /// </summary>
        private static readonly List<Xo4UnitInput> inputs = new List<Xo4UnitInput>();

        /// <summary>
        /// Each Add takes the current count as the Id, so North gets 0, East 1, and so on down to
        /// InstrumentPosition5 at 39; moving a line shifts every Id after it.
        /// </summary>
        public static readonly Xo4UnitInput North = Add("North", "Foot control north", false);
        public static readonly Xo4UnitInput East = Add("East", "Foot control east", false);
        public static readonly Xo4UnitInput West = Add("West", "Foot control west", false);
        public static readonly Xo4UnitInput South = Add("South", "Foot control south", false);
        public static readonly Xo4UnitInput A = Add("A", "Foot control A", false);
        public static readonly Xo4UnitInput B = Add("B", "Foot control B", false);
        public static readonly Xo4UnitInput Left = Add("Left", "Foot control left", false);
        public static readonly Xo4UnitInput Right = Add("Right", "Foot control right", false);
        public static readonly Xo4UnitInput Down = Add("Down", "Foot control down", false);
        /// <summary>
        /// A released input reuses its pressed input's friendly name word for word, and GetPressed
        /// pairs the two by that text, so changing one without the other breaks the pairing.
        /// </summary>
        public static readonly Xo4UnitInput NorthReleased = Add("NorthReleased", "Foot control north", true);
        public static readonly Xo4UnitInput EastReleased = Add("EastReleased", "Foot control east", true);
        public static readonly Xo4UnitInput WestReleased = Add("WestReleased", "Foot control west", true);
        public static readonly Xo4UnitInput SouthReleased = Add("SouthReleased", "Foot control south", true);
        public static readonly Xo4UnitInput AReleased = Add("AReleased", "Foot control A", true);
        public static readonly Xo4UnitInput BReleased = Add("BReleased", "Foot control B", true);
        public static readonly Xo4UnitInput LeftReleased = Add("LeftReleased", "Foot control left", true);
        public static readonly Xo4UnitInput RightReleased = Add("RightReleased", "Foot control right", true);
        public static readonly Xo4UnitInput DownReleased = Add("DownReleased", "Foot control down", true);
        public static readonly Xo4UnitInput JoystickNorth = Add("JoystickNorth", "Joystick north", false);
        public static readonly Xo4UnitInput JoystickEast = Add("JoystickEast", "Joystick east", false);
        public static readonly Xo4UnitInput JoystickWest = Add("JoystickWest", "Joystick west", false);
        public static readonly Xo4UnitInput JoystickSouth = Add("JoystickSouth", "Joystick south", false);
        public static readonly Xo4UnitInput JoystickNorthReleased = Add("JoystickNorthReleased", "Joystick north", true);
        public static readonly Xo4UnitInput JoystickEastReleased = Add("JoystickEastReleased", "Joystick east", true);
        public static readonly Xo4UnitInput JoystickWestReleased = Add("JoystickWestReleased", "Joystick west", true);
        public static readonly Xo4UnitInput JoystickSouthReleased = Add("JoystickSouthReleased", "Joystick south", true);
        /// <summary>
        /// From here on there are no released twins, so GetPressed returns these inputs themselves.
        /// </summary>
        public static readonly Xo4UnitInput InstrumentsResting = Add("InstrumentsResting", "All instruments resting", false);
        public static readonly Xo4UnitInput InstrumentMotorForward = Add("InstrumentMotorForward", "Micro motor forward", false);
        public static readonly Xo4UnitInput InstrumentMotorMxForward = Add("InstrumentMotorMxForward", "Micro motor (MX) forward", false);
        public static readonly Xo4UnitInput InstrumentTurbineForward = Add("InstrumentTurbineForward", "Turbine forward", false);
        public static readonly Xo4UnitInput InstrumentScalerForward = Add("InstrumentScalerForward", "Scaler forward", false);
        public static readonly Xo4UnitInput InstrumentLampForward = Add("InstrumentLampForward", "Lamp forward", false);
        public static readonly Xo4UnitInput InstrumentCameraForward = Add("InstrumentCameraForward", "Camera forward", false);
        public static readonly Xo4UnitInput InstrumentOsseoMotorForward = Add("InstrumentOsseoMotorForward", "Osseo motor forward", false);
        public static readonly Xo4UnitInput InstrumentSurgeForward = Add("InstrumentSurgeForward", "Surge forward", false);
        public static readonly Xo4UnitInput InstrumentPosition1 = Add("InstrumentPosition1", "Instrument position 1", false);
        public static readonly Xo4UnitInput InstrumentPosition2 = Add("InstrumentPosition2", "Instrument position 2", false);
        public static readonly Xo4UnitInput InstrumentPosition3 = Add("InstrumentPosition3", "Instrument position 3", false);
        public static readonly Xo4UnitInput InstrumentPosition4 = Add("InstrumentPosition4", "Instrument position 4", false);
        public static readonly Xo4UnitInput InstrumentPosition5 = Add("InstrumentPosition5", "Instrument position 5", false);

        /// <summary>
        /// Reads inputs.Count before adding, which makes the new Id equal to the index the input
        /// gets in the list.
        /// </summary>
        private static Xo4UnitInput Add(string name, string friendlyName, bool released)
        {
            Xo4UnitInput input = new Xo4UnitInput(inputs.Count, name, friendlyName, released);
            inputs.Add(input);
            return input;
        }

        public int Count
        {
            get { return inputs.Count; }
        }

        public IUnitInput Get(int index)
        {
            // An index outside 0 to Count - 1 throws from the list rather than giving null.
            return inputs[index];
        }

        /// <summary>Null when no input has that name.</summary>
        public IUnitInput Get(string name)
        {
            // A linear, case-sensitive search in which the first match wins; a name that no input
            // has, null included, gives null.
            foreach (Xo4UnitInput input in inputs)
            {
                if (input.Name == name)
                {
                    return input;
                }
            }
            return null;
        }

        /// <summary>
        /// For a released input the pressed input of the same button; any other input itself.
        /// Found by Id, so a deserialized copy gives the set's own instance.
        /// </summary>
        public IUnitInput GetPressed(IUnitInput input)
        {
            // Looks up by Id, so an input that comes from elsewhere maps to the set's own
            // instance; an Id outside the list throws.
            Xo4UnitInput own = inputs[input.Id];
            if (!own.Released)
            {
                return own;
            }
            // Takes the first pressed input with the same friendly name: JoystickEastReleased
            // ('Joystick east') gives JoystickEast, not East, whose friendly name is 'Foot control
            // east'.
            foreach (Xo4UnitInput pressed in inputs)
            {
                if (!pressed.Released && pressed.FriendlyName == own.FriendlyName)
                {
                    return pressed;
                }
            }
            // A released input with no pressed twin comes back unchanged.
            return own;
        }
    }
}
