/*
 * Shows a web sign-in page in a modal session and takes the email and token from cookies.
 * showDialog sets running and then loads the window, which runs AwakeFromNib; it clears old
 * cookies and loads the sign-in page. The frame load delegate sends each navigation to
 * OnRedirectToUrl. When both cookies are present it closes the window, which ends the loop, and
 * callers then read Email and Token.
 */
using System;
using System.Web;

using Foundation;
using AppKit;
using ObjCRuntime;
using WebKit;

namespace Velvario.ProjectMac
{
	[Register("SignInUPSDialog")]
	public partial class SignInUPSDialog : NSWindowController
	{
		private nint session;
		/// <summary>
		/// Set by showDialog and cleared by WindowWillClose; the modal loop runs only while it is
		/// true.
		/// </summary>
		private bool running = false;
		private NSMutableUrlRequest signInRequest;

		public string Email;
		/// <summary>
		/// Set from the UPSEmail and UPSToken cookies; both non-empty means sign-in succeeded.
		/// </summary>
		public string Token;

		#region Constructors
		public SignInUPSDialog() : base("SignInUPSDialog")
		{
			Initialize();
		}

		public SignInUPSDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public SignInUPSDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
		#endregion

		public void showDialog()
		{
			// Must be set before Window is first touched on the next line, because AwakeFromNib
			// skips loading the page while running is false.
			running = true;

			session = NSApplication.SharedApplication.BeginModalSession(Window);
			int exitCode = (int)NSModalResponse.Continue;

			while (running && (exitCode == (int)NSModalResponse.Continue))
			{
				exitCode = (int)(nint)NSApplication.SharedApplication.RunModalSession(session);
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
			}
			NSApplication.SharedApplication.EndModalSession(session);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			running = false;
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			SetLang();

			if (!running)
			{
				return;
			}

			webView.FrameLoadDelegate = new MyFrameLoadDelegate();

			// Chooses the beta or production sign-in page and adds the trial command query for the
			// plan build.
			signInRequest = new NSMutableUrlRequest(new NSUrl((AppDelegate.UseBetaServices ? "https://www.accounts.example/upsbeta/Account/SignIn" : "https://www.accounts.example/ups/Account/SignIn") + (AppDelegate.IsProjectPlan ? "?cmd=HPU_TRIAL" : "")));
			signInRequest.HttpMethod = "GET";

			//set UPS ApplicationCode
			NSHttpCookie applicationCookie = new NSHttpCookie("UPSApp", "HPM", "/", "www.accounts.example");
			// Always accepting cookies lets the site store the cookies that OnRedirectToUrl reads.
			NSHttpCookieStorage.SharedStorage.AcceptPolicy = NSHttpCookieAcceptPolicy.Always;
			NSHttpCookieStorage.SharedStorage.SetCookie(applicationCookie);

			//delete cookies
			for (int i = NSHttpCookieStorage.SharedStorage.Cookies.Length - 1; i >= 0; i--)
			{
				// Deleting old UPSEmail, UPSToken and session cookies keeps a previous sign-in
				// from passing as a new one. The loop runs backwards so deletions do not shift
				// cookies not yet visited.
				if (NSHttpCookieStorage.SharedStorage.Cookies[i].Name == "UPSEmail" ||
						NSHttpCookieStorage.SharedStorage.Cookies[i].Name == "UPSToken" ||
						NSHttpCookieStorage.SharedStorage.Cookies[i].Name == "ASP.NET_SessionId")
				{
					NSHttpCookieStorage.SharedStorage.DeleteCookie(NSHttpCookieStorage.SharedStorage.Cookies[i]);
				}
			}

			activityIndicator.StartAnimation(this);
			webView.MainFrame.LoadRequest(signInRequest);
		}

		//This is called when swithing languages
		void SetLang()
		{
			Window.Title = AppDelegate.lang.ValueForKey("kUPS_SignIn");
		}

		void OnRedirectToUrl(string url)
		{
			// Email and Token are not reset first, so a value from an earlier call stays if its
			// cookie is gone.
			for (int i = 0; i < NSHttpCookieStorage.SharedStorage.Cookies.Length; i++)
			{
				if (NSHttpCookieStorage.SharedStorage.Cookies[i].Name == "UPSEmail")
				{
					Email = NSHttpCookieStorage.SharedStorage.Cookies[i].Value;
				}
				else if (NSHttpCookieStorage.SharedStorage.Cookies[i].Name == "UPSToken")
				{
					Token = NSHttpCookieStorage.SharedStorage.Cookies[i].Value;
				}
			}

			if (!String.IsNullOrEmpty(Email) && !String.IsNullOrEmpty(Token))
			{
				//Successfully Loged in
				webView.MainFrame.StopLoading();
				Close();
			}
			else if (!url.Contains(AppDelegate.UseBetaServices ? "accounts.example/upsbeta/Account/SignIn" : "accounts.example/ups/Account/SignIn") &&
					 !url.EndsWith(AppDelegate.UseBetaServices ? "accounts.example/upsbeta" : "accounts.example/ups") &&
					 !url.EndsWith(AppDelegate.UseBetaServices ? "accounts.example/upsbeta/" : "accounts.example/ups/"))
			{
				webView.MainFrame.LoadRequest(signInRequest);
				MacUtils.OpenUrl(url);
			}
		}

		/// <summary>
		/// Finds its dialog through the web view's window controller and ignores events while the
		/// view has no window.
		/// </summary>
		public class MyFrameLoadDelegate : WebFrameLoadDelegate
		{
			public override void ReceivedServerRedirectForProvisionalLoad(WebView sender, WebFrame forFrame)
			{
				if (sender.Window == null)
				{
					return;
				}

				var p = sender.Window.WindowController as SignInUPSDialog;
				p.OnRedirectToUrl(sender.MainFrameUrl);
			}

			public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
			{
				if (sender.Window == null || sender.Window.WindowController == null)
				{
					return;
				}

				var p = sender.Window.WindowController as SignInUPSDialog;
				p.OnRedirectToUrl(sender.MainFrameUrl);

				// The spinner starts on every new load and is stopped by FinishedLoad or
				// FailedLoadWithError.
				p.activityIndicator.StartAnimation(this);
			}

			public override void FinishedLoad(WebView sender, WebFrame forFrame)
			{
				if (sender.Window == null || sender.Window.WindowController == null)
				{
					return;
				}

				var p = sender.Window.WindowController as SignInUPSDialog;
				p.activityIndicator.StopAnimation(this);
				p.OnRedirectToUrl(sender.MainFrameUrl);
			}

			public override void FailedLoadWithError(WebView sender, NSError error, WebFrame forFrame)
			{
				if (sender.Window == null || sender.Window.WindowController == null)
				{
					return;
				}

				var p = sender.Window.WindowController as SignInUPSDialog;
				p.activityIndicator.StopAnimation(this);
			}
		}
	}
}
