/*
 * Signs in to Dropbox with the OAuth authorization-code flow with PKCE, using the system browser
 * and a loopback redirect. GetAuthorizationResponseModel calls MakeAuthorizationRequest, which
 * picks a free port from a fixed list, listens on it with HttpListener, opens the authorize page,
 * waits for the redirect, answers with an HTML page and checks state. The code is then exchanged
 * for tokens through CloudsAuthorization.PerformCodeExchange. Every failed step yields null. The
 * listener lives in a field and is closed after the response is sent or in Dispose.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using ObjCRuntime;
using PrinoZa.Utils.Authorization;
using SolroTro;
using System.Reflection;
using AlveTra;
using Velvario.ProjectMac.CustomViews.GoogleSignInControlOverlay;

namespace Velvario.ProjectMac.CustomViews.DropboxSignInControlOverlay
{
	[Register("DropboxSignInOverlayViewController")]
	public class DropboxSignInOverlayViewController : NSViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public DropboxSignInOverlayViewController(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DropboxSignInOverlayViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public DropboxSignInOverlayViewController() : base("DropboxSignInOverlayView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}
		#endregion

		//strongly typed view accessor
		public new DropboxSignInOverlayView View
		{
			get
			{
				return (DropboxSignInOverlayView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			progressIndicator.StartAnimation(this);
			messageTextField.StringValue = AppDelegate.lang.ValueForKey("kSignInWithDropbox_PleaseSignInWebPageWeOpened");
		}
		/// <summary>
		/// Client id and secret are read from the dropbox cloud config when the controller is
		/// constructed.
		/// </summary>
		private readonly string _clientId = AppDelegate.clouds["dropbox"].config.appKey;

        public void SetLoadingMessage()
        {
            messageTextField.StringValue = AppDelegate.lang.ValueForKey("kCollaborate_Loading...");
        }

        /// <summary>
        /// Candidate ports, tried in array order.
        /// </summary>
        private static readonly int[] registeredPorts =
        {
            50600, 50602, 50604, 50606, 50608, 50610, 60601, 60603,
            60605, 60607, 60609, 64600, 64602, 64604, 64606, 64608, 64610,
        };

        /// <summary>
        /// Probes each port by starting and then stopping a loopback TcpListener; finally stops it
        /// in both cases. Returns the first port that starts, or null if all fail.
        /// </summary>
        private static int? GetRegisteredUnusedPort()
        {
            foreach (var port in registeredPorts)
            {
                TcpListener l = null;
                try
                {
                    l = new TcpListener(IPAddress.Loopback, port);
                    l.Start();
                    return port;
                }
                catch
                {
                    continue;
                }
                finally
                {
                    l?.Stop();
                }
            }

            return null;
        }


        /// <summary>
        /// Returns tokens, or null when no port is free, authorization fails, state does not match,
        /// or the exchange returns null.
        /// </summary>
        public async Task<AuthorizationTokensModel> GetAuthorizationResponseModel(string scopes, Action afterResponseFromHttpListenerIsReceived = null)
		{
			var authorizeResponseModel = await MakeAuthorizationRequest(scopes, afterResponseFromHttpListenerIsReceived);
            if (authorizeResponseModel != null)
            {
                // Form-encoded body; the redirect URI must equal the one used in the authorize
                // request, and the verifier lets the server check it against the earlier
                // challenge.
                var tokensModel = await CloudsAuthorization.PerformCodeExchange($"code={authorizeResponseModel.Code}&redirect_uri={Uri.EscapeDataString(authorizeResponseModel.RedirectUri)}&client_id={_clientId}&code_verifier={authorizeResponseModel.CodeVerifier}&client_secret={_clientSecret}&grant_type=authorization_code", TOKEN_ENDPOINT);
                if (tokensModel != null)
                    return tokensModel;
            }
            return null;
		}

        const string AUTHORIZATION_ENDPOINT = "https://www.dropbox.com/oauth2/authorize";
        const string TOKEN_ENDPOINT = "https://www.dropbox.com/oauth2/token";
        readonly string _clientSecret = AppDelegate.clouds["dropbox"].config.appSecret;

		HttpListener _httpListener;
		private async Task<AuthorizationResponseModel> MakeAuthorizationRequest(string scopes, Action afterResponseFromHttpListenerIsReceived = null)
		{
			// Random state sent with the request and compared with the redirect's state below.
			var state = GoogleSignInOverlayViewControllerController.RandomDataBase64Url(32);
            
            var codeVerifier = GoogleSignInOverlayViewControllerController.RandomDataBase64Url(32);
            // The S256 challenge is the base64url encoding, without padding, of the verifier's
            // SHA-256 hash.
            var codeChallenge = GoogleSignInOverlayViewControllerController.Base64UrlEncodeNoPadding(GoogleSignInOverlayViewControllerController.Sha256(codeVerifier));

			var port = GetRegisteredUnusedPort();
            if (port == null)
                return null;

            const string codeChallengeMethod = "S256";

            // HttpListener prefixes must end with a slash.
            string redirectUri = $"http://localhost:{port}/";

			// creates a HttpListener to listen for requests on that redirect URI.
			_httpListener = new HttpListener();
			_httpListener.Prefixes.Add(redirectUri);
			_httpListener.Start();

			// Opens request in the browser.
            MacUtils.OpenUrl($"{AUTHORIZATION_ENDPOINT}?response_type=code&redirect_uri={Uri.EscapeDataString(redirectUri)}&client_id={_clientId}&token_access_type=offline&state={state}&code_challenge={codeChallenge}&code_challenge_method={codeChallengeMethod}");

			// Waits for the OAuth authorization response.
			var context = await _httpListener.GetContextAsync();
		
			// Runs as soon as the redirect arrives, before the page is written and before errors
			// are checked, so it also fires when sign-in fails.
			afterResponseFromHttpListenerIsReceived?.Invoke();

			// Sends an HTML response to the browser.
			var response = context.Response;
			response.ContentEncoding = Encoding.UTF8;
			response.ContentType = "text/html; charset=utf-8";
			// The embedded page's placeholder is filled with a localized message that itself
			// includes the product name.
			string responseString = string.Format(ReadHtmlFromProject("ReturnToApp.html"), string.Format(Global.app.Lang.ValueForKey("kSignInWithGoogle_ReturnToApplication"), Global.ProductName));

			var buffer = Encoding.UTF8.GetBytes(responseString);
			// Length is the UTF-8 byte count, not the character count.
			response.ContentLength64 = buffer.Length;
			var responseOutput = response.OutputStream;
			// The write is not awaited: the method goes on while a continuation waits one second,
			// closes the output and then closes and clears the listener.
			responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith(async (task) =>
			{
				await Task.Delay(1000);
				responseOutput.Close();
                if (_httpListener != null)
                {
                    _httpListener.Close();
                    _httpListener = null;
                }
                return;
			});

			// Checks for errors.
			if (context.Request.QueryString.Get("error") != null)
				return null;

			// Both code and state must be present.
			if (context.Request.QueryString.Get("code") == null
				|| context.Request.QueryString.Get("state") == null)
				return null;

			// extracts the code
			var code = context.Request.QueryString.Get("code");
			var incomingState = context.Request.QueryString.Get("state");

			// Compares the receieved state to the expected value, to ensure that
			// this app made the request which resulted in authorization.
			if (incomingState != state)
				return null;
			// The verifier and redirect URI are carried along for the token exchange.
			return new AuthorizationResponseModel()
			{ Code = code, CodeVerifier = codeVerifier, RedirectUri = redirectUri };
        }

        protected static string ReadHtmlFromProject(string file)
        {
            string html;
            // The resource name is a fixed prefix plus the file name, looked up in the assembly
            // that contains AccountClient; a missing resource gives a null stream, which makes
            // StreamReader throw.
            using (var stream = typeof(AccountClient).GetTypeInfo().Assembly.GetManifestResourceStream("SolroTro.src.LocalDialogs.SignInWithGoogle." + file))
            using (var reader = new StreamReader(stream))
            {
                html = reader.ReadToEnd();
            }
            return html;
        }

        /// <summary>
        /// Hides the base Dispose and also closes a listener that is still open, releasing its port
        /// if sign-in was abandoned.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            if (_httpListener != null)
            {
                _httpListener.Close();
                _httpListener = null;
            }
        }

		[Outlet]
		private NSTextField messageTextField { get; set; }

		[Outlet]
		private NSProgressIndicator progressIndicator { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears the reference.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (progressIndicator != null)
			{
				progressIndicator.Dispose();
				progressIndicator = null;
			}

			if (messageTextField != null)
			{
				messageTextField.Dispose();
				messageTextField = null;
			}
		}
	}
}
