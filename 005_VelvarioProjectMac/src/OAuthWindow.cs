/*
 * Runs a modal window in which the user signs in to a cloud storage consumer, and on success
 * stores that consumer's tokens or cookies and sets authenticated. A caller builds the window with
 * a consumer and calls showDialog, which sets running and then loops the modal session until
 * WindowWillClose clears the flag. AwakeFromNib chooses the path: Google Drive and Dropbox use a
 * sign-in overlay that fetches tokens on a background task, and every other consumer loads an
 * authorization page in the web view. MyNavigationDelegate passes redirects and finished loads to
 * OnRedirectToUrl, which trades a code= value through RequestAccessToken, shows an error= value,
 * or, for SharePoint and Drive365, reads session cookies. Every path that ends the sign-in calls
 * Close.
 */
using System;
using System.Web;
using System.Net;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using PrinoZa;
using PrinoZa.TokenSecurity;
using Velvario.ProjectMac;
using CoreGraphics;
using ValdeTra.src.support;
using Tracking = ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.DropboxSignInControlOverlay;
using Velvario.ProjectMac.CustomViews.GoogleSignInControlOverlay;
using WebKit;
using PrinoZa.Utils.Authorization;

namespace Velvario.ProjectMac
{
	[Register ("OAuthWindow")]
	public partial class OAuthWindow : NSWindowController
	{
		/// <summary>
		/// Set true once credentials are obtained. WindowWillClose reads it to decide whether to
		/// clear a SharePoint authorize URI, and DidFinishNavigation stops forwarding URLs to
		/// OnRedirectToUrl once it is true.
		/// </summary>
		public bool authenticated;

		/// <summary>
		/// Supplies the authorize and token URIs, keys and scope through config, and receives the
		/// resulting token. OnRedirectToUrl may replace it with AppDelegate.clouds["onedrive"]
		/// partway through sign-in.
		/// </summary>
		CloudStorageConsumer consumer;
		/// <summary>
		/// Handle returned by BeginModalSession; showDialog passes it to EndModalSession when its
		/// loop exits.
		/// </summary>
		nint session;
		/// <summary>
		/// Keeps the showDialog loop going; it is cleared in WindowWillClose, and AwakeFromNib does
		/// nothing beyond centering the window while it is false.
		/// </summary>
		bool running;

		/// <summary>
		/// Non-null only while the Google overlay is on screen; DisposeGoogleSignIn resets it.
		/// </summary>
		GoogleSignInOverlayViewControllerController _googleSignInController;

		/// <summary>
		/// Non-null only while the Dropbox overlay is on screen; DisposeDropboxSignIn resets it.
		/// </summary>
		DropboxSignInOverlayViewController _dropboxSignInController;

		/// <summary>
		/// Web view URL seen by the latest OnRedirectToUrl call; the previous value moves to
		/// prevUrl, which the SharePoint branch then overwrites with the redirect URL before it
		/// matches cookie domains.
		/// </summary>
		string _url;
		string prevUrl;

		#region Constructors
		public OAuthWindow (NativeHandle handle): base (handle)
		{
			Initialize ();
		}

		/// <summary>
		/// The only constructor that sets consumer. AwakeFromNib reads consumer once running is
		/// true, so showDialog needs a window built this way.
		/// </summary>
		public OAuthWindow (CloudStorageConsumer consumer): base ("OAuthWindow")
		{
			this.consumer = consumer;

			Initialize ();
		}

		[Export ("initWithCoder:")]
		public OAuthWindow (NSCoder coder): base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Empty; all real setup happens in AwakeFromNib once the nib is loaded.
		/// </summary>
		void Initialize ()
		{
		}
		#endregion

		public void showDialog ()
		{
			// Set before Window is read, because reading Window loads the nib and runs
			// AwakeFromNib, which returns early unless running is true.
			running = true;
			// RunModalSession returns NSModalResponse.Continue while the session is still
			// active; any other value ends the loop. WindowWillClose clears running, which also
			// ends it.
			session = NSApplication.SharedApplication.BeginModalSession (Window);
			int result = (int)NSModalResponse.Continue;
			while (running && result == (int)NSModalResponse.Continue) {
				result = (int)NSApplication.SharedApplication.RunModalSession (session);
				// Pumps the default run loop between modal session steps, so web view callbacks
				// and work posted to the main thread can run.
				NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
			}
			// Reached whether the loop ended through WindowWillClose or through a response other
			// than Continue.
			NSApplication.SharedApplication.EndModalSession (session);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			// The overlays go first, then the web view stops loading, and running is cleared last
			// so the modal loop ends only after teardown.
			DisposeGoogleSignIn ();
			DisposeDropboxSignIn ();

			webview.StopLoading ();
			// A SharePoint dialog closed without success loses its authorize URI, and
			// OnRedirectToUrl then closes at once whenever that URI is null.
			if (consumer is SharepointConsumer && !authenticated) {
				consumer.config.authorizeUri = null;
			}
			// Delete OneDrive cookies
			if (consumer is OneDriveConsumer) {
				var cookieStore = WKWebsiteDataStore.DefaultDataStore.HttpCookieStore;
				// Asynchronous: cookies whose domain ends with either login host, subdomains
				// included, are deleted in the callback, which may run after running is cleared.
				cookieStore.GetAllCookies (cookies => {
					foreach (var c in cookies) {
						if (c.Domain.EndsWith ("login.live.com") || c.Domain.EndsWith ("login.microsoftonline.com")) {
							cookieStore.DeleteCookie (c, () => { });
						}
					}
				});
			}
			running = false;
		}

		public override void WindowDidLoad() {
			base.WindowDidLoad();

			// Records the opening under the class name, here "OAuthWindow".
			Tracking.Tracking.Track_DialogOpened(GetType().Name);
		}

		#region GoogleSignIn
		/// <summary>
		/// Hides the view before disposing it, and nulls the field so a second call, from Close and
		/// then WindowWillClose, does nothing.
		/// </summary>
		private void DisposeGoogleSignIn() {
			if (_googleSignInController != null) {
				_googleSignInController.View.Hidden = true;
				_googleSignInController.Dispose();
				_googleSignInController = null;
			}
		}
		#endregion

		#region DropboxSignIn
		private void DisposeDropboxSignIn() {
			if (_dropboxSignInController != null) {
				_dropboxSignInController.View.Hidden = true;
				_dropboxSignInController.Dispose();
				_dropboxSignInController = null;
			}
		}
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Centering happens even when the window is loaded with running false.
			Window.Center ();
			if (!running) {
				return;
			}
			Window.Title = consumer.name + " Authentication";

			webview.UIDelegate = new MYWKUIDelegate();
			// The delegate gets this dialog, but each of its callbacks finds the window controller
			// through the web view.
			webview.NavigationDelegate = new MyNavigationDelegate (this);

			if (consumer is GoogleDriveConsumer)
			{
				//Initializing GoogleSignIn
				this._googleSignInController = new GoogleSignInOverlayViewControllerController();
				GoogleSignInOverlayViewController _googleSignInView = this._googleSignInController.View;

				// Centers the overlay using the window frame size; for example, a window of
				// 800x600 and an overlay of 400x300 give an origin of (200,150).
				_googleSignInController.View.Frame = new CGRect(
				(NFloat)((Window.Frame.Width - _googleSignInView.Frame.Width) / 2),
				(NFloat)((Window.Frame.Height - _googleSignInView.Frame.Height) / 2),
					_googleSignInView.Frame.Width, _googleSignInView.Frame.Height);
				Window.ContentView.AddSubview(_googleSignInView);

				// The token request runs off the main thread, and every UI change in its callbacks
				// is sent back through InvokeOnMainThread.
				Task.Run(async () =>
				{
					AuthorizationTokensModel tokens = await _googleSignInController.GetAuthorizationResponseModel(
						"https://www.googleapis.com/auth/drive.file",
						() =>
							{
								// Called during sign-in to bring the window forward and show a
								// loading message; the null check covers an overlay already
								// disposed.
								this.InvokeOnMainThread(() =>
								{
									_googleSignInController?.SetLoadingMessage();

									NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
									Window.MakeKeyAndOrderFront(this);
								});
							});

					// On success the tokens become the consumer's OAuthToken and are also saved as
					// JSON in SecureStorage under the GoogleTokens key.
					if (tokens != null)
					{
						this.InvokeOnMainThread(() =>
						{
							DisposeGoogleSignIn();

							authenticated = true;

							this.consumer.token = new OAuthToken
							{
								access_token = tokens.AccessToken,
								refresh_token = tokens.RefreshToken,
								expiration_time = tokens.ExpirationTime
							};

							SecureStorage sec = new SecureStorage();
							string json = JsonConvert.SerializeObject(this.consumer.token);
							sec.SetToken(CloudTokensEnum.GoogleTokens.ToString(), json);

							authenticated = true;
							// Closing the window runs WindowWillClose, which ends the modal loop
							// in showDialog.
							Close();
						});
					}
					else
					{
						// Null tokens close the window with authenticated still false.
						this.InvokeOnMainThread(() =>
						{
							DisposeGoogleSignIn();
							Close();
						});
					}
				});

				// Returns before RequestAuthorizationCode, because the overlay handles the whole
				// Google sign-in and the web view is never loaded.
				return;
			}

			// Same flow as the Google branch, but the token JSON is saved under the DropboxTokens
			// key.
			if (consumer is DropboxConsumer)
			{
				//Initializing DropboxSignIn
				this._dropboxSignInController = new DropboxSignInOverlayViewController();
				DropboxSignInOverlayView _dropboxSignInView = this._dropboxSignInController.View;

				_dropboxSignInController.View.Frame = new CGRect(
				(NFloat)((Window.Frame.Width - _dropboxSignInView.Frame.Width) / 2),
				(NFloat)((Window.Frame.Height - _dropboxSignInView.Frame.Height) / 2),
					_dropboxSignInView.Frame.Width, _dropboxSignInView.Frame.Height);
				Window.ContentView.AddSubview(_dropboxSignInView);

				Task.Run(async () =>
				{
					AuthorizationTokensModel tokens = await _dropboxSignInController.GetAuthorizationResponseModel(
						"https://www.googleapis.com/auth/drive",
						() =>
						{
							this.InvokeOnMainThread(() =>
							{
								_dropboxSignInController?.SetLoadingMessage();

								NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
								Window.MakeKeyAndOrderFront(this);
							});
						});

					if (tokens != null)
					{
						this.InvokeOnMainThread(() =>
						{
							DisposeDropboxSignIn();

							authenticated = true;

							this.consumer.token = new OAuthToken
							{
								access_token = tokens.AccessToken,
								refresh_token = tokens.RefreshToken,
								expiration_time = tokens.ExpirationTime
							};

							SecureStorage sec = new SecureStorage();
							string json = JsonConvert.SerializeObject(this.consumer.token);
							sec.SetToken(CloudTokensEnum.DropboxTokens.ToString(), json);

							authenticated = true;
							Close();
						});
					}
					else
					{
						this.InvokeOnMainThread(() =>
						{
							DisposeDropboxSignIn();
							Close();
						});
					}
				});

				return;
			}

			if (consumer is SharepointConsumer) {
				// Deletes only the first FedAuth cookie whose domain, minus its first character,
				// appears in the authorize URI, so sign-in starts without that session; for
				// example, ".example.com" is matched as "example.com".
				for (int i = 0; i < NSHttpCookieStorage.SharedStorage.Cookies.Length; i++) {
					if (NSHttpCookieStorage.SharedStorage.Cookies [i].Name == "FedAuth" && consumer.config.authorizeUri.Contains (NSHttpCookieStorage.SharedStorage.Cookies [i].Domain.Substring (1))) {
						NSHttpCookieStorage.SharedStorage.DeleteCookie (NSHttpCookieStorage.SharedStorage.Cookies [i]);
						break;
					}
				}
			}

			RequestAuthorizationCode ();
		}

		/// <summary>
		/// Builds a GET request for the consumer's authorize URI, adjusts its URL or cookies for
		/// each consumer type, and loads it into the web view. The result arrives later through the
		/// navigation delegate.
		/// </summary>
		private void RequestAuthorizationCode ()
		{
			var authRequest = new NSMutableUrlRequest (new NSUrl (consumer.config.authorizeUri));
			authRequest.HttpMethod = "GET";

			if (consumer is Drive365Consumer) {
				// Clears the UPSEmail and UPSToken cookies that OnRedirectToUrl later reads as
				// credentials, so stale values are not taken. The loop runs backward so that
				// indices not yet visited stay valid as the array shrinks.
				var cookie = new NSHttpCookie("UPSApp", "HPM", "/", "www.vendor-cloud.example");
				NSHttpCookieStorage.SharedStorage.AcceptPolicy = NSHttpCookieAcceptPolicy.Always;
				NSHttpCookieStorage.SharedStorage.SetCookie (cookie);
				for (int i = NSHttpCookieStorage.SharedStorage.Cookies.Length - 1; i >= 0; i--) {
					if (NSHttpCookieStorage.SharedStorage.Cookies [i].Name == "UPSEmail" || NSHttpCookieStorage.SharedStorage.Cookies [i].Name == "UPSToken" || NSHttpCookieStorage.SharedStorage.Cookies [i].Name == "ASP.NET_SessionId") {
						NSHttpCookieStorage.SharedStorage.DeleteCookie (NSHttpCookieStorage.SharedStorage.Cookies [i]);
					}
				}
			} else if (consumer is SharepointConsumer) {
				var sharepointRealm = "";

				HttpWebRequest req = null;
				// Probes the authorize URI without following redirects, and takes the sign-in
				// realm from the Location header of the response.
				try {
					req = WebRequest.Create (consumer.config.authorizeUri) as HttpWebRequest;
					req.Method = "GET";
					req.AllowAutoRedirect = false;
					req.UserAgent="Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
					req.Accept="*/*";
					using (var response = req.GetResponse())
					{
						// Get the first location.
						var locationString = response.Headers["Location"];
						var url = new Uri (locationString);
						// Parse the wreply possible location.
						var wreplyValue = HttpUtility.ParseQueryString (url.Query).Get ("wreply");

						// Automatically authenticated
						if (String.IsNullOrEmpty (wreplyValue) && url.ToString ().StartsWith (consumer.config.authorizeUri, StringComparison.InvariantCultureIgnoreCase)) {
							sharepointRealm = url.GetLeftPart (UriPartial.Path);
						} else {
							url = new Uri (wreplyValue);
							if (url.ToString ().StartsWith (consumer.config.authorizeUri, StringComparison.InvariantCultureIgnoreCase)) {
								sharepointRealm = url.GetLeftPart (UriPartial.Authority) + "/_layouts/15/landing.aspx";
							}
						}
					}
				} catch {
					// Any failure lands here, including a missing header or a null wreply passed
					// to Uri. The landing page under the authorize URI is tried, and if that
					// request fails too, authenticate.aspx is used.
					try {
						if (String.IsNullOrEmpty (sharepointRealm)) {
							sharepointRealm = consumer.config.authorizeUri + "/_layouts/15/landing.aspx";
						}

						req = WebRequest.Create (sharepointRealm) as HttpWebRequest;
						req.GetResponse ();
						
					} catch {
						sharepointRealm = consumer.config.authorizeUri + "/_layouts/authenticate.aspx";
					}
				} finally {
					if (req != null) {
						req.Abort ();
					}
					// Makes sure a realm exists even when the probe succeeded but matched neither
					// case.
					if (String.IsNullOrEmpty (sharepointRealm)) {
						sharepointRealm = consumer.config.authorizeUri + "/_layouts/authenticate.aspx";
					}
				}

				// The realm and the authorize URI become the wreply value, joined by an encoded
				// "?Source=", so the page returns to the realm after login.
				authRequest.Url = new NSUrl ("https://login.microsoftonline.com/login.srf" + "?" + "wa" + "=" + "wsignin1%2E0" + "&" + "rpsnv" + "=" + "3" + "&" + "rver" + "=" + "6%2E1%2E6206%2E0" + "&" + "wp" + "=" + "MBI"
				+ "&" + "wreply" + "=" + sharepointRealm + "%3FSource%3D" + consumer.config.authorizeUri);
			}

			if (consumer is GoogleDriveConsumer) {
				authRequest.Url = new NSUrl (consumer.config.authorizeUri + "?" + "response_type" + "=" + "code" + "&" + "client_id"+ "=" + consumer.config.appKey + "&" + "redirect_uri" + "="+ HttpUtility.UrlEncode(consumer.config.redirectUri) + (consumer.config.scope != null ? "&" + "scope" + "=" + HttpUtility.UrlEncode(consumer.config.scope) : string.Empty) + "&" + "access_type"+ "=" + "offline");
			} else if (consumer is DropboxConsumer) {
				authRequest.Url = new NSUrl (consumer.config.authorizeUri + "?" + "response_type" + "=" + "code" + "&" + "client_id"+ "=" + consumer.config.appKey + "&" + "redirect_uri" + "="+ HttpUtility.UrlEncode(consumer.config.redirectUri) + (consumer.config.scope != null ? "&" + "scope" + "=" + HttpUtility.UrlEncode(consumer.config.scope) : string.Empty) + "&" + "token_access_type"+ "=" + "offline");
			} else if (!((consumer is SharepointConsumer) || consumer is Drive365Consumer)) {
				authRequest.Url = new NSUrl (consumer.config.authorizeUri + "?" + "response_type" + "=" + "code" + "&" + "client_id"+ "=" + consumer.config.appKey + "&" + "redirect_uri" + "="+ HttpUtility.UrlEncode(consumer.config.redirectUri) + (consumer.config.scope != null ? "&" + "scope" + "=" + HttpUtility.UrlEncode(consumer.config.scope) : string.Empty));
			}
			webview.LoadRequest (authRequest);
		}

		/// <summary>
		/// Trades an authorization code for an access token and returns it, or null. Any exception,
		/// including the deliberate SharePoint one, is shown in an alert and swallowed, so callers
		/// only see null. OneDrive Business delegates the exchange to the consumer; all other
		/// consumers POST a form to tokenUri.
		/// </summary>
		String RequestAccessToken (String authCode)
		{
			String accessToken = null;

			try {
				if (!((consumer is SharepointConsumer))) {
					activityIndicator.StartAnimation (this);

					if (consumer is OneDriveConsumer && (consumer as OneDriveConsumer).IsOneDriveBusiness) {
						(consumer as OneDriveConsumer).RedeemCodeForAccessToken (authCode, consumer.config.redirectUri);
						accessToken = consumer.token.access_token;
					} else {
						var request = WebRequest.Create (consumer.config.tokenUri) as HttpWebRequest;
						// Only redirect_uri is escaped; the key, secret and code are added as they
						// are.
						var body = "grant_type=authorization_code"
						               + "&client_id=" + consumer.config.appKey
						               + "&client_secret=" + consumer.config.appSecret
						               + "&code=" + authCode + "&redirect_uri=" + Uri.EscapeUriString (consumer.config.redirectUri);
						var data = System.Text.Encoding.UTF8.GetBytes (body);

						request.ContentType = "application/x-www-form-urlencoded";
						request.ContentLength = data.Length;
						request.Method = "POST";

						using (var writer = new StreamWriter (request.GetRequestStream ())) {
							writer.Write (body);
						}

						var strResponse = new StreamReader (((HttpWebResponse)request.GetResponse ()).GetResponseStream ()).ReadToEnd ();

						var response = JObject.Parse (strResponse);

						JToken value = null;
						// A Google refresh token updates consumer.token, which is saved to
						// SecureStorage at once; the access token is set later by OnRedirectToUrl.
						if (consumer is GoogleDriveConsumer && response.TryGetValue ("refresh_token", out value)) {
							consumer.token.refresh_token = value.ToString ();

							SecureStorage sec = new SecureStorage();
							string json = JsonConvert.SerializeObject(this.consumer.token);
							sec.SetToken(CloudTokensEnum.GoogleTokens.ToString(), json);
							authenticated = true;
						}

						// Dropbox keeps only the refresh token here, and OnRedirectToUrl stores
						// the returned access token.
						if (consumer is DropboxConsumer) {
							JToken refreshToken = null;
							if(response.TryGetValue ("refresh_token", out refreshToken)) {
								consumer.token.refresh_token = refreshToken.ToString ();
							}
						}

						// For OneDrive, value is still null on entry here, so a reply without
						// access_token returns null rather than throwing. The token JSON is saved
						// under OneDriveTokens either way.
						if (consumer is OneDriveConsumer) {
							JToken refreshToken = null;
							if(response.TryGetValue ("refresh_token", out refreshToken)) {
								consumer.token.refresh_token = refreshToken.ToString ();
							}

							if (response.TryGetValue ("access_token", out value)) {
								consumer.token.access_token = value.ToString ();
							}

							SecureStorage sec = new SecureStorage();
							string json = JsonConvert.SerializeObject(this.consumer.token);
							sec.SetToken(CloudTokensEnum.OneDriveTokens.ToString(), json);

							accessToken = value != null ? value.ToString () : null;
						} else if (response.TryGetValue ("access_token", out value)) {
							accessToken = value.ToString ();
						} else {
							// Caught below, so the user sees "Error: Cannot obtain access token"
							// and the method returns null.
							throw new Exception ("Cannot obtain access token");
						}
					}
					
				} else 
					throw new Exception ("Sharepoint auth is not OAuth");
			} catch (Exception ex) {
				new NSAlert () { MessageText = "Error: " + ex.Message }.RunModal ();
				Console.WriteLine (ex.StackTrace);
			}

			return accessToken;
		}

		/// <summary>
		/// Called on every server redirect and on each finished load while not authenticated, with
		/// the web view's current URL. It decides from that URL and from cookies whether sign-in
		/// has ended.
		/// </summary>
		void OnRedirectToUrl (String url)
		{
			if (consumer is Drive365Consumer) {
				// The cookie check runs later on the main thread, and the code below runs without
				// waiting for it. Both UPSEmail and UPSToken must be non-empty to count as signed
				// in.
				var credentials = new Drive365Consumer.Drive365Credentials ();

				BeginInvokeOnMainThread (async () => {
					var cookies = await WebKit.WKWebsiteDataStore.DefaultDataStore.HttpCookieStore.GetAllCookiesAsync ();

					foreach (var cookie in cookies) {
						if (cookie.Name == "UPSEmail") {
							credentials.Email = cookie.Value;
						} else if (cookie.Name == "UPSToken") {
							credentials.Token = cookie.Value;
						}
					}

					if (!String.IsNullOrEmpty (credentials.Email) && !String.IsNullOrEmpty (credentials.Token)) {
						(consumer as Drive365Consumer).Credentials = credentials;
						authenticated = true;
						webview.StopLoading ();
						Close ();
					} else if (!url.Contains (AppDelegate.UseBetaServices ? "vendor-cloud.example/upsbeta/Account/SignIn" : "vendor-cloud.example/ups/Account/SignIn")) {
						if (!url.EndsWith (AppDelegate.UseBetaServices ? "vendor-cloud.example/upsbeta" : "vendor-cloud.example/ups")) {
							if (!url.EndsWith (AppDelegate.UseBetaServices ? "vendor-cloud.example/upsbeta/" : "vendor-cloud.example/ups/")) {								
								var signRequest = new NSMutableUrlRequest (new NSUrl (AppDelegate.UseBetaServices ? "https://www.vendor-cloud.example/upsbeta/Account/SignIn" : "https://www.vendor-cloud.example/ups/Account/SignIn"));
								signRequest.HttpMethod = "GET";
								webview.LoadRequest (signRequest);
								MacUtils.OpenUrl (url);
							}
						}
					}
				});
			}

			// Change to use classic authentication
			if (!webview.IsLoading && consumer is OneDriveConsumer && (consumer as OneDriveConsumer).IsOneDriveBusiness && url.StartsWith ("https://login.live.com")) {
				// A OneDrive Business sign-in that reaches the personal login host switches to the
				// "onedrive" consumer and restarts authorization, passing on the username query
				// value as a hint.
				consumer = AppDelegate.clouds ["onedrive"];
				webview.StopLoading ();

				var email = HttpUtility.ParseQueryString((new NSUrl(url)).Query).Get ("username");
				var authRequest = new NSMutableUrlRequest ();
				authRequest.HttpMethod = "GET";
				authRequest.Url = new NSUrl (consumer.config.authorizeUri + "?" + "response_type" + "=" + "code" + "&" + "client_id" + "=" + consumer.config.appKey + "&" + "redirect_uri" + "=" + HttpUtility.UrlEncode (consumer.config.redirectUri) + (consumer.config.scope != null ? "&" + "scope" + "=" + HttpUtility.UrlEncode (consumer.config.scope) : string.Empty) + 
					(String.IsNullOrEmpty (email) ? string.Empty : "&" + "username" + "=" + email));
				webview.LoadRequest (authRequest);
			}

			prevUrl = _url;
			_url = webview.Url.AbsoluteString;

			if (!((consumer is SharepointConsumer))) {
				var tmpUrl = url;
				var index = tmpUrl.IndexOf ("code=");
				if (index > 0) {
					tmpUrl = tmpUrl.Substring (index + "code=".Length);

					index = tmpUrl.IndexOf ("&");
					if (index > -1) {
						tmpUrl = tmpUrl.Substring (0, index);
					}

					// On success the access token is stored, and for consumers other than Dropbox
					// and OneDrive it is also written to user defaults under the lower-cased name
					// plus "Token", so "MyCloud" gives "mycloudToken".
					var token = RequestAccessToken (tmpUrl);
					if (token != null) {
						consumer.token.access_token = token;

						if (!((consumer is DropboxConsumer)) && !((consumer is OneDriveConsumer))) {
							NSUserDefaults.StandardUserDefaults.SetString (consumer.token.access_token, consumer.name.ToLower () + "Token");
						}
						authenticated = true;
						Close ();
					}

					// Returns even when the exchange failed; the alert is already shown and the
					// window stays open.
					return;
				}

				// Shows the error value and closes; for example, "?error=access_denied&x=1" shows
				// "Error: access_denied".
				index = tmpUrl.IndexOf ("error=");
				if (index > -1) {
					tmpUrl = tmpUrl.Substring (index + "error=".Length);

					index = tmpUrl.IndexOf ("&");
					if (index > -1) {
						tmpUrl = tmpUrl.Substring (0, index);
					}

					var alert = new NSAlert ();
					alert.MessageText = "Error: " + tmpUrl;
					alert.RunModal ();
					Close ();

					return;
				}
			} else if (consumer is SharepointConsumer) {
				// A null URI, set by WindowWillClose after an unsuccessful close, ends the dialog
				// at once.
				if (consumer.config.authorizeUri == null) {
					Close ();
					return;
				}

				if (url.StartsWith ("https") && !consumer.config.authorizeUri.StartsWith ("https") && !String.IsNullOrEmpty (consumer.config.authorizeUri)) {
					consumer.config.authorizeUri = "https" + consumer.config.authorizeUri.Substring (4);
				}
				// SharePoint sign-in relies on cookies, so both token fields are cleared before
				// the cookie scan.
				consumer.token.access_token = null;
				consumer.token.refresh_token = null;
				System.Net.Cookie FedAuth = null;
				System.Net.Cookie rtFa  = null;

				if ((consumer is SharepointConsumer)) {
					prevUrl = url;
				}

				if (prevUrl != null) {
					// Picks FedAuth and rtFa cookies whose domain appears in the redirect URL.
					// Only FedAuth is required; rtFa may stay null.
					BeginInvokeOnMainThread (async () => {
						var cookies = await WebKit.WKWebsiteDataStore.DefaultDataStore.HttpCookieStore.GetAllCookiesAsync ();

						foreach (var cookie in cookies) {
							if (cookie.Name == "FedAuth" && prevUrl.Contains (cookie.Domain)) {
								FedAuth = MacUtils.ToCookie (cookie);
							} else if (cookie.Name == "rtFa" && prevUrl.Contains (cookie.Domain)) {
								rtFa = MacUtils.ToCookie (cookie);
							}
						}

						if (FedAuth != null) {
							if ((consumer is SharepointConsumer)) {
								(consumer as SharepointConsumer).FedAuth = FedAuth;
								(consumer as SharepointConsumer).rtFa = rtFa;
							} 

							authenticated = true;
							webview.StopLoading ();

							// A ProjectConsumer whose token check fails is closed with
							// authenticated reset to false.
							if (consumer is ProjectConsumer && !consumer.TokenIsOk ()) {
								authenticated = false;
							}
							Close ();
						}
					});
				}
			}
		}
			

		#region -----MyMethods-----
		/// <summary>
		/// Forwards web view events to the OAuthWindow that owns the web view. Each callback
		/// returns early once the web view has no window or controller.
		/// </summary>
		public class MyNavigationDelegate : WKNavigationDelegate
		{
			OAuthWindow _dialog;
			public MyNavigationDelegate(OAuthWindow dialog)
			{
				_dialog = dialog;
			}

			[Export ("webView:decidePolicyForNavigationAction:decisionHandler:")]
			public override void DecidePolicy (WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
			{
				// Clicked links open in the default browser and are cancelled in the web view;
				// redirects, form posts and scripted navigation go ahead.
				if (navigationAction.NavigationType == WKNavigationType.LinkActivated) {
					NSWorkspace.SharedWorkspace.OpenUrl (navigationAction.Request.Url);
					decisionHandler (WKNavigationActionPolicy.Cancel);
				} else {
					decisionHandler(WKNavigationActionPolicy.Allow);
				}
			}

			/// <summary>
			/// Forwarding on redirects lets OnRedirectToUrl catch a code or error in a redirect URL
			/// before any page finishes loading.
			/// </summary>
			[Export ("webView:didReceiveServerRedirectForProvisionalNavigation:")]
			public override void DidReceiveServerRedirectForProvisionalNavigation (WKWebView webView, WKNavigation navigation)
			{
				if (webView.Window == null || webView.Window.WindowController == null) {
					return; // Window closed before we're started loading.
				}
				(webView.Window.WindowController as OAuthWindow).OnRedirectToUrl (webView.Url.AbsoluteString);
			}

			[Export ("webView:didStartProvisionalNavigation:")]
			public override void DidStartProvisionalNavigation (WKWebView webView, WKNavigation navigation)
			{
				if (webView.Window == null || webView.Window.WindowController == null) {
					return; // Window closed before we're started loading.
				}
				(webView.Window.WindowController as OAuthWindow).activityIndicator?.StartAnimation (_dialog);
			}

			[Export ("webView:didFinishNavigation:")]
			public override void DidFinishNavigation (WKWebView webView, WKNavigation navigation)
			{
				if (webView.Window == null || webView.Window.WindowController == null) {
					return; // Window closed before we're started loading.
				}
				(webView.Window.WindowController as OAuthWindow).activityIndicator.StopAnimation (_dialog);
				// Skipped once authenticated, so loads after a successful sign-in do not run the
				// code exchange again.
				if (!(webView.Window.WindowController as OAuthWindow).authenticated) {
					(webView.Window.WindowController as OAuthWindow).OnRedirectToUrl (webView.Url.AbsoluteString);
				}
			}

			[Export ("webView:didFailNavigation:withError:")]
			public override void DidFailNavigation (WKWebView webView, WKNavigation navigation, NSError error)
			{
				if (webView.Window == null || webView.Window.WindowController == null) {
					return; // Window closed before we're started loading.
				}
				(webView.Window.WindowController as OAuthWindow).activityIndicator.StopAnimation (_dialog);
				// A failed SharePoint load resets the consumer's server to an empty string and
				// removes the saved "serverField" value before the alert shows the error domain.
				if ((webView.Window.WindowController as OAuthWindow).consumer is SharepointConsumer) {
					AppDelegate.SetSharepointConsumerServer ("", (webView.Window.WindowController as OAuthWindow).consumer);

					NSUserDefaults.StandardUserDefaults.RemoveObject ("serverField");
				}
				new NSAlert () { MessageText = "Error: " + error.Domain }.RunModal ();
			}
		}

		/// <summary>
		/// Pages asking for a new window have that URL opened in the default browser; returning
		/// null means the web view creates no new view.
		/// </summary>
		public class MYWKUIDelegate : WKUIDelegate
		{
			[Export ("webView:createWebViewWithConfiguration:forNavigationAction:windowFeatures:")]
			public override WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
			{
				if (navigationAction.Request != null && navigationAction.Request.Url != null) {
					MacUtils.OpenUrl (navigationAction.Request.Url.ToString ());
				}

				return null;
			}
		}
		#endregion
	}
}
