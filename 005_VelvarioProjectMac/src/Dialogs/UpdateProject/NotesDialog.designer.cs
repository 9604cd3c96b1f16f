// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.Dialogs.UpdateProject
{
	partial class NotesDialog
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnHelp { get; set; }

		[Outlet]
		AppKit.NSButton btnOk { get; set; }

		[Outlet]
		AppKit.NSTextField labelNotes { get; set; }

		[Outlet]
		AppKit.NSTextView notes { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (labelNotes != null) {
				labelNotes.Dispose ();
				labelNotes = null;
			}

			if (notes != null) {
				notes.Dispose ();
				notes = null;
			}

			if (btnHelp != null) {
				btnHelp.Dispose ();
				btnHelp = null;
			}

			if (btnOk != null) {
				btnOk.Dispose ();
				btnOk = null;
			}

			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}
		}
	}
}
