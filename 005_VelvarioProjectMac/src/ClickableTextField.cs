/*
 * Gives a text field a settable OnMouseDown action that runs on each press, followed by the same
 * header double-click recording as ChatWithErixButtonView. Initialize stores the document and adds
 * a mouse-enter and mouse-exit tracking area over the bounds the field has at that moment.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
	[Foundation.Register("ClickableTextField")]
	public class ClickableTextField : NSTextField
	{
		private MyDocument _document;
        public Action OnMouseDown;

		public ClickableTextField() { }
		public ClickableTextField(ObjCRuntime.NativeHandle handle) : base(handle) { }
		[Export("initWithCoder:")]
		public ClickableTextField(Foundation.NSCoder coder) : base(coder) { }

		public void Initialize(MyDocument document)
		{
			_document = document;
            NSTrackingArea trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInKeyWindow, this, null);
			AddTrackingArea(trackingArea);
        }

		/// <summary>
		/// The callback runs before the flag is set; base is not called.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
            OnMouseDown?.Invoke();
			ChatWithErixButtonView.SetDocumentAppHeaderDoubleClickBasedOnMouseDownEvent(theEvent, _document);
        }
	}
}
