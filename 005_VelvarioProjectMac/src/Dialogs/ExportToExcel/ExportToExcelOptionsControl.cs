using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
	/// <summary>
	/// The Register name must match the custom class set in the XIB, or loading fails to bind this
	/// type.
	/// </summary>
	[Register ("ExportToExcelOptionsControl")]
	public class ExportToExcelOptionsControl : NSView
	{
        #region Constructors

        // Called when created from unmanaged code
        public ExportToExcelOptionsControl (NativeHandle handle) : base (handle)
		{
            Initialize();
        }
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ExportToExcelOptionsControl (NSCoder coder) : base (coder)
		{
            Initialize();
        }

		/// <summary>
		/// Empty hook, kept so both native construction paths share one setup point.
		/// </summary>
		void Initialize()
		{		
		}

		#endregion
	}
}
