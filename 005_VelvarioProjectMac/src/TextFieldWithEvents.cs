/*
 * Text field with a clear background that exposes mouse-down and key-up through the OnMouseDown
 * and OnKeyUp callbacks. Each callback fires after the base class has handled the event. All five
 * constructors run the same Init.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.src.util;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("TextFieldWithEvents")]
	public class TextFieldWithEvents : MyNSTextField
	{
		public bool IsHalfButtonArrow = false;
		public Action OnMouseDown;
		public Action<NSEvent> OnKeyUp;

		public TextFieldWithEvents()
		{
			Init();
		}

		public TextFieldWithEvents(CGRect frameRect) : base(frameRect, null, null)
		{
			Init();
		}

		public TextFieldWithEvents(NSCoder coder) : base(coder)
		{
			Init();
		}

		public TextFieldWithEvents(NSObjectFlag t) : base(t)
		{
			Init();
		}

		public TextFieldWithEvents(NativeHandle handle) : base(handle)
		{
			Init();
		}

		private void Init()
		{
			// DrawsBackground stays on, but the clear colour lets whatever lies behind the field
			// show through.
			BackgroundColor = NSColor.Clear;
			DrawsBackground = true;
		}

		public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            OnMouseDown?.Invoke();
        }

        public override void KeyUp(NSEvent theEvent)
        {
            base.KeyUp(theEvent);
            OnKeyUp?.Invoke(theEvent);
        }
    }
}
