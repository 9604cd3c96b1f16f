/*
 * Registers an NSView subclass with the Objective-C runtime that adds nothing beyond the
 * native-handle and coder constructors, both of which call an empty Initialize.
 */
using VelvaRa;
using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register ("ImportMappingControl")]
	public class ImportMappingControl : NSView
	{
		#region Constructors
		public ImportMappingControl(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ImportMappingControl(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
		#endregion
	}
}
