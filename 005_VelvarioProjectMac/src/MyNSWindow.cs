/*
 * Document window that installs its own nested delegate and reaches its MyDocument through a
 * property or the document controller. Key, mouse and undo/redo input goes to the current grid
 * view or to the document's callback properties. Becoming main window copies the document's file
 * and screen into global app state and refreshes menus. The delegate passes resize and full-screen
 * changes to the document as relayout signals and consumes a one-shot flag that blocks zooming.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;

using Velvario.ProjectMac;

namespace Velvario.ProjectMac
{
    [Register("MyNSWindow")]
    public class MyNSWindow : NSWindow
    {
        /// <summary>
        /// Static, so all windows share it: the first window that becomes main while
        /// OpenFromProtocol is false sets it, and no later window schedules the start-up dialogs.
        /// </summary>
        public static bool DialogsShownAfterStart = false;

        public MyDocument MyDocument { get; set; }

        /// <summary>
        /// Both constructors install the delegate, so windows made in code and windows made from a
        /// native handle behave alike.
        /// </summary>
        public MyNSWindow() 
        {
            Delegate = new MyNSWindowDelegate(this);
        }

        public MyNSWindow(NativeHandle handle) : base(handle)
        {
            Delegate = new MyNSWindowDelegate(this);
        }

        /// <summary>
        /// A null URL is replaced with an empty NSUrl, and the title bar's document icon is then
        /// swapped for the application icon.
        /// </summary>
        public override NSUrl RepresentedUrl
        {
            set
            {
                base.RepresentedUrl = value ?? new NSUrl("");
                StandardWindowButton(NSWindowButton.DocumentIconButton).Image = NSApplication.SharedApplication.ApplicationIconImage;
            }
        }

        /// <summary>
        /// The grid view in the first subview of the document's embedded view gets the key first,
        /// and the event stops there if the grid handles it. When no MyDocument owns the window,
        /// the event is dropped without reaching base.KeyDown.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            var mydoc = NSDocumentController.SharedDocumentController.DocumentForWindow(this) as MyDocument;

            if (mydoc == null)
                return;

            var screen = mydoc.embeddedView.Subviews[0] as AbstractPVScreen;

            if(screen != null && screen.gridView != null)
            {
                if (screen.gridView.PerformKeyDown(theEvent))
                {
                    return;
                }
            }

            base.KeyDown(theEvent);
        }

        public class MyNSWindowDelegate : NSWindowDelegate
        {
            private MyNSWindow _myNSWindow;

            public MyNSWindowDelegate(MyNSWindow myNSWindow)
            {
                _myNSWindow = myNSWindow;
            }

            public override void WillClose(NSNotification notification)
            {
                AppDelegate.Instance.SetSelectViewMenuNoFileOpen();
            }

            /// <summary>
            /// Each resize relays out the ribbon tabs and the Tell Me search bar, then raises
            /// OnEnterInFullScreen, the same signal FullScreen and FullScreenOff raise after
            /// relayout.
            /// </summary>
            public override void DidResize(NSNotification notification)
            {
                if (_myNSWindow.MyDocument != null)
                {
                    _myNSWindow.MyDocument.Ribbon.AdjustRibbonTabsSizeOnWindowResize(_myNSWindow.MyDocument);
                    _myNSWindow.MyDocument.TellMeControlController?.AdjustTellMeSearchBarTextViewFrame();
                    _myNSWindow.MyDocument.OnEnterInFullScreen?.Invoke();
                }
            }

            public override void DidExitFullScreen(NSNotification notification)
            {
                _myNSWindow.MyDocument.OnEnterInFullScreen?.Invoke();
            }

            public override void DidEnterFullScreen(NSNotification notification)
            {
                _myNSWindow.MyDocument.OnEnterInFullScreen?.Invoke();
            }

            public override CGSize WillUseFullScreenContentSize(NSWindow window, CGSize proposedSize)
            {
                _myNSWindow.MyDocument.OnEnterInFullScreen?.Invoke();
                return proposedSize;
            }

            /// <summary>
            /// AppHeaderDoubleClick is a one-shot flag: when it is set, this zoom is refused and
            /// the flag cleared, so the next zoom request goes ahead. Without a document, zooming
            /// is allowed.
            /// </summary>
            public override bool ShouldZoom(NSWindow window, CGRect newFrame)
            {
                if(_myNSWindow != null && _myNSWindow.MyDocument != null)
                {
                    var shouldExecute = !_myNSWindow.MyDocument.AppHeaderDoubleClick;
                    _myNSWindow.MyDocument.AppHeaderDoubleClick = false;
                    return shouldExecute;
                }

                return true;
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            this.MyDocument.OnMouseDown?.Invoke(theEvent, this);
        }

        public override void KeyUp(NSEvent theEvent)
        {
            base.KeyUp(theEvent);
            this.MyDocument.OnKeyUp?.Invoke(theEvent, this);
        }

        /// <summary>
        /// Global.app is pointed at this document's file and screen control only when the current
        /// screen is an INewScreen. UnassignedRes is copied only when non-null, so otherwise the
        /// earlier value stays.
        /// </summary>
        public override void BecomeMainWindow()
        {
            base.BecomeMainWindow();

            var myDocument = NSDocumentController.SharedDocumentController.DocumentForWindow(this) as MyDocument;
            if (myDocument == null)
                return;
            if (myDocument.CurrentScreen is INewScreen)
            {
                var screen = (INewScreen)myDocument.CurrentScreen;
                AlveTra.Global.app.mFile = myDocument.mppFile;
                AlveTra.Global.app.activeView = screen.GetScreenControl();
                AlveTra.Global.app.upperView = screen.GetScreenControl();
                if (myDocument.UnassignedRes != null)
                {
                    AlveTra.Global.app.UnassignedRes = myDocument.UnassignedRes;
                }
            }

            myDocument.RefreshMenuItemEnableDisable();
            MinSize = new CGSize(480, 320);

            if (NSApplication.SharedApplication.Delegate is AppDelegate appDel)
            {
                // Menu item states follow task-update mode, and the select-view menu is refreshed
                // only outside that mode.
                appDel.SetStateForMenuItems(myDocument.IsInTaskUpdateMode);
                if (!myDocument.IsInTaskUpdateMode)
                {
                    AppDelegate.Instance.UpdateSelectView(myDocument, false);
                }
            }

            if (!DialogsShownAfterStart && !((MyDocumentController)NSDocumentController.SharedDocumentController).OpenFromProtocol)
            {
                DialogsShownAfterStart = true;

                // The dialogs run on the main thread 200 ms later, after this activation has
                // finished, rather than inside BecomeMainWindow.
                InvokeOnMainThread(async () =>
                {
                    await Task.Delay(200);

                    InvokeOnMainThread(() =>
                    {
                        AppDelegate.Instance.ShowDialogsAfterAppStart();
                    });
                });
            }
        }

        /// <summary>
        /// Exported for the standard undo: and redo: actions and forwarded to the document's
        /// UndoAction and RedoAction, each of which may be unset.
        /// </summary>
        [Export("undo:")]
        public void undo(NSObject sender)
        {
            var doc = NSDocumentController.SharedDocumentController.DocumentForWindow(this) as MyDocument;
            doc.UndoAction?.Invoke();
        }

        [Export("redo:")]
        public void redo(NSObject sender)
        {
            var doc = NSDocumentController.SharedDocumentController.DocumentForWindow(this) as MyDocument;
            doc.RedoAction?.Invoke();
        }
    }
}
