/*
 * A screen, registered with the Objective-C runtime, that represents the resource graph. Both
 * native constructors give it its localized view name and its toggleable-feature key. Printing
 * builds a fresh ResourceGraphView inside a white scroll view that is sized to the graph.
 */
using AppKit;
using ValdeTra.Mpp;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AlveTra;

namespace Velvario.ProjectMac
{
	[Register("ResourceGraphScreen")]
	public class ResourceGraphScreen : AbstractPVScreen
	{
		public ResourceGraphScreen(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ResourceGraphScreen(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			// viewName and screenFunc are inherited members; setting them in Initialize gives both
			// construction paths the same identity.
			viewName = AppDelegate.lang.HPVDictionary["kView_Resource_Graph"].ToString();
			screenFunc = MppPlusUtils.ToggleableFunctionalities.resourceGraphScreen;
		}

		public override void FillScreen()
		{
			// FillScreen passes straight to Populate with the default newItems value of true.
			Populate();
		}

		public override void AwakeFromNib()
		{
			// Note: this version of AwakeFromNib() will be called after all outlets are initialized.

			base.AwakeFromNib();
		}

		public void refreshTaskInfoButtonState()
		{
			
		}

		public override void Populate(bool newItems = true)
		{
		}

		public override System.Collections.Generic.List<RibbonButtonEnum> EnableButtons
		{
			get
			{
				// A new empty list is made on each read, so this screen lists no ribbon buttons.
				return new System.Collections.Generic.List<RibbonButtonEnum>() { };
			}
		}

		public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
		{
			if (Window != null)
			{
				var doc = Document;
			}

			var resGraphView = new ResourceGraphView();
			NSScrollView scrollView = new NSScrollView() { BackgroundColor = NSColor.White };
			scrollView.DocumentView = resGraphView;
			NSView[] subViews = resGraphView.Subviews;
			// A graph view with no subviews gives null instead of a scroll view, so the caller
			// receives no printable view.
			if (subViews.Length == 0)
			return null;
			// The frame starts at zero and takes the graph's own width and height, so the returned
			// view covers the whole graph.
			scrollView.Frame = new CGRect(0, 0, resGraphView.Frame.Width, resGraphView.Frame.Height);
			return scrollView; 
		}

		public override void GoToID(object mObject, int mID)
		{
		}

		[Outlet]
    ResourceGraphView graphView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (graphView != null)
			{
				graphView.Dispose();
				graphView = null;
			}
		}
	}
}
