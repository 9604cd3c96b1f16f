/*
 * Key codes and modifier flags are or-ed into one value and split again by masking, as the network
 * panel does when it reads Shift with the arrow keys.
 */
using System;

namespace AlveTra.PseudoInteractions
{
    /// <summary>
    /// A key code in the low word, with the modifier flags above it.
    /// </summary>
    [Flags]
    public enum Keys
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Select = Space,
        Prior = 33,
        Next = 34,
        End = 35,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Insert = 45,
        Delete = 46,
        E = 69,
        Add = 107,
        Divide = 111,
        F3 = 114,
        F8 = 119,
        Oemplus = 187,
        Oemcomma = 188,
        OemMinus = 189,
        /// <summary>
        /// Shift plus Left is 0x10025; masking with 0xFFFF leaves 37, which is Left.
        /// </summary>
        KeyCode = 0xFFFF,
        Shift = 0x10000,
        Control = 0x20000,
        Alt = 0x40000,
        /// <summary>
        /// The cast needs unchecked because 0xFFFF0000 is above int's range, so it wraps to a
        /// negative value.
        /// </summary>
        Modifiers = unchecked((int)0xFFFF0000)
    }
}
