/*
 * Shows the project as a network diagram of task nodes and keeps the screen's selected item in
 * step with the selected node. Populate generates a NetworkDiagramViewModelPackage from the
 * document's file into _diagramModel and fills the diagram outlet with it. Print builds a separate
 * diagram inside a white scroll view sized to that diagram, then rebuilds the on-screen diagram
 * from the printed document. GoToID scrolls to and selects a node by task ID.
 */
using CoreGraphics;
using Foundation;
using AppKit;
using Velvario.CommonAppLogic;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Network Screen.
    /// </summary>
    [Register("NetworkDiagramScreen")]
	public class NetworkDiagramScreen : AbstractPVScreen
    {
        //Reference to outlet NetworkDiagramView
        [Outlet]
        NetworkDiagramView diagramView { get; set; }

        //Reference to decription model
        NetworkDiagramViewModelPackage _diagramModel;

		//Constructors
		public NetworkDiagramScreen (NativeHandle handle) : base (handle)
		{
            Initialize();
        }

        [Export ("initWithCoder:")]
        public NetworkDiagramScreen (NSCoder coder) : base (coder)
		{
            Initialize();
        }

        void Initialize()
        {
            viewName = AppDelegate.lang.HPVDictionary["kView_Network_Diagram"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.networkDiagramScreen;
        }

        public override void FillScreen()
        {
            Populate();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        public void refreshTaskInfoButtonState()
        {
            // With no node selected, SelectedItem keeps its previous value.
            NetworkDiagramNode node = diagramView.selectedTask;
            if (node == null)
                return;
            SelectedItem = node.package.task;
        }

        public override void Populate(bool newItems = true)
        {
            //Create view model and populate diagram with it
            _diagramModel = diagramView.diagramModel.GenerateViewModelPackage(Document.mppFile) as NetworkDiagramViewModelPackage;
            diagramView.Populate(Document.mppFile, _diagramModel);
        }

        //List of buttons the default ribbon toolbar should enable
        public override System.Collections.Generic.List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return new System.Collections.Generic.List<RibbonButtonEnum> { RibbonButtonEnum.Filter, RibbonButtonEnum.Outline,
                    RibbonButtonEnum.LevelAll, RibbonButtonEnum.LevelResources, RibbonButtonEnum.ClearLevelling };
            }
        }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            // Without a window, the passed document is used in place of this screen's Document.
            MyDocument doc = Window == null ? myDocument : Document;

            NetworkDiagramView diag = new NetworkDiagramView();
            NSScrollView scrollView = new NSScrollView()
            {
                BackgroundColor = NSColor.White
            };
            scrollView.DocumentView = diag;

            diag.Populate(doc.mppFile, diag.diagramModel.GenerateViewModelPackage(doc.mppFile) as NetworkDiagramViewModelPackage);
            // A diagram that produced no subviews gives no print view.
            if (diag.Subviews.Length == 0)
                    return null;
            scrollView.Frame = new CGRect(0, 0, diag.Frame.Width, diag.Frame.Height);
            // After the print copy is built, the on-screen diagram is regenerated and refilled
            // from the same document.
            _diagramModel = diagramView.diagramModel.GenerateViewModelPackage(doc.mppFile) as NetworkDiagramViewModelPackage;
            diagramView.Populate(doc.mppFile, _diagramModel);
            return scrollView;
        }

        public override void GoToID(object mObject, int mID)
        {
            // Stops at the first node whose task ID matches; with no match, the view is left
            // unchanged.
            foreach(NetworkDiagramNode node in diagramView.taskNodes)
            {
                if(node.package.task.ID == mID)
                {
                    // Scrolls to the node's x, and to its y minus one node height.
                    diagramView.ScrollPoint(new CGPoint(node.Frame.X, node.Frame.Y - node.Frame.Height));
                    diagramView.selectedTask = node;
                    // After the node is marked for redraw, the selection is pushed to SelectedItem
                    // through the window document's embedded view, whose first subview is cast to
                    // NetworkDiagramScreen.
                    node.NeedsDisplay = true;
                    ((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).embeddedView.Subviews[0] as NetworkDiagramScreen).
                                                            refreshTaskInfoButtonState();
                    return;
                }
            }
        }

        /// <summary>
        /// Disposes the outlet if it is set and clears it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (diagramView != null)
            {
                diagramView.Dispose();
                diagramView = null;
            }
        }
    }
}
