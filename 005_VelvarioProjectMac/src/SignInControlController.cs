/*
 * Ribbon control that shows the account state. With no email known it shows a sign-in button;
 * otherwise it shows an email label and a dropdown that open a popover with sign-out, account,
 * team members and my tasks actions. In compact mode an account icon replaces the label.
 * AwakeFromNib registers the controller with UPSHelper, so later account changes come back through
 * RefreshUIUPS. The width and coordinate methods report sizes for ribbon layout, based on sign-in
 * state and full or compact mode.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using SolroTro;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.TGF;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac
{
	public partial class SignInControlController : NSViewController, IRefreshableUPS
	{
		/// <summary>
		/// May be null; most calls through it use ?. so they are skipped until it is set.
		/// </summary>
		public MyDocument Document;
		public static SubscriptionResponse response = null;
		public Action OnAccountSettingsActivated;

		/// <summary>
		/// True means the label and dropdown are shown at full view width; false means only the
		/// account icon is shown. ShowAccoutIconAndHideLabel sets it, and the width and coordinate
		/// methods read it through IsFullSize.
		/// </summary>
		public bool _isFullSize = true;

		#region Constructors

		// Called when created from unmanaged code
		public SignInControlController(NativeHandle handle)
			: base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SignInControlController(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		public SignInControlController()
			: base("SignInControl", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		/// <summary>
		/// The explicit cast throws InvalidCastException if the loaded view is not a SignInControl.
		/// </summary>
		public new SignInControl View
		{
			get
			{
				return (SignInControl)base.View;
			}
		}

		/// <summary>
		/// With checkAccount true and the account icon visible (compact mode), the label and
		/// dropdown stay hidden. If the user is also logged out, the icon is hidden too and the
		/// method returns before the ribbon's Tell Me control is repositioned.
		/// </summary>
		public void RefreshView(bool checkAccount = false)
		{
			// A null email means signed out, so the label and dropdown are hidden and the sign-in
			// button is shown; the flags are always opposite.
			leftLabel.Hidden = (UPSHelper.Instance.Email == null);
			dropDownButton.Hidden = (UPSHelper.Instance.Email == null);
			signInButton.Hidden = (UPSHelper.Instance.Email != null);

			if (AppDelegate.IsProjectViewer)
			{
				teamMembersButton.Hidden = true;
				myTasksButton.Hidden = true;

				// Sign-out takes over the frame of the hidden team members button.
				signOutButton.Frame = teamMembersButton.Frame;
			}

			if (UPSHelper.Instance.Email != null)
			{
				leftLabel.StringValue = UPSHelper.Instance.Email;
				emailPopover.StringValue = UPSHelper.Instance.Email;
			}

			if (checkAccount && !accountIconButton.Hidden)
			{
				if (!UPSHelper.Instance.IsLoggedIn())
				{
					leftLabel.Hidden = dropDownButton.Hidden = accountIconButton.Hidden = true;
					return;
				}
				else
				{
					leftLabel.Hidden = dropDownButton.Hidden = true;
				}
			}

			// Runs last because the visibility changes above can change how much ribbon space this
			// control uses.
			Document?.Ribbon?.PositionTellMeControlInTheAvailableSpace(Document);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion Constructors

		/// <summary>
		/// Outlets are connected by this point, so the titles, registration and handlers are set
		/// here. Registration comes before the first RefreshView, so later account changes reach
		/// RefreshUIUPS.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			SetLang();

			UPSHelper.Instance.AddRefreshable(this);

			RefreshView();

			dropDownButton.Activated += (sender, e) =>
			{
				Document?.HidePopovers();
				// Turns the state back Off so the dropdown button does not stay pressed while the
				// popover opens under the label.
				dropDownButton.State = NSCellStateValue.Off;
				signInPopover.Show(leftLabel.Bounds, leftLabel, NSRectEdge.MaxYEdge);
			};

			leftLabel.OnMouseDown += () =>
			{
				Document?.HidePopovers();
				dropDownButton.State = NSCellStateValue.Off;
				signInPopover.Show(leftLabel.Bounds, leftLabel, NSRectEdge.MaxYEdge);
			};

			signInButton.Activated += (sender, e) =>
			{
				Document?.HidePopovers();

				Tracking.Track_SignIn(Tracking.SignInSources.Ribbon);

				UPSHelper.Instance.SignIn();
				// The control's width changes once the user is signed in, so the ribbon tabs are
				// resized after SignIn returns.
				Document?.Ribbon.AdjustRibbonTabsSizeOnWindowResize(Document);
			};

			signOutButton.Activated += (sender, e) =>
			{
				UPSHelper.Instance.SignOut();
				signInPopover.Close();
				// Passes false so the backstage account page shows the signed-out state.
				Document?.UpdateBackstageAccountPageUI(false);
				Document?.Ribbon.AdjustRibbonTabsSizeOnWindowResize(Document);
			};

			manageAccount.Activated += (sender, e) =>
			{
				if ((AppDelegate.IsProjectViewer && !AppDelegate.InStore) // From Website
					|| (AppDelegate.IsProjectViewer && AppDelegate.InStore && UPSHelper.Instance.IsAdvViewerSubscriptionValid())) // From Store but ok subscription
				{
					UPSHelper.Instance.ShowAccountInformation();
				}
				else
				{
					// Also reached by a store viewer whose advanced viewer subscription is not
					// valid.
					MyDocument.CurrentDocument?.ShowAccountPage();
				}
				signInPopover.Close();
			};

			teamMembersButton.Activated += (sender, e) =>
			{
				signInPopover.Close();
				(NSApplication.SharedApplication.Delegate as AppDelegate).ShowTeamMembersDialog();
			};

			myTasksButton.Activated += (sender, e) =>
			{
				signInPopover.Close();
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.QAT_MyTasks);

				// The checks run in order: internet, then trial not started, then business plan
				// upgrade. The dialog opens only when none of them returns early.
				if (!MacUtils.isInternetAvailable(true))
				{
					new NSAlert() { MessageText = "You need internet connection for this option" }.RunModal();
					return;
				}

				if (UPSHelper.Instance.IsTrialNotStarted())
				{
					AppDelegate.Instance.ShowOptionsForStartTrialDialog(HTrack.Events.HPM_WhyUpgrade_MyTasks);
					return;
				}

				if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_MyTasks))
				{
					return;
				}

				var dia = new MyTasksDialog();
				dia.showDialog();
			};

			accountIconButton.Hidden = true;
			// The icon is drawn at the button's frame size and stays hidden until
			// ShowAccoutIconAndHideLabel(true) runs.
			accountIconButton.Image = new NSImage((MacUtils.loadImageFromBundle("Images/Ribbon/account.png").CGImage), accountIconButton.Frame.Size);
			accountIconButton.Activated += (sender, e) =>
			{
				Document?.HidePopovers();
				signInPopover.Show(accountIconButton.Bounds, accountIconButton, NSRectEdge.MaxYEdge);
			};

			// Runs after SetLang because the gray attributed title copies the already localized
			// Title.
			SetSignInButtonLayout();
		}

		void SetSignInButtonLayout()
		{
			signInButton.Bordered = false;
			signInButton.WantsLayer = true;
			signInButton.Layer.BorderColor = NSColor.LightGray.CGColor;
			signInButton.Layer.BackgroundColor = NSColor.FromRgb(250, 250, 250).CGColor;
			signInButton.Layer.CornerRadius = 5;
			signInButton.Layer.BorderWidth = 0.5f;
			signInButton.Font = NSFont.SystemFontOfSize(13);
			var title = new NSAttributedString(signInButton.Title, null, NSColor.Gray);
			signInButton.AttributedTitle = title;

			// Keeps the origin and width and fixes the height at 24.
			signInButton.Frame = new CGRect(signInButton.Frame.Location, new CGSize(signInButton.Frame.Width, 24));
		}

		public bool IsFullSize => _isFullSize;

		/// <summary>
		/// Returns the sign-in button width when logged out, the whole view width in full mode, and
		/// only the icon width in compact mode. Returns 0 if the view or icon is missing.
		/// </summary>
		public int GetWidth()
		{
			if (!UPSHelper.Instance.IsLoggedIn())
			{
				return (int)signInButton.Frame.Width;
			}

			if (View == null || accountIconButton == null)
			{
				return 0;
			}

			return (int)(IsFullSize ? View.Frame.Width : accountIconButton.Frame.Width);
		}

		/// <summary>
		/// Unlike GetWidth, ignores compact mode and always returns the full view width when logged
		/// in.
		/// </summary>
		public int GetFullWidth()
		{
			if (!UPSHelper.Instance.IsLoggedIn())
			{
				return (int)signInButton.Frame.Width;
			}

			return (int)View.Frame.Width;
		}

		public int GetControlXCoord()
		{
			// In compact mode the icon sits at the right edge of the view: X 100, width 200 and
			// icon width 30 give 270.
			return IsFullSize ? (int)View.Frame.X : (int)(View.Frame.X + View.Frame.Width - accountIconButton.Frame.Width);
		}

		public int GetSignInButtonWidth()
		{
			return (int)signInButton.Frame.Width;
		}

		/// <summary>
		/// When logged out, all three are hidden whatever showAccount is. Otherwise it switches
		/// between the compact icon and the full label with dropdown, and records the mode in
		/// _isFullSize.
		/// </summary>
		public void ShowAccoutIconAndHideLabel(bool showAccount = false)
		{
			if (!UPSHelper.Instance.IsLoggedIn())
			{
				leftLabel.Hidden = dropDownButton.Hidden = accountIconButton.Hidden = true;
				return;
			}

			if (showAccount)
			{
				_isFullSize = false;
				accountIconButton.Hidden = false;
				leftLabel.Hidden = dropDownButton.Hidden = true;
			}
			else
			{
				_isFullSize = true;
				accountIconButton.Hidden = true;
				leftLabel.Hidden = dropDownButton.Hidden = false;
			}
		}

		//This is called when swithing languages
		void SetLang()
		{
			signInButton.Title = AppDelegate.lang.ValueForKey("kUPS_SignIn");
			signOutButton.Title = AppDelegate.lang.ValueForKey("kUPS_SignOut");
			manageAccount.Title = AppDelegate.lang.ValueForKey("kUPS_ManageAccount");

			myTasksButton.Title = AppDelegate.lang.ValueForKey("kFileHome_MyTasks");
			teamMembersButton.Title = AppDelegate.lang.ValueForKey("Tgf_ManageTeam");
		}

		public void RefreshUIUPS()
		{
			// This is the IRefreshableUPS callback. It is moved to the main thread because it
			// changes views, and it passes true so the compact-mode account check runs.
			InvokeOnMainThread(() => RefreshView(true));
		}
	}
}
