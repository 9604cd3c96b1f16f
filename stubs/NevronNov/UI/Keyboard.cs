// Stands in for the keyboard values of Nevron.Nov.UI (ENKeyCode, NKey, NShortcut, modifier keys).
namespace Nevron.Nov.UI
{
    public enum ENKeyCode
    {
        Undefined, None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Back, Tab, Enter, Return, Escape, Space, Delete, Home, End, PageUp, PageDown, Left, Up, Right, Down, Apps,
        Oem1, Oem2, Oem3, Oem5, Oem7, OemComma, OemMinus, OemPeriod, OemPlus,
    }

    public enum ENKeyLocation
    {
        Standard,
        Left,
        Right,
        NumPad,
    }

    public enum ENKeyState
    {
        Pressed,
        Released,
    }

    [System.Flags]
    public enum ENModifierKeys
    {
        None = 0,
        Shift = 1,
        Alt = 2,
        Control = 4,
        Win = 8,
        Cmd = Win,
    }

    public struct NKey
    {
        public NKey(ENKeyCode code) : this(code, ENKeyLocation.Standard)
        {
        }

        public NKey(ENKeyCode code, ENKeyLocation location)
        {
            Code = code;
            Location = location;
        }

        public ENKeyCode Code;
        public ENKeyLocation Location;

        public override string ToString()
        {
            return Code.ToString();
        }
    }

    public struct NShortcut
    {
        public NShortcut(ENKeyCode code, ENModifierKeys modifiers)
        {
            Key = new NKey(code);
            Modifiers = modifiers;
        }

        public NKey Key;
        public ENModifierKeys Modifiers;
    }
}
