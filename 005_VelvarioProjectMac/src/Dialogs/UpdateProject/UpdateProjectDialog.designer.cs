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
	partial class UpdateProjectDialog
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnHelp { get; set; }

		[Outlet]
		AppKit.NSButton btnOk { get; set; }

		[Outlet]
		AppKit.NSButton cbSplitInProgress { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor dpRescheduleDate { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor dpUpdateDate { get; set; }

		[Outlet]
		AppKit.NSTextField labelFor { get; set; }

		[Outlet]
		AppKit.NSButton rbEntireProject { get; set; }

		[Outlet]
		AppKit.NSButton rbReschedule { get; set; }

		[Outlet]
		AppKit.NSButton rbSelectedTasks { get; set; }

		[Outlet]
		AppKit.NSButton rbUpdate0or100 { get; set; }

		[Outlet]
		AppKit.NSButton rbUpdate0to100 { get; set; }

		[Outlet]
		AppKit.NSButton rbUpdateWork { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (rbUpdateWork != null) {
				rbUpdateWork.Dispose ();
				rbUpdateWork = null;
			}

			if (rbUpdate0to100 != null) {
				rbUpdate0to100.Dispose ();
				rbUpdate0to100 = null;
			}

			if (rbUpdate0or100 != null) {
				rbUpdate0or100.Dispose ();
				rbUpdate0or100 = null;
			}

			if (dpUpdateDate != null) {
				dpUpdateDate.Dispose ();
				dpUpdateDate = null;
			}

			if (rbReschedule != null) {
				rbReschedule.Dispose ();
				rbReschedule = null;
			}

			if (cbSplitInProgress != null) {
				cbSplitInProgress.Dispose ();
				cbSplitInProgress = null;
			}

			if (dpRescheduleDate != null) {
				dpRescheduleDate.Dispose ();
				dpRescheduleDate = null;
			}

			if (labelFor != null) {
				labelFor.Dispose ();
				labelFor = null;
			}

			if (rbEntireProject != null) {
				rbEntireProject.Dispose ();
				rbEntireProject = null;
			}

			if (rbSelectedTasks != null) {
				rbSelectedTasks.Dispose ();
				rbSelectedTasks = null;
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
