/*
 * Controller for the upgrade layout, loaded from the "UpgradeToBusinessPopupAdView" nib. Its
 * wiring matches the standard popup controller, but View is typed to the upgrade layout so
 * subclasses can reach UnlockLabel. Close removes the view, then calls OnDismissClicked, then
 * raises OnDismissed. A click on the first subview calls OnActionClicked, then raises
 * OnActionExecuted. Remove takes the view down and raises OnRemoved, which the ad manager uses to
 * schedule the next ad.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts.UpgradeToBusiness
{
    [Register("UpgradeToBusinessPopupAdViewController")]
    public class UpgradeToBusinessPopupAdViewController : NSViewController, IAdViewController
    {
        public event EventHandler OnRemoved;

        public event EventHandler OnDismissed;

        public event EventHandler OnActionExecuted;

        #region Constructors

        // Called when created from unmanaged code
        public UpgradeToBusinessPopupAdViewController(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public UpgradeToBusinessPopupAdViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public UpgradeToBusinessPopupAdViewController() : base("UpgradeToBusinessPopupAdView", NSBundle.MainBundle)
        {
            Initialize();
        }

        public Layouts.UpgradeToBusiness.UpgradeToBusinessPopupAdView View
        {
            get { return (Layouts.UpgradeToBusiness.UpgradeToBusinessPopupAdView)base.View; }
        }

        #endregion

        /// <summary>
        /// Reading View here triggers the nib load. The back-reference lets the manager find this
        /// controller from the view that GetAdViewByType returns.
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

            // The first subview of the layout is the clickable action area, so the order of
            // subviews in the nib matters.
            View.Subviews[0].AddGestureRecognizer(new NSClickGestureRecognizer(() =>
            {
                OnActionClicked(View);
                OnActionExecuted?.Invoke(View, EventArgs.Empty);
            }));

            // Runs from the base constructor, before the body of any subclass constructor.
            // InitializeAd must therefore not depend on subclass fields set there.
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
            // Raised with a null sender after the view leaves its superview.
            OnRemoved?.Invoke(null, EventArgs.Empty);
        }
    }
}
