/*
 * A modal window in which the user picks between sharing the project and sharing a view by
 * clicking one of two images. ShowDialog checks the share-link right and runs the modal loop. A
 * click stores the choice and closes the window, and windowWillClose stops the loop. ShowDialog
 * then hides the window, and the caller reads ResultShareType. It stays None, the enum default, if
 * the window is closed without a click. Its value is not reset between shows.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using System.Net.Http;
using static MppPlusUtils;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// The registered name lets the nib create this controller.
    /// </summary>
    [Register("ShareTypeChooser")]
    public class ShareTypeChooser : NSWindowController
    {
        public enum ShareTypes { None, Project, View };
        public ShareTypes ResultShareType;
        /// <summary>
        /// Loads the window from the nib named "ShareTypeChooser".
        /// </summary>
        public ShareTypeChooser() : base("ShareTypeChooser")
        {
            Initialize();
        }

        public ShareTypeChooser(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        [Export("initWithCoder:")]
        public ShareTypeChooser(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {
        }
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// Runs after the nib outlets are connected, so the image views and labels exist when they
        /// are set up here.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            InitViews();
            SetActions();
            SetLanguages();
        }

        public void SetLanguages()
        {
            messageLabel.StringValue = MyDocument.GetRibbonText("kShareTypeChooser_Msg");

            shareProjectLabel.StringValue = MyDocument.GetRibbonText("TgfDlg_Share_ShareProject");
            shareViewLabel.StringValue = MyDocument.GetRibbonText("TgfDlg_ShareView_ShareView");
        }

        /// <summary>
        /// Both NSImages are given the same 170 by 160 size.
        /// </summary>
        public void InitViews()
        {
            var imageSize = new CGSize(170, 160);
            shareViewImageView.Image = MacUtils.loadImageFromBundle("Images/Timeline/copy-timeline.png");
            shareViewImageView.Image.Size = imageSize;

            shareProjectImageView.Image = MacUtils.loadImageFromBundle("Images/Timeline/share.png");
            shareProjectImageView.Image.Size = imageSize;
        }

        /// <summary>
        /// Each image view gets its own click recognizer, which maps that image to one share type.
        /// </summary>
        public void SetActions()
        {
            var clickViewGesture = new NSClickGestureRecognizer(ImageViewClicked);
            shareViewImageView.AddGestureRecognizer(clickViewGesture);

            var clickProjectGesture = new NSClickGestureRecognizer(ImageProjectClicked);
            shareProjectImageView.AddGestureRecognizer(clickProjectGesture);
        }

        /// <summary>
        /// Close triggers windowWillClose, which ends the modal loop, so the result must be set
        /// before it.
        /// </summary>
        private void ImageProjectClicked()
        {
            ResultShareType = ShareTypes.Project;
            Close();
        }

        private void ImageViewClicked()
        {
            ResultShareType = ShareTypes.View;
            Close();
        }

        /// <summary>
        /// Without the share-link right this returns without showing anything, and ResultShareType
        /// keeps its previous value. RunModalForWindow blocks until StopModal is called.
        /// </summary>
        public void ShowDialog()
        {
            if (!MyDocument.CurrentDocument.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.shareLink))
            {
                return;
            }

            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        /// <summary>
        /// Ends the modal loop started in ShowDialog. Without it, RunModalForWindow would not
        /// return after Close.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        private NSTextField messageLabel { get; set; }

        [Outlet]
        private NSImageView shareProjectImageView { get; set; }

        [Outlet]
        private NSTextField shareProjectLabel { get; set; }

        [Outlet]
        private NSImageView shareViewImageView { get; set; }

        [Outlet]
        private NSTextField shareViewLabel { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (messageLabel != null)
            {
                messageLabel.Dispose();
                messageLabel = null;
            }

            if (shareProjectImageView != null)
            {
                shareProjectImageView.Dispose();
                shareProjectImageView = null;
            }
            if (shareViewImageView != null)
            {
                shareViewImageView.Dispose();
                shareViewImageView = null;
            }
            if (shareProjectLabel != null)
            {
                shareProjectLabel.Dispose();
                shareProjectLabel = null;
            }

            if (shareViewLabel != null)
            {
                shareViewLabel.Dispose();
                shareViewLabel = null;
            }

        }
    }
}
