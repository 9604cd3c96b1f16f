// Stands in for the input of Nevron.Nov.UI (NMouse, NKeyboard, NDragDrop, their event data, NCursor, NScreen): an integration hands native events in; the last one each device received is kept.
using System;
using Nevron.Nov.Graphics;

namespace Nevron.Nov.UI
{
    public enum ENMouseButtons
    {
        None = 0,
        Left = 1,
        Right = 2,
        Middle = 4,
        XButton1 = 8,
        XButton2 = 16,
    }

    public enum ENMouseButtonState
    {
        Released,
        Pressed,
    }

    [Flags]
    public enum ENDragDropEffects
    {
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 4,
        All = Copy | Move | Link,
    }

    public enum ENQueryDragActionReason
    {
        MouseButtonState,
        KeyboardState,
    }

    public enum ENDragAction
    {
        Continue,
        Drop,
        Cancel,
    }

    public enum ENCursorType
    {
        Predefined,
        Custom,
    }

    public enum ENPredefinedCursor
    {
        Default,
        Arrow,
        Cross,
        Hand,
        Help,
        IBeam,
        NotAllowed,
        SizeAll,
        SizeNS,
        SizeWE,
        SizeNESW,
        SizeNWSE,
        Wait,
    }

    public enum ENCursorPixel
    {
        Transparent,
        Black,
        White,
        Gray,
    }

    /// <summary>The data of a mouse event an integration hands to <see cref="NMouse"/>.</summary>
    internal class WAt
    {
        internal WAt(ENMouseButtons buttons, ENMouseButtonState buttonState, int clickCount, int wheelDelta, NPoint screenLocation)
        {
            Buttons = buttons;
            ButtonState = buttonState;
            ClickCount = clickCount;
            WheelDelta = wheelDelta;
            ScreenLocation = screenLocation;
        }

        internal ENMouseButtons Buttons;
        internal ENMouseButtonState ButtonState;
        internal int ClickCount;
        internal int WheelDelta;
        internal NPoint ScreenLocation;
    }

    public static class NMouse
    {
        internal static NWindow Window;
        internal static WAt LastData;
        internal static NWindow CaptureWindow;

        static void Take(NWindow window, WAt data)
        {
            Window = window;
            LastData = data;
        }

        internal static void YjO(NWindow window, WAt data) => Take(window, data);
        internal static void vjO(NWindow window, WAt data) => Take(window, data);
        internal static void MjO(NWindow window, WAt data) => Take(window, data);
        internal static void pjO(NWindow window, WAt data) => Take(window, data);
        internal static void SjO(NWindow window, WAt data) => Take(window, data);
        internal static void CKO(NWindow window, WAt data) => Take(window, null);
        internal static void fKO(NWindow window) => CaptureWindow = window;

        internal static void hKO(NWindow window)
        {
            if (CaptureWindow == window)
                CaptureWindow = null;
        }
    }

    public class NKeyEventData
    {
        public NKeyEventData(NKey key, ENKeyState state)
        {
            Key = key;
            State = state;
        }

        public NKey Key { get; }
        public ENKeyState State { get; }
    }

    public class NInputCharEventData
    {
        public NInputCharEventData(char character)
        {
            Char = character;
        }

        public char Char { get; }
    }

    public static class NKeyboard
    {
        internal static NWindow FocusedWindow;
        internal static NKeyEventData LastKey;
        internal static NInputCharEventData LastChar;

        internal static void hQO(NWindow window, NKeyEventData data) => LastKey = data;

        /// <summary>Hands a key press in; false when no element handled it, so its characters follow.</summary>
        internal static bool bQO(NWindow window, NKeyEventData data)
        {
            LastKey = data;
            return false;
        }

        internal static void EQO(NWindow window, NInputCharEventData data) => LastChar = data;
        internal static void KQO(NWindow window) => FocusedWindow = window;

        internal static void MQO(NWindow window)
        {
            if (FocusedWindow == window)
                FocusedWindow = null;
        }
    }

    public class NDragEventData
    {
        public NDragEventData(NDataObject data, ENDragDropEffects allowedEffects, ENDragDropEffects effect, NPoint screenLocation)
        {
            Data = data;
            AllowedEffects = allowedEffects;
            Effect = effect;
            ScreenLocation = screenLocation;
        }

        public NDataObject Data { get; }
        public ENDragDropEffects AllowedEffects { get; }
        public ENDragDropEffects Effect { get; set; }
        public NPoint ScreenLocation { get; }
    }

    public static class NDragDrop
    {
        internal static NWindow TargetWindow;
        internal static NDragEventData LastData;

        internal static void CrO(NWindow window, NDragEventData data)
        {
            TargetWindow = window;
            LastData = data;
        }

        internal static void vQO(NWindow window, NDragEventData data) => LastData = data;

        internal static void frO(NWindow window, NDragEventData data)
        {
            TargetWindow = null;
            LastData = null;
        }

        /// <summary>Drops the data; true when a target took it.</summary>
        internal static bool YQO(NWindow window, NDragEventData data)
        {
            TargetWindow = null;
            LastData = null;
            return data.Effect != ENDragDropEffects.None;
        }
    }

    public class NDragDropSource
    {
        public ENDragDropEffects AllowedEffects { get; set; }
        public ENDragDropEffects ResultEffect { get; private set; }

        internal ENDragAction QUO(ENQueryDragActionReason reason) => ENDragAction.Continue;

        internal void SUO(ENDragDropEffects effect) => ResultEffect = effect;
    }

    public class NCursor
    {
        public NCursor(ENPredefinedCursor predefinedCursor)
        {
            Type = ENCursorType.Predefined;
            PredefinedCursor = predefinedCursor;
            UseNativeIfPossible = true;
            Pixels = new ENCursorPixel[0];
        }

        public NCursor(int width, int height, int hotSpotX, int hotSpotY, ENCursorPixel[] pixels)
        {
            Type = ENCursorType.Custom;
            Width = width;
            Height = height;
            HotSpotX = hotSpotX;
            HotSpotY = hotSpotY;
            Pixels = pixels;
        }

        public ENCursorType Type { get; }
        public ENPredefinedCursor PredefinedCursor { get; }
        public bool UseNativeIfPossible { get; set; }
        public int Width { get; }
        public int Height { get; }
        public int HotSpotX { get; }
        public int HotSpotY { get; }
        public ENCursorPixel[] Pixels { get; }
    }

    public class NScreen
    {
        public static readonly NScreen PrimaryScreen = new NScreen();

        /// <summary>
        /// Stays at 96 here unless set. The library reports the display's actual resolution.
        /// </summary>
        public double Resolution { get; set; } = 96;
    }
}
