using Foundation;

namespace Velvario.ProjectMac
{
	partial class OutlinePopover
	{
		[Outlet]
		AppKit.NSButton allSubTasksBUtton { get; set; }

		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		AppKit.NSButton hideSubtasksButton { get; set; }

		[Outlet]
		AppKit.NSButton outline1Button { get; set; }

		[Outlet]
		AppKit.NSButton outline2Button { get; set; }

		[Outlet]
		AppKit.NSButton outline3Button { get; set; }

		[Outlet]
		AppKit.NSButton outline4Button { get; set; }

		[Outlet]
		AppKit.NSButton outline5Button { get; set; }

		[Outlet]
		AppKit.NSButton outline6Button { get; set; }

		[Outlet]
		AppKit.NSButton outline7Button { get; set; }

		[Outlet]
		AppKit.NSButton outline8Button { get; set; }

		[Outlet]
		AppKit.NSButton outline9Button { get; set; }

		[Outlet]
		AppKit.NSButton outlineSymbolHide { get; set; }

		[Outlet]
		AppKit.NSButton outlineSymbolShow { get; set; }

		[Outlet]
		AppKit.NSButton showSubTasksButton { get; set; }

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

			if (showSubTasksButton != null) {
				showSubTasksButton.Dispose ();
				showSubTasksButton = null;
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

			if (outline9Button != null) {
				outline9Button.Dispose ();
				outline9Button = null;
			}

			if (outline8Button != null) {
				outline8Button.Dispose ();
				outline8Button = null;
			}

			if (outlineSymbolShow != null) {
				outlineSymbolShow.Dispose ();
				outlineSymbolShow = null;
			}

			if (outlineSymbolHide != null) {
				outlineSymbolHide.Dispose ();
				outlineSymbolHide = null;
			}
		}
	}
}
