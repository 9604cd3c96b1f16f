/*
 * Native view class for the Excel-export wizard's data-format page; the nib creates it through
 * either constructor, and both run an empty Initialize hook.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
    [Register("ExportToExcelDataControl")]
    public class ExportToExcelDataControl : NSView
    {
        public ExportToExcelDataControl(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ExportToExcelDataControl(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
