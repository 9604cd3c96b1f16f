/*
 * A tinted bar with a single localized Edit button that switches the owning document into
 * task-update mode. The button is placed 150 points from the right edge, and its flexible left
 * margin keeps it at that distance from the right as the bar resizes.
 */
using System;
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac.CustomViews.CollaborationControls
{
	public class TaskUpdateEditBar : NSView
	{
		private NSButton _editButton;
		private NSColor _backgroundColor = NSColor.FromRgba (1f, 0.90588236f, 0.654902f, 1);

		private MyDocument _document;

		public TaskUpdateEditBar (CGRect rect, MyDocument document) : base (rect)
		{
			// The document must be set before Initialize, because the button's handler calls
			// SwitchToTaskUpdate on it.
			_document = document;
			Initialize();
		}

		public override void DrawRect (CoreGraphics.CGRect dirtyRect)
		{
			// The whole dirty area is filled with the fixed tint before the base drawing runs.
			_backgroundColor.SetFill ();

			NSGraphics.RectFill (dirtyRect);

			base.DrawRect (dirtyRect);
		}

		private void Initialize()
		{
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;

			_editButton = new NSButton (new CGRect (Frame.Width - 150, 5, 112, 30));
			_editButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
			_editButton.BezelStyle = NSBezelStyle.Rounded;
			_editButton.SetButtonType (NSButtonType.MomentaryPushIn);
			_editButton.Title = AppDelegate.lang.ValueForKey ("kNotificationSystemButtonEdit");
			_editButton.Activated += (object sender, EventArgs e) =>
			{
				_document.SwitchToTaskUpdate();
			};

			AddSubview (_editButton);
		}
	}
}
