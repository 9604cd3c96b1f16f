/*
 * A modal window controller that lets the user pick one export format from the list of strings
 * given to the constructor. AwakeFromNib fills a read-only combo box from that list, selects the
 * first entry and wires up the buttons. showDialog runs the window modally until WindowWillClose
 * stops the loop, then hides the window. OK reports the chosen string through OkWasPressed.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;

namespace Velvario.ProjectMac
{
	[Register("ChooseReportExportType")]
	public class ChooseReportExportType : NSWindowController
	{
		private List<string> _allowedFileTypes;
		public Action<string> OkWasPressed;

		public ChooseReportExportType(List<string> allowedTypes) : base("ChooseReportExportType")
		{
			_allowedFileTypes = allowedTypes;
		}

		#region Constructors

		// Called when created from unmanaged code
		public ChooseReportExportType(NativeHandle handle) : base(handle)
		{
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ChooseReportExportType(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Shared initialization code
		void Initialize()
		{

		}

		#endregion


		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// The combo box is read-only, so the OK handler reads an index into the list, not
			// typed text; picking the second entry passes _allowedFileTypes[1].
			fileTypeComboBox.Editable = false;
			fileTypeComboBox.UsesDataSource = true;
			fileTypeComboBox.DataSource = new FileFormatDataSource(_allowedFileTypes);
			fileTypeComboBox.SelectItem(0);
			okButton.Activated += (sender, e) => {
				// The window is closed before the callback runs, so the caller's handler runs with
				// the dialog already closing.
				Close();
				OkWasPressed?.Invoke(_allowedFileTypes[(int)fileTypeComboBox.SelectedIndex]);
			};
			cancelButton.Activated += (sender, e) => {
				Close();
			};
		}

		public void showDialog()
		{
			// This call blocks until StopModal is called from WindowWillClose; OrderOut then takes
			// the window off screen.
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSTextField exportLabel { get; set; }

		[Outlet]
		NSComboBox fileTypeComboBox { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		/// <summary>
		/// Each outlet is disposed and set to null only if present, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (exportLabel != null)
			{
				exportLabel.Dispose();
				exportLabel = null;
			}

			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}

			if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (fileTypeComboBox != null)
			{
				fileTypeComboBox.Dispose();
				fileTypeComboBox = null;
			}
		}
	}
}
