/*
 * Plain NSView registered under the ExportToExcelMappingControl name so a nib can create it; both
 * native constructors call an empty Initialize.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
		[Register("ExportToExcelMappingControl")]
		public class ExportToExcelMappingControl : NSView
		{
				public ExportToExcelMappingControl(NativeHandle handle) : base(handle)
				{
						Initialize();
				}

				[Export ("initWithCoder:")]
				public ExportToExcelMappingControl(NSCoder coder) : base (coder)
				{
						Initialize ();
				}

				void Initialize()
				{
				}
		}
}
