/*
 * Combo box whose right-hand arrow area opens a transient popover showing popupView, while clicks
 * elsewhere edit the text as usual. On Ventura or later it sets two flags when the popover is
 * shown, and DidEndEditing uses them to decide whether end-of-editing reaches the base class. init
 * creates the popover, so init must run before popupView is set or ClosePopover is called. The
 * native-handle constructor skips init; nib-loaded instances get it from AwakeFromNib.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
	public class TextFieldWithDropdown : MyNSComboBox
	{
		AppKit.NSView _popupContainer;
		AppKit.NSView _popupView;
		protected NSPopover popover;
		private bool _didEndEditingWorkForVentura;
		private bool _popverWillShowVentura;

		public TextFieldWithDropdown()
		{
			init();
		}

		/// <summary>
		/// Falls back to the superview when no container has been set.
		/// </summary>
		public NSView PopupContainer { get => _popupContainer == null ? this.Superview : _popupContainer; set => _popupContainer = value; }

		public TextFieldWithDropdown(CoreGraphics.CGRect frame)
		: base(frame)
		{
			init();
		}

		public void ClosePopover()
		{
			popover.Close();
		}

		public NSView popupView
		{
			get { return _popupView; }
			set
			{
				_popupView = value;
				// The popover takes the view's frame size at the moment of assignment; later frame
				// changes are not applied.
				popover.ContentViewController = new NSViewController { View = value, PreferredContentSize = value.Frame.Size };
				popover.ContentSize = value.Frame.Size;
			}
		}

		public TextFieldWithDropdown(CoreGraphics.CGRect frame, NSView popupView)
		: base(frame)
		{
			init();
			this.popupView = popupView;
		}
		public TextFieldWithDropdown(ObjCRuntime.NativeHandle handle)
		: base(handle)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			init();
		}

		public override void KeyUp(NSEvent theEvent)
        {
            OnKeyUp?.Invoke(theEvent.KeyCode);
            base.KeyUp(theEvent);
        }

        void init()
		{
			DrawsBackground = true;
			if (!AppDelegate.IsVenturaOrHigher)
			{
				Bordered = false;
			}
			popover = new NSPopover { Appearance = NSAppearance.CurrentAppearance, Behavior = NSPopoverBehavior.Transient };
		}

		public override void MouseDown(NSEvent theEvent)
		{
			ClickOnDropDown = true;
			CGPoint locationInWindow = theEvent.LocationInWindow;
			var locationInControl = this.ConvertPointFromView(locationInWindow, null);
			// Width of the arrow area measured from the right edge. With a width of 200 on
			// Ventura, a click below X 176 edits the text, and a click at 176 or beyond opens the
			// popover.
			int buttonSize = AppDelegate.IsVenturaOrHigher ? 24 : 20;
			if (locationInControl.X < Bounds.Width - buttonSize)
			{
				base.MouseDown(theEvent);
			}
			else if (Enabled && Editable)
			{
				if (!AppDelegate.IsVenturaOrHigher)
				{
					popover.Show(ConvertRectToView(Bounds, PopupContainer), PopupContainer, NSRectEdge.MinYEdge);
				}
				else
				{
					_popverWillShowVentura = true;
					_didEndEditingWorkForVentura = false;
					// Avoids showing the popover again when it is already shown.
					if (!popover.Shown)
					{
						popover.Show(ConvertRectToView(Bounds, PopupContainer), PopupContainer, NSRectEdge.MinYEdge);
					}
					_didEndEditingWorkForVentura = true;
				}
			}
		}

		public override void DidEndEditing(NSNotification notification)
		{
			if (!AppDelegate.IsVenturaOrHigher)
			{
				base.DidEndEditing(notification);
				return;
			}
			// _popverWillShowVentura is set by a dropdown click and never cleared in this class.
			// From then on, only the _didEndEditingWorkForVentura check below forwards the
			// notification.
			if (!_popverWillShowVentura && notification.Name == "NSTextDidEndEditingNotification")
			{
				base.DidEndEditing(notification);
			}
			if (!_didEndEditingWorkForVentura)
			{
				return;
			}
			base.DidEndEditing(notification);
		}
	}
}
