// Stands in for Apple's AuthenticationServices framework (ASWebAuthenticationSession) on this host.
// No browser sheet is shown: a started session waits until it is cancelled, which completes it with the cancelled-login error.
using System;
using AppKit;
using Foundation;

namespace AuthenticationServices
{
	public enum ASWebAuthenticationSessionErrorCode : long
	{
		CanceledLogin = 1,
		PresentationContextNotProvided = 2,
		PresentationContextInvalid = 3,
	}

	public interface IASWebAuthenticationPresentationContextProviding : ObjCRuntime.INativeObject
	{
		NSWindow GetPresentationAnchor (ASWebAuthenticationSession session);
	}

	[Register ("ASWebAuthenticationSession", true)]
	public class ASWebAuthenticationSession : NSObject
	{
		readonly Action<NSUrl, NSError> completionHandler;
		bool started;

		public ASWebAuthenticationSession (NSUrl url, string callbackUrlScheme, Action<NSUrl, NSError> completionHandler)
		{
			Url = url;
			CallbackUrlScheme = callbackUrlScheme;
			this.completionHandler = completionHandler;
		}

		public NSUrl Url { get; }
		public string CallbackUrlScheme { get; }
		/// <summary>
		/// Stored but never read in this stub, unlike Apple's session, where true keeps the
		/// browser's shared cookies and website data out of the sign-in.
		/// </summary>
		public bool PrefersEphemeralWebBrowserSession { get; set; }
		public IASWebAuthenticationPresentationContextProviding PresentationContextProvider { get; set; }

		public bool Start ()
		{
			if (started || PresentationContextProvider is null)
				return false;
			started = true;
			return true;
		}

		public void Cancel ()
		{
			if (!started)
				return;
			started = false;
			completionHandler?.Invoke (null, new NSError (new NSString ("com.apple.AuthenticationServices.WebAuthenticationSession"), (nint) (long) ASWebAuthenticationSessionErrorCode.CanceledLogin));
		}
	}
}
