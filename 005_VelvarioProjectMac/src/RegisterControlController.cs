/*
 * A view controller for the account and licensing panel. AwakeFromNib localizes the outlets and
 * wires each button to a UPSHelper action or a dialog. It then fills the labels through UpdateInfo
 * and registers itself with UPSHelper as an IRefreshableUPS. RefreshUIUPS, the interface method,
 * reruns UpdateInfo on the main thread. UpdateInfo shows the account controls according to login
 * state and takes product and license text from AboutWindowVelvario. In Enterprise mode it hides
 * every account and purchase control, and AwakeFromNib shifts the product-side views 270 points
 * left.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Microsoft.Win32;

namespace Velvario.ProjectMac
{
	[Register ("RegisterControlController")]
	public class RegisterControlController : NSViewController, IRefreshableUPS
	{

		public RegisterControlController (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public RegisterControlController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the RegisterControl nib from the main bundle; this is the constructor
		/// RegisterNewDialog uses.
		/// </summary>
		public RegisterControlController () : base ("RegisterControl", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			SetLang ();
			signInButton.Activated += (sender, e) => {
				UPSHelper.Instance.SignIn ();
			};
			manageAccount.Activated += (sender, e) => {
				UPSHelper.Instance.ShowAccountInformation ();
			};
			restoreSubscription.Activated += (sender, e) => {
				// All four flags are passed as true; their meaning lies inside UPSHelper.
				UPSHelper.Instance.RefreshSubscriptionFromServer (true, true, true, true);
			};
			signOut.Activated += (sender, e) => {
				UPSHelper.Instance.SignOut ();
			};
			// ActivatedBox raises a parameterless event, unlike the NSButton handlers above.
			aboutBox.Activated += () => {
				new AboutWindowVelvario (false).showDialog ();
			};
			enterKey.Activated += (sender, e) => {
				new RegisterDialog ().showDialog ();
			};
			purchaseButton.Activated += (sender, e) => {
				MacUtils.OpenBuy ();
			};
			// The labels are filled before registration, so the panel is already complete when the
			// first refresh callback can arrive. The matching RemoveRefreshable call is in
			// RegisterNewDialog.WindowWillClose.
			UpdateInfo ();
			UPSHelper.Instance.AddRefreshable (this);

			// UpdateInfo hides the user-information column in Enterprise mode, and these five
			// product-side views are moved 270 points left. For example, an X of 400 becomes 130.
			// The shift is applied on each AwakeFromNib.
			if (AppDelegate.Enterprise) {
				productInformationTitle.Frame = new CGRect (productInformationTitle.Frame.X - 270, productInformationTitle.Frame.Y, productInformationTitle.Frame.Width, productInformationTitle.Frame.Height);
				aboutBox.Frame = new CGRect (aboutBox.Frame.X - 270, aboutBox.Frame.Y, aboutBox.Frame.Width, aboutBox.Frame.Height);
				nameLabel.Frame = new CGRect (nameLabel.Frame.X - 270, nameLabel.Frame.Y, nameLabel.Frame.Width, nameLabel.Frame.Height);
				typeLabel.Frame = new CGRect (typeLabel.Frame.X - 270, typeLabel.Frame.Y, typeLabel.Frame.Width, typeLabel.Frame.Height);
				modeLabel.Frame = new CGRect (modeLabel.Frame.X - 270, modeLabel.Frame.Y, modeLabel.Frame.Width, modeLabel.Frame.Height);

			}

		}

		/// <summary>
		/// Most strings come from AppDelegate.lang, but the about label reuses the ribbon text from
		/// MyDocument.
		/// </summary>
		void SetLang ()
		{
			signInButton.Title = AppDelegate.lang.ValueForKey ("kUPS_SignIn");
			signOut.Title = AppDelegate.lang.ValueForKey ("kUPS_SignOut");
			manageAccount.Title = AppDelegate.lang.ValueForKey ("kUPS_ManageAccount");
			restoreSubscription.Title = AppDelegate.lang.ValueForKey ("kUPS_RestoreSubscription");
			purchaseButton.Title = AppDelegate.lang.ValueForKey ("kUPS_Purchase");
			productInformationTitle.StringValue = AppDelegate.lang.ValueForKey ("kUPS_ProductInformation");
			userInformationTitle.StringValue = AppDelegate.lang.ValueForKey ("kUPS_UserInformation");
			enterKey.Title = AppDelegate.lang.ValueForKey ("kEnterKey");
			aboutLabel.StringValue = MyDocument.GetRibbonText("kHelp_About");
		}

		public void UpdateInfo ()
		{
			// A null email leaves the label unchanged, so after sign-out the earlier address stays
			// in the label while it is hidden.
			if (UPSHelper.Instance.Email != null) {
				emailLabel.StringValue = UPSHelper.Instance.Email;
			}
			// Sign-in is visible only when logged out, and the four account controls only when
			// logged in.
			signInButton.Hidden = UPSHelper.Instance.IsLoggedIn ();
			emailLabel.Hidden = !UPSHelper.Instance.IsLoggedIn ();
			manageAccount.Hidden = !UPSHelper.Instance.IsLoggedIn ();
			restoreSubscription.Hidden = !UPSHelper.Instance.IsLoggedIn ();
			signOut.Hidden = !UPSHelper.Instance.IsLoggedIn ();

			string productName;
			string licenseType;
			string modeType;
			string activeUrl;
			AboutWindowVelvario.GetLicenseInfo (out productName, out licenseType, out modeType, out activeUrl);
			nameLabel.StringValue = AppDelegate.ApplicationName;
			// For example, the product "Pro" and the license "Annual" produce "Pro - Annual".
			typeLabel.StringValue = productName + " - " + licenseType;
			modeLabel.StringValue = modeType;
			// This block must run after the login-based toggling above, because it overrides that
			// visibility for Enterprise builds.
			if (AppDelegate.Enterprise) {
				signInButton.Hidden = true;
				signOut.Hidden = true;
				restoreSubscription.Hidden = true;
				manageAccount.Hidden = true;
				emailLabel.Hidden = true;
				userInformationTitle.Hidden = true;
				enterKey.Hidden = true;
				purchaseButton.Hidden = true;
			}


		}

		/// <summary>
		/// The call may come from a background thread, and AppKit views must be updated on the main
		/// thread.
		/// </summary>
		public void RefreshUIUPS ()
		{
			InvokeOnMainThread (() => {
				UpdateInfo ();
			});
		}

		/// <summary>
		/// A direct cast, so it throws InvalidCastException if the nib's root view is of another
		/// class.
		/// </summary>
		public new RegisterControl View {
			get {
				return (RegisterControl)base.View;
			}
		}

		/// <summary>
		/// The outlets below are connected from the RegisterControl nib when it loads.
		/// </summary>
		[Outlet]
		ActivatedBox aboutBox { get; set; }

		[Outlet]
		NSTextField aboutLabel { get; set; }

		[Outlet]
		NSTextField emailLabel { get; set; }

		[Outlet]
		NSButton enterKey { get; set; }

		[Outlet]
		NSButton manageAccount { get; set; }

		[Outlet]
		NSTextField modeLabel { get; set; }

		[Outlet]
		NSTextField nameLabel { get; set; }

		[Outlet]
		NSTextField productInformationTitle { get; set; }

		[Outlet]
		NSButton purchaseButton { get; set; }

		[Outlet]
		NSButton restoreSubscription { get; set; }

		[Outlet]
		NSButton signInButton { get; set; }

		[Outlet]
		NSButton signOut { get; set; }

		[Outlet]
		NSTextField typeLabel { get; set; }

		[Outlet]
		NSTextField userInformationTitle { get; set; }

		/// <summary>
		/// Disposes each outlet and nulls it; the null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (aboutBox != null) {
				aboutBox.Dispose ();
				aboutBox = null;
			}

			if (emailLabel != null) {
				emailLabel.Dispose ();
				emailLabel = null;
			}

			if (enterKey != null) {
				enterKey.Dispose ();
				enterKey = null;
			}

			if (manageAccount != null) {
				manageAccount.Dispose ();
				manageAccount = null;
			}

			if (modeLabel != null) {
				modeLabel.Dispose ();
				modeLabel = null;
			}

			if (nameLabel != null) {
				nameLabel.Dispose ();
				nameLabel = null;
			}

			if (productInformationTitle != null) {
				productInformationTitle.Dispose ();
				productInformationTitle = null;
			}

			if (purchaseButton != null) {
				purchaseButton.Dispose ();
				purchaseButton = null;
			}

			if (restoreSubscription != null) {
				restoreSubscription.Dispose ();
				restoreSubscription = null;
			}

			if (signInButton != null) {
				signInButton.Dispose ();
				signInButton = null;
			}

			if (signOut != null) {
				signOut.Dispose ();
				signOut = null;
			}

			if (typeLabel != null) {
				typeLabel.Dispose ();
				typeLabel = null;
			}

			if (userInformationTitle != null) {
				userInformationTitle.Dispose ();
				userInformationTitle = null;
			}

			if (aboutLabel != null) {
				aboutLabel.Dispose ();
				aboutLabel = null;
			}
		}
	}
}
