/*
 * Controls the backstage view loaded from the "BackStageView" nib and passes its events out to the
 * owner. AwakeFromNib styles the back button and maps the view's option, close and upgrade-ad
 * events onto the controller's own event and Action fields. Depending on the AppDelegate flags, it
 * also inserts a sign-in control into the right pane and builds the open and save-as lists. The
 * public Init and Refresh methods are thin forwards to the view. Reading the View property also
 * attaches this controller's document to it.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using Velvario.ProjectMac.VelvarioTracking;
using Microsoft.AppCenter.Analytics;

namespace Velvario.ProjectMac
{
    [Register("BackStageViewController")]
    public class BackStageViewController : NSViewController
    {
        public delegate void Activated(NSButton sender);

        public event Activated BackButtonActivated;

        /// <summary>
        /// The document handed to the view each time View is read. It is null when the controller
        /// is built from a handle or a coder.
        /// </summary>
        MyDocument myDocument;

        SignInControlController _signInControlController;

        public BackStageViewController(NativeHandle handle)
            : base(handle)
        {
            Initialize();
        }
        [Export("initWithCoder:")]
        public BackStageViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "BackStageView" nib from the main bundle. The document is stored after the
        /// base constructor returns, so it reaches the view through the View getter rather than
        /// during nib loading.
        /// </summary>
        public BackStageViewController(MyDocument myDocument) : base("BackStageView", NSBundle.MainBundle)
        {
            this.myDocument = myDocument;
            Initialize();
        }
        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            backButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/fileButton.png");
            backButton.Bordered = false;
            backButton.Cell.BackgroundColor = AppDelegate.themeColor;

            // Clicks on the back button are passed through to BackButtonActivated. When nothing is
            // subscribed, the click does nothing.
            backButton.Activated += delegate
            {
                if (BackButtonActivated != null)
                    BackButtonActivated(backButton);
            };

            View.OptionActivated += new BackStageView.Activated(delegate
            {
                OptionsActivated?.Invoke();
            });

            View.CloseActivated += new BackStageView.Activated(delegate
            {
                CloseButtonActivated?.Invoke();
            });

            // The upgrade ad first raises the same event as the back button, then records the
            // tracking event, and only then starts the upgrade flow.
            View.UpgradeToBusinessAdActivated += new BackStageView.Activated(delegate
            {
                if (BackButtonActivated != null)
                {
                    BackButtonActivated(backButton);
                }

                HTrack.TrackEvent(HTrack.Events.HPM_Ads_Backstage_UpgradeToBusiness_Click);
                AppDelegate.UpgradeToBusiness();
            });

            pageRight.backgroundColor = NSColor.White;

            if (AppDelegate.UPS)
            {
                // The sign-in control is created only when UPS is on and the app is either not
                // Enterprise or is the store build. Otherwise _signInControlController stays null.
                if (!AppDelegate.Enterprise || AppDelegate.InStore)
                {
                    _signInControlController = new SignInControlController();
                    var signInControl = _signInControlController.View;

                    _signInControlController.OnAccountSettingsActivated = () =>
                    {
                        View.SelectAccountPage();
                    };

                    // Pins the control to the right edge and to the high-Y edge of pageRight,
                    // which is the top in unflipped coordinates. For example, an 800×600 pane and
                    // a 200×40 control give an origin of (600, 560).
                    signInControl.Frame = new CGRect(pageRight.Frame.Width - signInControl.Frame.Width,
                                                                        pageRight.Frame.Height - signInControl.Frame.Height,
                                                                        signInControl.Frame.Width, signInControl.Frame.Height);
                    pageRight.AddSubview(signInControl);
                }
            }

            // Enterprise builds fill the open and save-as lists at load time, without the Drive365
            // entry.
            if (AppDelegate.Enterprise)
            {
                InitOpenAndSaveAs(false);
            }
        }

        /// <summary>
        /// Runs every time the view appears, so the export buttons and the unsaved-project button
        /// reflect the current document state.
        /// </summary>
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            ((BackStageView)base.View).RefreshExportButtonsState();
            SetOpenUnsavedProject();
        }

        /// <summary>
        /// Hides NSViewController.View. Each read writes myDocument into the view before returning
        /// it, so any caller that goes through this property keeps the view's document in step with
        /// the controller.
        /// </summary>
        public BackStageView View
        {
            get
            {
                ((BackStageView)base.View).MyDocument = myDocument;
                return (BackStageView)base.View;
            }
        }

        /// <summary>
        /// Valid only when the sign-in controller was created in AwakeFromNib. Otherwise the field
        /// is null and reading View on it throws.
        /// </summary>
        public SignInControl SignInControl
        {
            get
            {
                return _signInControlController.View;
            }
        }


        public SignInControlController SignInControlController
        {
            get
            {
                return _signInControlController;
            }
        }

        public System.Action OptionsActivated;
        public System.Action CloseButtonActivated;

        public void InitMenu(bool shouldRefreshSelectedPage = true)
        {
            View.InitMenu(shouldRefreshSelectedPage);
        }



        public void InitInfo()
        {
            View.InitInfo();
        }


        public void SetupOrganizationTemplateUI()
        {
            View.SetupOrganizationTemplateUI();
        }

        public void InitOpenAndSaveAs(bool shouldAddDrive365)
        {
            View.InitOpenFrom(shouldAddDrive365);
            View.InitSaveAs(shouldAddDrive365);
        }

        public void SetOpenUnsavedProject()
        {
            View.SetOpenUnsavedButton();
        }

        public void RefreshAccountInformation()
        {
            View.RefreshAccountInformation();
        }

        [Outlet]
        NSButton backButton { get; set; }

        [Outlet]
        CustomBackgroundNSView pageRight { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears the reference. Calling it a second time does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (backButton != null)
            {
                backButton.Dispose();
                backButton = null;
            }

            if (pageRight != null)
            {
                pageRight.Dispose();
                pageRight = null;
            }
        }
    }
}
