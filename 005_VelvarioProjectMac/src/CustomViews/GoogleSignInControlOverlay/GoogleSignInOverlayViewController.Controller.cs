namespace Velvario.ProjectMac.CustomViews.GoogleSignInControlOverlay {
	using System;
	using System.Reflection;
	using System.Security.Cryptography;
	using System.Text;
	using System.Net;
	using System.Net.Sockets;
	using Foundation;
	using AppKit;
	using ObjCRuntime;
	using System.Threading.Tasks;
	using AuthenticationServices;
	using PrinoZa.Utils.Authorization;
	using AlveTra;
	using System.IO;
	using System.Linq;

	/// <summary>
	/// Google sign in overlay view controller.
	/// </summary>
	[Register("GoogleSignInOverlayViewControllerController")]
	public class GoogleSignInOverlayViewControllerController : NSViewController {
		#region Constants

		/// <summary>
		/// The authorization endpoint.
		/// </summary>
		private const string AUTHORIZATION_ENDPOINT = "https://accounts.google.com/o/oauth2/v2/auth";

		/// <summary>
		/// The token endpoint.
		/// </summary>
		private const string TOKEN_ENDPOINT = "https://www.googleapis.com/oauth2/v4/token";

		#endregion

		#region Private properties

		private HttpListener _httpListener;
		private ASWebAuthenticationSession _authSession;
		/// <summary>
		/// Both credentials are read once, when the controller is constructed, so the "googledrive"
		/// entry must already exist in AppDelegate.clouds by then.
		/// </summary>
		private readonly string _clientId = AppDelegate.clouds["googledrive"].config.appKey;
		private readonly string _clientSecret = AppDelegate.clouds["googledrive"].config.appSecret;

		#endregion

		#region Outlets

		/// <summary>
		/// Gets or sets the message text field.
		/// </summary>
		/// <value>The message text field.</value>
		[Outlet]
		NSTextField messageTextField { get; set; }

		/// <summary>
		/// Gets or sets the progress indicator.
		/// </summary>
		/// <value>The progress indicator.</value>
		[Outlet]
		NSProgressIndicator progressIndicator { get; set; }

		/// <summary>
		/// Releases the designer outlets.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (progressIndicator != null) {
				progressIndicator.Dispose ();
				progressIndicator = null;
			}

			if (messageTextField != null) {
				messageTextField.Dispose ();
				messageTextField = null;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Called when created from unmanaged code
		/// </summary>
		/// <param name="handle">Handle.</param>
		public GoogleSignInOverlayViewControllerController (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Called when created directly from a XIB file
		/// </summary>
		/// <param name="coder">Coder.</param>
		[Export ("initWithCoder:")]
		public GoogleSignInOverlayViewControllerController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Call to load from the XIB/NIB file
		/// </summary>
		public GoogleSignInOverlayViewControllerController () : base ("GoogleSignInOverlayViewController", NSBundle.MainBundle)
		{
			Initialize ();
		}

		/// <summary>
		/// Shared initialization code
		/// </summary>
		void Initialize ()
		{
			// Custom Initialization
		}

		#endregion

		#region NSViewController overrides

		/// <summary>
		/// Handles the awake from nib.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			progressIndicator.StartAnimation (this);
			messageTextField.StringValue = AppDelegate.lang.ValueForKey("kSignInWithGoogle_PleaseSignInWebPageWeOpened");
		}

		/// <summary>
		/// Sets the loading message.
		/// </summary>
		public void SetLoadingMessage() {
			messageTextField.StringValue = AppDelegate.lang.ValueForKey("kCollaborate_Loading...");
		}

		#endregion

		#region Public members

		/// <summary>
		/// Gets the controller's strongly typed NSView.
		/// </summary>
		/// <value>The view.</value>
		public new GoogleSignInOverlayViewController View {
			get {
				return (GoogleSignInOverlayViewController)base.View;
			}
		}

		/// <summary>
		/// Gets the random unused port.
		/// </summary>
		/// <returns>The random unused port.</returns>
		private static int GetRandomUnusedPort ()
		{
			// Binding to port 0 makes the operating system pick a free loopback port. The listener
			// is stopped right away so that HttpListener can bind that same port for the redirect.
			var listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop ();
			return port;
		}

		/// <summary>
		/// Makes an authorization request using the as web auth session.
		/// </summary>
		/// <returns>The authorization request using AS web auth session.</returns>
		/// <param name="scopes">Scopes.</param>
		/// <param name="afterResponseFromHttpListenerIsReceived">After response from http listener is received.</param>
		private async Task<AuthorizationResponseModel> MakeAuthorizationRequestUsingASWebAuthSession(string scopes, Action afterResponseFromHttpListenerIsReceived = null) {
            // 32 random bytes become 43 base64url characters (44 with the single "=" stripped).
            // The state value ties the answer on the listener to this request.
            var state = RandomDataBase64Url (32);
			var codeVerifier = RandomDataBase64Url (32);
			// PKCE S256 challenge. The SHA-256 of the verifier is 32 bytes, which also gives 43
			// characters. Only the verifier is sent later, in the code exchange.
			var codeChallenge = Base64UrlEncodeNoPadding (Sha256 (codeVerifier));
			var redirectUri = $"http://{IPAddress.Loopback}:{GetRandomUnusedPort ()}/";

			// The listener must be started before the session opens the page, or the redirect
			// could arrive with nothing bound to the port.
			_httpListener = new HttpListener ();
			_httpListener.Prefixes.Add (redirectUri);
			_httpListener.Start ();

            string callbackUrlScheme = "projectplan365";
            // The redirect URI is escaped because it contains ":" and "/". The other values are
            // base64url or come from the caller as they are.
            NSUrl authUrl = new NSUrl($"{AUTHORIZATION_ENDPOINT}?response_type=code&scope={scopes}&redirect_uri={Uri.EscapeDataString (redirectUri)}&client_id={_clientId}&state={state}&code_challenge={codeChallenge}&code_challenge_method={"S256"}");

            // The completion handler only reports a closed or failed session. The code comes back
            // through the HTTP redirect to the listener, not through the callback scheme.
            var sessionEnded = new TaskCompletionSource<bool>();
            _authSession = new ASWebAuthenticationSession(authUrl,
                                                          callbackUrlScheme,
                                                          (callbackUrl, error) => { if (error != null) { sessionEnded.TrySetResult(true); } });

            // A non-ephemeral session shares the browser's cookies, so an existing Google sign-in
            // can be reused.
            _authSession.PrefersEphemeralWebBrowserSession = false;

            // We pass an instance of a class that implements IASWebAuthenticationPresentationContextProviding named ASWebContext. This sets the ASWebAuthenticationSession.presentationContextProvider property to our application's key window.
            _authSession.PresentationContextProvider = new ASWebContext();

            _authSession.Start();

            // This waits for the first request on the port, or until the session is closed or
            // fails. Whatever request arrives first is treated as the answer.
            var contextTask = _httpListener.GetContextAsync();
            if (await Task.WhenAny(contextTask, sessionEnded.Task) != contextTask)
            {
                if (_httpListener != null)
                {
                    _httpListener.Close();
                    _httpListener = null;
                }
                contextTask.ContinueWith(t => { var ignored = t.Exception; });
                return null;
            }
            var context = await contextTask;

            // The callback runs before any checks, so it also runs when the answer is an error or
            // a mismatch.
            if (afterResponseFromHttpListenerIsReceived != null)
            {
                afterResponseFromHttpListenerIsReceived();
            }

            var response = context.Response;
            response.ContentEncoding = Encoding.UTF8;
            response.ContentType = "text/html; charset=utf-8";

            // The HTML template must contain a {0} placeholder, and any literal braces in it must
            // be doubled, or String.Format throws FormatException. The localized text is formatted
            // with the product name first.
            var responseString = String.Format(ReadHtmlFromProject("ReturnToApp.html"), String.Format(Global.app.Lang.ValueForKey("kSignInWithGoogle_ReturnToApplication"), Global.ProductName));
            var buffer = Encoding.UTF8.GetBytes (responseString);
			response.ContentLength64 = buffer.Length;
			var responseOutput = response.OutputStream;

			// The write is not awaited, so the query checks below run at once. The one-second
			// delay lets the browser receive the page before the stream and listener close.
			// Setting the field to null keeps Dispose from closing the listener twice.
			responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith (async task => {
				await Task.Delay (1000);
				responseOutput.Close ();
				if (_httpListener != null) {
					_httpListener.Close ();
					_httpListener = null;
				}
			});
			// An "error" parameter means the user declined or the provider refused. Null tells
			// callers that no code was obtained.
			if (context.Request.QueryString.Get ("error") != null) {
				return null;
			}
			if (context.Request.QueryString.Get ("code") == null
			    || context.Request.QueryString.Get ("state") == null) {
				return null;
			}
            var code = context.Request.QueryString.Get("code");
            var incoming_state = context.Request.QueryString.Get("state");
			// If the state does not match, the answer did not come from the request made here, so
			// it is dropped.
			if (incoming_state != state) {
				return null;
			}

			// The same redirect URI and verifier must go into the token request for the code to be
			// accepted.
			return new AuthorizationResponseModel() {
				Code = code,                            
				CodeVerifier = codeVerifier,
				RedirectUri = redirectUri
			};
		}

        /// <summary>
        /// RFC 4648 base64url: "+" becomes "-", "/" becomes "_", and "=" padding is removed, so the
        /// value fits in a URL query without escaping.
        /// </summary>
        public static string Base64UrlEncodeNoPadding (byte[] buffer)
		{
			var base64 = Convert.ToBase64String (buffer);

			// Converts base64 to base64url.
			base64 = base64.Replace ("+", "-");
			base64 = base64.Replace ("/", "_");
			// Strips padding.
			base64 = base64.Replace ("=", "");

			return base64;
		}

        /// <summary>
        /// Randoms the data base64 URL.
        /// </summary>
        /// <returns>The data base64 URL.</returns>
        /// <param name="length">Length.</param>
        public static string RandomDataBase64Url (uint length)
		{
			// This uses a cryptographic generator, because the state and verifier must not be
			// guessable.
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider ();
			byte[] bytes = new byte[length];
			rng.GetBytes (bytes);
			return Base64UrlEncodeNoPadding (bytes);
		}

        /// <summary>
        /// Sha256 the specified input.
        /// </summary>
        /// <returns>The sha256.</returns>
        /// <param name="input">Input.</param>
        public static byte[] Sha256 (string input)
		{
			// ASCII is enough here, since base64url output only contains ASCII characters.
			var bytes = Encoding.ASCII.GetBytes (input);
			SHA256Managed sha256 = new SHA256Managed ();
			return sha256.ComputeHash (bytes);
		}

        /// <summary>
        /// Gets the authorization response model.
        /// </summary>
        /// <returns>The authorization response model.</returns>
        /// <param name="scopes">Scopes.</param>
		public async Task<AuthorizationTokensModel> GetAuthorizationResponseModel(string scopes, Action afterResponseFromHttpListenerIsReceived = null) {
			// This flow opens the page in the default browser. The overload that uses
			// ASWebAuthenticationSession follows the same steps.
			AuthorizationResponseModel response = await MakeAuthorizationRequest (scopes, afterResponseFromHttpListenerIsReceived);

			if (response != null) {
				// The form body repeats the scopes. A null result from the exchange is passed on
				// as null.
				AuthorizationTokensModel respModelWithTokens = await CloudsAuthorization.PerformCodeExchange (
					                        $"code={response.Code}&redirect_uri={Uri.EscapeDataString(response.RedirectUri)}&client_id={_clientId}&code_verifier={response.CodeVerifier}&client_secret={_clientSecret}&scope={scopes}&grant_type=authorization_code",
					                        TOKEN_ENDPOINT);
				if (respModelWithTokens != null) {
					return respModelWithTokens;
				}

			}
			return null;
		}

        /// <summary>
        /// Gets the authorization response model using as web auth session.
        /// </summary>
        /// <returns>The authorization response model using as web auth session.</returns>
        /// <param name="scopes">Scopes.</param>
        /// <param name="afterResponseFromHttpListenerIsReceived">After response from http listener is received.</param>
        public async Task<AuthorizationTokensModel> GetAuthorizationResponseModelUsingASWebAuthSession(string scopes, Action afterResponseFromHttpListenerIsReceived = null)
        {
            AuthorizationResponseModel response = await MakeAuthorizationRequestUsingASWebAuthSession(scopes, afterResponseFromHttpListenerIsReceived);

            if (response != null)
            {
                AuthorizationTokensModel respModelWithTokens = await CloudsAuthorization.PerformCodeExchange(
                                        $"code={response.Code}&redirect_uri={Uri.EscapeDataString(response.RedirectUri)}&client_id={_clientId}&code_verifier={response.CodeVerifier}&client_secret={_clientSecret}&scope={scopes}&grant_type=authorization_code",
                                        TOKEN_ENDPOINT);

                // The sheet stays open until the exchange finishes and is closed here. It is left
                // open when no code came back.
                _authSession.Cancel();
                if (respModelWithTokens != null)
                {
                    return respModelWithTokens;
                }

            }
            return null;
        }

        /// <summary>
        /// Makes an authorization request.
        /// </summary>
        /// <returns>The authorization request.</returns>
        /// <param name="scopes">Scopes.</param>
        /// <param name="afterResponseFromHttpListenerIsReceived">After response from http listener is received.</param>
        private async Task<AuthorizationResponseModel> MakeAuthorizationRequest (string scopes, Action afterResponseFromHttpListenerIsReceived = null)
        {
			var state = RandomDataBase64Url (32);
			var codeVerifier = RandomDataBase64Url (32);
			var codeChallenge = Base64UrlEncodeNoPadding (Sha256 (codeVerifier));
			var redirectUri = $"http://{IPAddress.Loopback}:{GetRandomUnusedPort ()}/";

            _httpListener = new HttpListener ();
			_httpListener.Prefixes.Add (redirectUri);
			_httpListener.Start ();

            // This flow uses the same URL as the session-based one, but opens it with the system's
            // default handler.
            MacUtils.OpenUrl($"{AUTHORIZATION_ENDPOINT}?response_type=code&scope={scopes}&redirect_uri={Uri.EscapeDataString (redirectUri)}&client_id={_clientId}&state={state}&code_challenge={codeChallenge}&code_challenge_method={"S256"}");

			// This waits for the first request on the port, with no timeout.
			var context = await _httpListener.GetContextAsync();

            if (afterResponseFromHttpListenerIsReceived != null)
            {
                afterResponseFromHttpListenerIsReceived();
            }

			var response = context.Response;
			response.ContentEncoding = Encoding.UTF8;
			response.ContentType = "text/html; charset=utf-8";

            var responseString = String.Format(ReadHtmlFromProject("ReturnToApp.html"), String.Format(Global.app.Lang.ValueForKey("kSignInWithGoogle_ReturnToApplication"), Global.ProductName));
			var buffer = Encoding.UTF8.GetBytes (responseString);
			response.ContentLength64 = buffer.Length;
			var responseOutput = response.OutputStream;

			// The stream and listener close only after the page is written and one second has
			// passed.
			responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith (async task => {
				await Task.Delay (1000);
				responseOutput.Close ();
                if (_httpListener != null)
                {
                    _httpListener.Close();
                    _httpListener = null;
                }
            });
			// A provider error or a refusal gives null.
			if (context.Request.QueryString.Get ("error") != null) {
				return null;
			}
			if (context.Request.QueryString.Get ("code") == null
				|| context.Request.QueryString.Get ("state") == null) {
				return null;
			}

			var code = context.Request.QueryString.Get ("code");
			var incoming_state = context.Request.QueryString.Get ("state");

			// An answer whose state differs from this request's state is dropped.
			if (incoming_state != state) {
				return null;
			}

			return new AuthorizationResponseModel() {
				Code = code,
				CodeVerifier = codeVerifier,
				RedirectUri = redirectUri
			};
		}

        /// <summary>
        /// Reads html from the project.
        /// </summary>
        /// <returns>The html from project.</returns>
        /// <param name="file">File.</param>
        private String ReadHtmlFromProject(string file) {
            string resourceText;

            // The HTML is an embedded resource in the assembly that holds AccountClient.
            var assembly = typeof(SolroTro.AccountClient).GetTypeInfo().Assembly;

            // The name is the resource's full dotted path. If the name is wrong the stream is null
            // and StreamReader throws.
            Stream resourceStream = assembly.GetManifestResourceStream("SolroTro.src.LocalDialogs.SignInWithGoogle."+file);

            using (var reader = new System.IO.StreamReader(resourceStream))
            {
                resourceText = reader.ReadToEnd();
            }
            return resourceText;
        }

        /// <summary>
        /// Releases the controller and closes the http listener.
        /// </summary>
        public new void Dispose()
        {
            // This also closes a listener still waiting on a port, for example when the page was
            // abandoned.
            base.Dispose();
            if (_httpListener != null)
            {
                _httpListener.Close();
                _httpListener = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Presentation context provider for the web authentication session.
    /// </summary>
    public class ASWebContext: NSObject, IASWebAuthenticationPresentationContextProviding
    {
        /// <summary>
        /// Gets the presentation anchor.
        /// </summary>
        /// <returns>The presentation anchor.</returns>
        /// <param name="session">Session.</param>
        public NSWindow GetPresentationAnchor (ASWebAuthenticationSession session)
        {
            // The session anchors its sheet to whichever window is key when it asks.
            return NSApplication.SharedApplication.KeyWindow;
        }
    }
}
