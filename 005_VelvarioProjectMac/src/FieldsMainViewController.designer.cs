// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	partial class FieldsMainViewController
	{
		[Outlet]
		AppKit.NSView customPanelView { get; set; }

		[Outlet]
		AppKit.NSTextField fieldsPanelTitle { get; set; }

		[Outlet]
		AppKit.NSButton goalButton { get; set; }

		[Outlet]
		AppKit.NSButton resourceButton { get; set; }

		[Outlet]
		AppKit.NSButton taskButton { get; set; }

		[Outlet]
		AppKit.NSButton xButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (customPanelView != null) {
				customPanelView.Dispose ();
				customPanelView = null;
			}

			if (fieldsPanelTitle != null) {
				fieldsPanelTitle.Dispose ();
				fieldsPanelTitle = null;
			}

			if (goalButton != null) {
				goalButton.Dispose ();
				goalButton = null;
			}

			if (resourceButton != null) {
				resourceButton.Dispose ();
				resourceButton = null;
			}

			if (taskButton != null) {
				taskButton.Dispose ();
				taskButton = null;
			}

			if (xButton != null) {
				xButton.Dispose ();
				xButton = null;
			}
		}

		[Register ("FieldsMainView")]
		public class FieldsMainView : NSView
		{
			// Called when created from unmanaged code
			[Export ("initWithCoder:")]
			public FieldsMainView(NSCoder coder) : base(coder)
			{
			}
			
			public FieldsMainView(NativeHandle handle) : base(handle)
			{
			}
		}
	}
}
