using System.CodeDom.Compiler;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.ProjectMac.CustomViews.CustomControls;

namespace Velvario.ProjectMac.CustomViews.ProjectsExplorer
{
    [Register("ProjectsExplorerControl")]
	public class ProjectsExplorerControl : NSView
	{
		public ProjectsExplorerControl (NativeHandle handle) :
			base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public ProjectsExplorerControl (NSCoder coder) :
			base (coder)
		{
			Initialize ();
		}

		void Initialize()
		{
		}
	}
}
