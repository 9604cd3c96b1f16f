/*
 * Provides a read-only dropdown field that lets the user pick one of two roles, Editor (index 0)
 * or Read Only (index 1), from a popover built entirely in code. Initialize builds a gray content
 * view holding two white button rows and a hidden animated loader, then hands that view to the
 * base class through popupView. A click near the field's right edge opens the popover in a loading
 * state and refreshes subscription data on a background task. Back on the main thread it hides the
 * loader and sets BuyMoreEnabled, which shows or hides the buy button, enables or disables Editor,
 * and switches the popover width between 250 and 100.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using System;
using SolroTro;
using Velvario.GlobalTemplate.Standard;
using System.Threading.Tasks;

namespace Velvario.ProjectMac.Unify.Team
{
    [Register("RolePicker")]
	public class RolePicker : TextFieldWithDropdown
	{
        /// <summary>
        /// Shared by the content view, both rows and the loader; RefreshBuyMore sets it to 250 when
        /// the buy button is visible and to 100 when it is not, and UpdateWidth applies it to every
        /// frame.
        /// </summary>
        private int _popoverWidth = 250;

        NSButton editorButton, readOnlyButton, buySubscriptionsButton;
        NSImageView loadingImageView;
        /// <summary>
        /// 0 means Editor and 1 means Read Only; it is set together with the displayed text by each
        /// button and by SelectItem, so callers can read the chosen role here instead of parsing
        /// StringValue.
        /// </summary>
        public int IndexOfSelectedItem;
        CustomBackgroundNSView _contentView, _firstRowView, _secondRowView;


        private bool _buyMoreEnabled;
        public bool BuyMoreEnabled {
            get {
                return _buyMoreEnabled;

            }
            // If Initialize has not built the buttons yet, only the flag is stored and the layout
            // is left untouched until a later assignment.
            set {
                _buyMoreEnabled = value;
                if( buySubscriptionsButton == null )
                {
                    return;
                }
                RefreshBuyMore();
            }
        }

        /// <summary>
        /// Raised by the buy button; may be null, hence the null-conditional invokes.
        /// </summary>
        public Action ShowBuyMoreSubscriptions;


        public RolePicker ()
		{
            Initialize();
        }

        public RolePicker(CGRect frame) : base(frame)
        {
            Initialize();
        }

        /// <summary>
        /// Skips Initialize; for nib-loaded instances AwakeFromNib builds the popover contents
        /// instead.
        /// </summary>
        public RolePicker(NativeHandle handle) : base (handle)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // With typing disabled, the role can only change through the popover buttons or
            // SelectItem.
            Editable = false;
            Initialize();
        }

        public void UpdateText(string value)
        {
            StringValue = value;
        }

        private void Initialize()
        {
            // Both are turned on here and turned off again in DidEndEditing.
            Completes = true;
            UsesDataSource = true;

            // The content is 57 high: the first row sits at y 29 and the second at y 0, each 28
            // high, so a 1-point strip of the gray background shows between them as a separator.
            _contentView = new CustomBackgroundNSView(new CGRect(0,0, _popoverWidth, 57));
            _contentView.backgroundColor = NSColor.Gray;

            _firstRowView = new CustomBackgroundNSView(new CGRect(0, 29, _popoverWidth, 28));
            _firstRowView.backgroundColor = NSColor.White;

            // Spans x 100 to 250, to the right of Editor, so it only fits when the width is 250.
            buySubscriptionsButton = new NSButton(new CGRect(100, 0, 150, 28));
            // The title is chosen from the trial state once, when the popover is built.
            buySubscriptionsButton.Title = UPSHelper.Instance.IsInTrial() ? MyDocument.GetRibbonText("TgfDlg_AddLicenses") : MyDocument.GetRibbonText("TgfDlg_AddNewMember_BuyMoreLicenses");
            buySubscriptionsButton.SetButtonType(NSButtonType.MomentaryPushIn);
            buySubscriptionsButton.Bordered = false;
            buySubscriptionsButton.Cell.BackgroundColor = NSColor.White;
            buySubscriptionsButton.AttributedTitle = new NSAttributedString(
                buySubscriptionsButton.Title,
                buySubscriptionsButton.Font,
                AppDelegate.themeColor,
                null, null, null, null, NSUnderlineStyle.Single, NSUnderlineStyle.None,
                new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }
                );
            buySubscriptionsButton.Alignment = NSTextAlignment.Center;
            buySubscriptionsButton.ToolTip = AppDelegate.lang.ValueForKey("kUps_NoSubscriptionAvailable");
            buySubscriptionsButton.Image = MacUtils.loadImageFromBundle("Images/Unify/information.png");
            buySubscriptionsButton.ImagePosition = NSCellImagePosition.ImageLeft;
            // Buying also selects Read Only (index 1) and closes the popover before deciding what
            // to show.
            buySubscriptionsButton.Activated += (sender, e) =>
            {          
                UpdateText("Read Only");
                IndexOfSelectedItem = 1;
                ClosePopover();

                // In the store build, only a trial with auto-renew forwards to
                // ShowBuyMoreSubscriptions and every other state shows a modal alert; outside the
                // store build the callback is invoked directly.
                if (AppDelegate.InStore)
                {
                    if (UPSHelper.Instance.IsInTrial() && UPSHelper.Instance.IsAutoRenewEnabled())
                    {
                        ShowBuyMoreSubscriptions?.Invoke();
                        return;
                    }

                    var messageBox = new NSAlert { MessageText = "For more information about purchases please contact us at contact@vendor.example!" };
                    messageBox.RunModal();
                    return;
                }              

                ShowBuyMoreSubscriptions?.Invoke();
            };


            editorButton = new NSButton(new CGRect(0, 0, 100, 28));
            editorButton.Title = "Editor";
            editorButton.SetButtonType(NSButtonType.MomentaryPushIn);
            editorButton.Bordered = false;
            editorButton.Alignment = NSTextAlignment.Center;
            editorButton.Cell.BackgroundColor = NSColor.White;
            editorButton.AttributedTitle = new NSAttributedString(
                editorButton.Title,
                editorButton.Font,
                NSColor.Black,
                null, null, null, null, NSUnderlineStyle.None, NSUnderlineStyle.None,
                new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }
                );
            editorButton.Activated += (sender, e) =>
            {
                UpdateText("Editor");
                IndexOfSelectedItem = 0;
                ClosePopover();
            };


            _firstRowView.AddSubview(editorButton);
            _firstRowView.AddSubview(buySubscriptionsButton);
            _contentView.AddSubview(_firstRowView);
            



            _secondRowView = new CustomBackgroundNSView(new CGRect(0, 0, _popoverWidth, 28));
            _secondRowView.backgroundColor = NSColor.White;
            readOnlyButton = new NSButton(new CGRect(0, 0, 100, 28));
            readOnlyButton.Title = "Read only";
            readOnlyButton.Bordered = false;
            readOnlyButton.SetButtonType(NSButtonType.MomentaryPushIn);
            readOnlyButton.Alignment = NSTextAlignment.Center;
            readOnlyButton.Cell.BackgroundColor = NSColor.White;
            readOnlyButton.AttributedTitle = new NSAttributedString(
                readOnlyButton.Title,
                readOnlyButton.Font,
                NSColor.Black,
                null, null, null, null, NSUnderlineStyle.None, NSUnderlineStyle.None,
                new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }
                );
            readOnlyButton.Activated += (sender, e) =>
            {
                UpdateText("Read Only");
                IndexOfSelectedItem = 1;
                ClosePopover();
            };

            // Centered over the rows and hidden until SetLoadingState(true); UpdateWidth later
            // reframes it to the current width.
            loadingImageView = new NSImageView()
            {
                Image = MacUtils.loadImageFromBundle("Images/loading_transparent.gif"),
                Frame = new CGRect(new CGPoint(95,0), new CGSize(60, 60)),
                Animates = true,
                Hidden = true
            };


            _secondRowView.AddSubview(readOnlyButton);
            _contentView.AddSubview(_secondRowView);


            _contentView.AddSubview(loadingImageView);

            // The base class presents whatever view is in popupView, so this assignment is what
            // makes the rows appear.
            popupView = _contentView;

        }

        /// <summary>
        /// Programmatic selection; any index other than 0 or 1 leaves both the text and
        /// IndexOfSelectedItem unchanged, and the popover is not closed.
        /// </summary>
        public override void SelectItem(nint itemIndex)
        {
            if (itemIndex == 0)
            {
                UpdateText("Editor");
                IndexOfSelectedItem = 0;
                return;
            }
            if (itemIndex == 1)
            {
                IndexOfSelectedItem = 1;
                UpdateText("Read Only");
            }
        }

        public override void DidEndEditing(NSNotification notification)
        {
            Completes = false;
            UsesDataSource = false;
            base.DidEndEditing(notification);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Converts the click from window into field coordinates; anything left of the last 20
            // points is handled like an ordinary text field click, so only the right-edge area
            // opens the popover.
            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);

            if (location.X < this.Bounds.Width - 20)
            {
                base.MouseDown(theEvent);
                return;
            }

            if (Enabled)
            {

                // Entering the loading state before Show makes the popover first appear with only
                // the loader.
                SetLoadingState(true);

                popover.Show(Frame, PopupContainer, NSRectEdge.MinYEdge);

                // The server refresh runs off the main thread; every view change after it is
                // marshalled back through BeginInvokeOnMainThread because AppKit views must be
                // updated on the main thread.
                Task.Run(() => {
                    //request subscription from server...
                    UPSHelper.Instance.RefreshSubscriptionFromServer(false, true, true, false);

                    BeginInvokeOnMainThread(() =>
                    {
                        //disable loader
                        SetLoadingState(false);

                        // A null value counts as false.
                        var purchasedTrial = UPSHelper.Instance.SubscriptionResponse.BussinesTrialWhilePurchased ?? false;
                        // Because && binds tighter than ||, this is true when not in trial, or in
                        // trial with auto-renew; only a trial without auto-renew gives false.
                        // BuyMoreEnabled then also requires GetQtyAvailable() <= 0, so with a
                        // quantity of 2 the buy button stays hidden whatever the trial state.
                        var subscriptionEnded = UPSHelper.Instance.IsInTrial() && UPSHelper.Instance.IsAutoRenewEnabled()
                                             || !UPSHelper.Instance.IsInTrial();

                        //note: if sent order wasn't processed yet but is a busnsess trial buymore needs to be visible
                        BuyMoreEnabled = (subscriptionEnded || purchasedTrial) && UPSHelper.Instance.GetQtyAvailable() <= 0;
                    });
                });
              
            }

           
        }

        

        /// <summary>
        /// Heights stay fixed at 57 and 28; only widths follow _popoverWidth, and popupView is
        /// reassigned after the frame change. The loader takes the middle third: at 250 wide,
        /// integer division gives x 83 and width 83; at 100 wide, x 33 and width 33.
        /// </summary>
        private void UpdateWidth()
        {
            _contentView.Frame = new CGRect(_contentView.Frame.X, _contentView.Frame.Y, _popoverWidth, 57);

            popupView = _contentView;

            _firstRowView.Frame = new CGRect(_firstRowView.Frame.X, _firstRowView.Frame.Y, _popoverWidth, _firstRowView.Frame.Height);
            _secondRowView.Frame = new CGRect(_secondRowView.Frame.X, _secondRowView.Frame.Y, _popoverWidth, _secondRowView.Frame.Height);

            loadingImageView.Frame = new CGRect(new CGPoint(_popoverWidth / 3, 0),new CGSize(_popoverWidth / 3, 57));
        }

        /// <summary>
        /// Shows either the loader or the two rows, never both; the white background while loading
        /// hides the gray separator strip.
        /// </summary>
        private void SetLoadingState(bool loading)
        {
            loadingImageView.Hidden = !loading;
            loadingImageView.Animates = loading;
            _firstRowView.Hidden = loading;
            _secondRowView.Hidden = loading;

            _contentView.backgroundColor = loading ? NSColor.White : NSColor.Gray;
        }

        /// <summary>
        /// While the buy button is shown Editor is disabled, so only Read Only or buying remain
        /// available.
        /// </summary>
        private void RefreshBuyMore()
        {
            buySubscriptionsButton.Hidden = !BuyMoreEnabled;
            if (BuyMoreEnabled)
            {
                _popoverWidth = 250;
                editorButton.Enabled = false;
            }
            else
            {
                _popoverWidth = 100;
                editorButton.Enabled = true;
            }

            UpdateWidth();
        }



    }
}
