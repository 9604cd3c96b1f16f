using Foundation;
using AppKit;

namespace Velvario.ProjectMac
{
	partial class OutlinePopoverVelvario
	{
		[Outlet]
		NSButton allSubTasksBUtton { get; set; }

		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		NSButton hideSubtasksButton { get; set; }

		[Outlet]
		NSButton outline1Button { get; set; }

		[Outlet]
		NSButton outline2Button { get; set; }

		[Outlet]
		NSButton outline3Button { get; set; }

		[Outlet]
		NSButton outline4Button { get; set; }

		[Outlet]
		NSButton outline5Button { get; set; }

		[Outlet]
		NSButton outline6Button { get; set; }

		[Outlet]
		NSButton outline7Button { get; set; }

		[Outlet]
		NSButton outline8Button { get; set; }

		[Outlet]
		NSButton outline9Button { get; set; }

		[Outlet]
		NSButton outlineSymbolHide { get; set; }

		[Outlet]
		NSButton outlineSymbolShow { get; set; }

		[Outlet]
		NSButton showSubTasksButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (allSubTasksBUtton != null) {
				allSubTasksBUtton.Dispose ();
				allSubTasksBUtton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (hideSubtasksButton != null) {
				hideSubtasksButton.Dispose ();
				hideSubtasksButton = null;
			}

			if (outline1Button != null) {
				outline1Button.Dispose ();
				outline1Button = null;
			}

			if (outline2Button != null) {
				outline2Button.Dispose ();
				outline2Button = null;
			}

			if (outline3Button != null) {
				outline3Button.Dispose ();
				outline3Button = null;
			}

			if (outline4Button != null) {
				outline4Button.Dispose ();
				outline4Button = null;
			}

			if (outline5Button != null) {
				outline5Button.Dispose ();
				outline5Button = null;
			}

			if (outline6Button != null) {
				outline6Button.Dispose ();
				outline6Button = null;
			}

			if (outline7Button != null) {
				outline7Button.Dispose ();
				outline7Button = null;
			}

			if (outline8Button != null) {
				outline8Button.Dispose ();
				outline8Button = null;
			}

			if (outline9Button != null) {
				outline9Button.Dispose ();
				outline9Button = null;
			}

			if (outlineSymbolHide != null) {
				outlineSymbolHide.Dispose ();
				outlineSymbolHide = null;
			}

			if (outlineSymbolShow != null) {
				outlineSymbolShow.Dispose ();
				outlineSymbolShow = null;
			}

			if (showSubTasksButton != null) {
				showSubTasksButton.Dispose ();
				showSubTasksButton = null;
			}
		}
	}
}
