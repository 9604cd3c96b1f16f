/*
 * Shows a collaboration notice window on the main thread without blocking the caller, and closes
 * it again on request. CollaborationInfoDialog keeps the text, the connect flag and the two button
 * callbacks. It copies them into a new CollaborationInfoForm only when its queued block runs on
 * the main thread, so the setters and ConnectIsShown must be set before that. The form runs its
 * window modally; closing it fires windowWillClose, which stops the modal loop so showDialog can
 * hide the window and return.
 */
using System;
using ValdeTra;

using Foundation;
using ObjCRuntime;
using CollaborationService.Shared.Models;
using AppKit;
using System.Threading.Tasks;

using AlveTra;

namespace Velvario.ProjectMac.Dialogs.Collaborative
{
    public class CollaborationInfoDialog : AlveTra.Collaborative_Gantt_Chart.ICollaborationInfoDialog
    {
        /// <summary>
        /// Set as soon as a show is requested, before any window exists, so repeated calls return
        /// early; it is cleared only inside CloseDialog's main-thread block.
        /// </summary>
        bool _isShown = false;

        string _text;

        CollaborationInfoForm _instanceDialog;

        /// <summary>
        /// Supplied by the caller to run an action on the UI thread; when it is null, neither
        /// showing nor closing does anything.
        /// </summary>
        public Action<Action> InvokeOnMainThread; 

        Action _cancelAction;
        Action _connectAction;

        public void ShowDialogNonBlocking()
        {
            if (_isShown)
                return;

            _isShown = true;

            // Task.Run hands the dispatch to a pool thread so this method returns at once, even
            // though showDialog then blocks the main thread in a modal loop.
            Task.Run(() => InvokeOnMainThread?.Invoke(() =>
            {
                // If collaboration is no longer active when the block runs, no form is created,
                // and _isShown stays set until CloseDialog.
                if (Global.app.InCollaboration)
                {
                    _instanceDialog = new CollaborationInfoForm(ConnectIsShown, _text);
                    _instanceDialog.SetActionOnCancel(_cancelAction);
                    _instanceDialog.SetActionOnConnect(_connectAction);
                    _instanceDialog.showDialog();
                }
            }));
        }

        public void SetMainText(string text)
        {
            _text = text;
        }

        public void SetActionOnCancel(Action action)
        {
            _cancelAction = action;
        }

        public void SetActionOnConnect(Action action)
        {
            _connectAction = action;
        }

        public bool ConnectIsShown { get; set; }

        public void CloseDialog()
        {
            if (_isShown)
            {
                InvokeOnMainThread?.Invoke(() =>
                {
                    _isShown = false;
                    _instanceDialog?.CloseDialog();
                });
            }
        }
    }

    [Register("CollaborationInfoForm")]
    public class CollaborationInfoForm : NSWindowController
    {
        Action _cancelAction;

        Action _connectAction;

        bool _connectIsShown;

        string _text;

        public CollaborationInfoForm(bool connectIsShown, string text) : base("CollaborationInfoForm")
        {
            _connectIsShown = connectIsShown;
            _text = text;
        }

        public CollaborationInfoForm(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CollaborationInfoForm(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // _text and _connectIsShown come from the constructor, which runs before the nib loads
            // on first access to Window in showDialog.
            mainTextLabel.StringValue = _text;

            connectButton.Hidden = !_connectIsShown;

            // Moves Cancel into Connect's place so that a lone Cancel button leaves no gap.
            if (connectButton.Hidden)
                cancelButton.Frame = connectButton.Frame;

            connectButton.Activated += (object sender, EventArgs e) =>
            {
                _connectAction?.Invoke();
            };

            cancelButton.Activated += (object sender, EventArgs e) =>
            {
                _cancelAction?.Invoke();
            };

        }

        public void CloseDialog()
        {
            Close();
        }

        public void SetActionOnCancel(Action action)
        {
            _cancelAction = action;
        }

        public void SetActionOnConnect(Action action)
        {
            _connectAction = action;
        }

        public void showDialog()
        {
            this.Window.Center();

            // Blocks here until WindowWillClose calls StopModal, for example after CloseDialog
            // closes the window.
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
        NSButton connectButton { get; set; }

        [Outlet]
        NSTextField mainTextLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (connectButton != null)
            {
                connectButton.Dispose();
                connectButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (mainTextLabel != null)
            {
                mainTextLabel.Dispose();
                mainTextLabel = null;
            }
        }
    }
}
