/*
 * Owns a standard popup view loaded from the "BottomPopupAdView" nib and wires its two
 * interactions. Close removes the view, then calls the OnDismissClicked hook, then raises
 * OnDismissed. A click on the first subview calls OnActionClicked and then raises
 * OnActionExecuted. Subclasses fill in the text through InitializeAd and track clicks through the
 * hooks. Remove takes the view down and raises OnRemoved, which the ad manager listens to.
 */
using System;

using Foundation;
using AppKit;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;
using CoreGraphics;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    [Register("BottomPopupAdViewController")]
    public class BottomPopupAdViewController : NSViewController, IAdViewController
    {
        public event EventHandler OnRemoved;

        public event EventHandler OnDismissed;

        public event EventHandler OnActionExecuted;

        #region Constructors

        // Called when created from unmanaged code
        public BottomPopupAdViewController(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public BottomPopupAdViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public BottomPopupAdViewController() : base("BottomPopupAdView", NSBundle.MainBundle)
        {
            Initialize();
        }

        public BottomPopupAdView View
        {
            get { return (BottomPopupAdView)base.View; }
        }

        #endregion

        /// <summary>
        /// Every constructor calls this. Reading View loads the nib first, and setting
        /// ViewController gives the manager its way from the view back to this controller.
        /// </summary>
        void Initialize()
        {
            View.AcceptsTouchEvents = true;
            View.ViewController = this;

            View.CloseButton.Activated += (s, e) =>
            {
                View.RemoveFromSuperview();
                OnDismissClicked(s);
                OnDismissed?.Invoke(s, e);
            };

            // The click is attached to the view's first subview, so the layout's first subview
            // must be the clickable area.
            View.Subviews[0].AddGestureRecognizer(new NSClickGestureRecognizer(() =>
            {
                OnActionClicked(View);
                OnActionExecuted?.Invoke(View, EventArgs.Empty);
            }));

            // Called from the base constructor, so a subclass's InitializeAd runs before that
            // subclass's own constructor body.
            InitializeAd();
        }

        protected virtual void InitializeAd()
        {

        }

        protected virtual void OnDismissClicked(object sender)
        {

        }

        protected virtual void OnActionClicked(object sender)
        {

        }

        public void Remove()
        {
            View.RemoveFromSuperview();
            // The sender is null. Listeners use the event only as a signal.
            OnRemoved?.Invoke(null, EventArgs.Empty);
        }
    }
}
