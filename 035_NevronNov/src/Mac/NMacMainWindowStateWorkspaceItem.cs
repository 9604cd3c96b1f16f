/*
 * Saves and restores the main window's frame and zoom state as a workspace item. Two DOM
 * properties, IsZoomed and FrameRect, are registered on a schema derived from the office
 * window-state schema. StoreStateCore copies the current main window into these properties, and
 * RestoreStateCore applies them back. Both cast the office application's main window to NSWindow.
 */
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Office;

namespace Nevron.Nov.Mac
{
	public class NMacMainWindowStateWorkspaceItem : NOfficeMainWindowStateWorkspaceItem
	{
		#region Constructors

		public NMacMainWindowStateWorkspaceItem()
		{
		}

		public NMacMainWindowStateWorkspaceItem(AppKit.NSWindow window)
		{
			CoreGraphics.CGRect frame = window.Frame;
			// The CoreGraphics values are converted to doubles unchanged, so the rectangle keeps
			// AppKit's screen coordinates.
			FrameRect = new NRectangle((double)frame.X, (double)frame.Y, (double)frame.Width, (double)frame.Height);
			IsZoomed = window.IsZoomed;
		}

		static NMacMainWindowStateWorkspaceItem()
		{
			NMacWindowStateSchema = NSchema.Create(typeof(NMacMainWindowStateWorkspaceItem), NOfficeMainWindowStateWorkspaceItem.NOfficeMainWindowStateWorkspaceItemSchema);
			// The defaults are false and NRectangle.Zero, so an item that was never stored holds a
			// zero-size frame.
			IsZoomedProperty = NMacWindowStateSchema.AddSlot("IsZoomed", NDomType.Boolean, false);
			FrameRectProperty = NMacWindowStateSchema.AddSlot("FrameRect", NDomType.NRectangle, NRectangle.Zero);
		}
		#endregion

		#region Fields

		public static readonly NSchema NMacWindowStateSchema;

		public static readonly NProperty IsZoomedProperty;
		public static readonly NProperty FrameRectProperty;

		#endregion

		#region Public Properties

		public bool IsZoomed
		{
			get
			{
				return (bool)GetValue(IsZoomedProperty);
			}
			set
			{
				SetValue(IsZoomedProperty, value);
			}
		}

		public NRectangle FrameRect
		{
			get
			{
				return (NRectangle)GetValue(FrameRectProperty);
			}
			set
			{
				SetValue(FrameRectProperty, value);
			}
		}

		#endregion

		#region Protected Overrides

		protected override void StoreStateCore()
		{
			AppKit.NSWindow window = (AppKit.NSWindow)NOfficeApplication.Instance.MainWindow;
			FrameRect = new NRectangle((double)window.Frame.X, (double)window.Frame.Y, (double)window.Frame.Width, (double)window.Frame.Height);
			IsZoomed = window.IsZoomed;
		}

		protected override void RestoreStateCore()
		{
			// Skips restoring for the default zero rectangle or any frame with zero width or
			// height, leaving the window as it is.
			if(FrameRect.Width == 0 || FrameRect.Height == 0)
				return;

			AppKit.NSWindow window = (AppKit.NSWindow)NOfficeApplication.Instance.MainWindow;
			CoreGraphics.CGRect frame = new CoreGraphics.CGRect(FrameRect.X, FrameRect.Y, FrameRect.Width, FrameRect.Height);
			// The frame is applied first with display requested, and the zoom flag is set after
			// it.
			window.SetFrame(frame,true); 
			window.IsZoomed = IsZoomed;
		}
		#endregion
	}
}
