using Foundation;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
		partial class ExportToExcelDialog
		{
				[Outlet]
				AppKit.NSButton backButton { get; set; }

				[Outlet]
				AppKit.NSButton cancelButton { get; set; }

				[Outlet]
				AppKit.NSView contentView { get; set; }

				[Outlet]
				AppKit.NSButton finishButton { get; set; }

				[Outlet]
				AppKit.NSButton helpButton { get; set; }

				[Outlet]
				AppKit.NSButton nextButton { get; set; }

				void ReleaseDesignerOutlets()
				{
						if (contentView != null)
						{
								contentView.Dispose();
								contentView = null;
						}

						if (helpButton != null)
						{
								helpButton.Dispose();
								helpButton = null;
						}

						if (nextButton != null)
						{
								nextButton.Dispose();
								nextButton = null;
						}

						if (finishButton != null)
						{
								finishButton.Dispose();
								finishButton = null;
						}

						if (backButton != null)
						{
								backButton.Dispose();
								backButton = null;
						}

						if (cancelButton != null)
						{
								cancelButton.Dispose();
								cancelButton = null;
						}
				}
		}
}
