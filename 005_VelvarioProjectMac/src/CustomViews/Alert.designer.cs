using Foundation;

namespace Velvario.ProjectMac.CustomViews
{
	partial class Alert
	{
		[Outlet]
		AppKit.NSButton cbFri { get; set; }

		[Outlet]
		AppKit.NSButton cbMon { get; set; }

		[Outlet]
		AppKit.NSButton cbSat { get; set; }

		[Outlet]
		AppKit.NSButton cbSun { get; set; }

		[Outlet]
		AppKit.NSButton cbThu { get; set; }

		[Outlet]
		AppKit.NSButton cbTue { get; set; }

		[Outlet]
		AppKit.NSButton cbWed { get; set; }

		[Outlet]
		AppKit.NSButton defaultOption { get; set; }

		[Outlet]
		AppKit.NSButton secondOption { get; set; }

		[Outlet]
		AppKit.NSButton thirdOption { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (defaultOption != null) {
				defaultOption.Dispose ();
				defaultOption = null;
			}

			if (secondOption != null) {
				secondOption.Dispose ();
				secondOption = null;
			}

			if (thirdOption != null) {
				thirdOption.Dispose ();
				thirdOption = null;
			}

			if (cbMon != null) {
				cbMon.Dispose ();
				cbMon = null;
			}

			if (cbTue != null) {
				cbTue.Dispose ();
				cbTue = null;
			}

			if (cbWed != null) {
				cbWed.Dispose ();
				cbWed = null;
			}

			if (cbThu != null) {
				cbThu.Dispose ();
				cbThu = null;
			}

			if (cbFri != null) {
				cbFri.Dispose ();
				cbFri = null;
			}

			if (cbSat != null) {
				cbSat.Dispose ();
				cbSat = null;
			}

			if (cbSun != null) {
				cbSun.Dispose ();
				cbSun = null;
			}
		}
	}
}
