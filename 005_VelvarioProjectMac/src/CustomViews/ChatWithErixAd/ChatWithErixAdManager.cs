/*
 * Shows a one-time promotional panel in a document window after a delay, and removes it on
 * request. Initialize builds a hidden ChatWithErixAdView in the superview of the document's
 * embedded view. It wires the panel's two click events back to this singleton and keeps the panel
 * only through a weak reference. After ShowAfter it unhides the panel on the main thread and saves
 * a user-defaults flag, so later documents and launches skip the whole setup. Dismiss and Refresh
 * first prune collected references, then act on every live panel across all documents.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using System.Threading.Tasks;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.CustomViews.ChatWithErixAd
{
	public class ChatWithErixAdManager
	{
		/// <summary>
		/// Backing field for Instance, created on first access and then reused.
		/// </summary>
		private static ChatWithErixAdManager m_Instance;
		/// <summary>
		/// Weak references keep this list from holding panels alive; after AddSubview the superview
		/// holds the strong reference. Entries whose view was collected are pruned by
		/// RemoveInvalidReferences.
		/// </summary>
		private readonly List<WeakReference<ChatWithErixAdView>> m_AdViews = new List<WeakReference<ChatWithErixAdView>>();

		/// <summary>
		/// Once this default is true, Initialize returns at once, in this and every later launch.
		/// </summary>
		private const string WasShownKey = "Ads_ChatWithErix_WasShown";

		/// <summary>
		/// Delay between Initialize and unhiding the panel.
		/// </summary>
		public readonly TimeSpan ShowAfter = TimeSpan.FromMinutes(2);

		public static ChatWithErixAdManager Instance
		{
			get { return m_Instance ?? (m_Instance = new ChatWithErixAdManager()); }
		}
		private bool WasShownBefore
		{
			get { return NSUserDefaults.StandardUserDefaults.BoolForKey(WasShownKey); }
			set { NSUserDefaults.StandardUserDefaults.SetBool(value, WasShownKey); }
		}

		public int Width { get; } = 400;
		public int Height { get; } = 162;

		private ChatWithErixAdManager()
		{

		}

		/// <summary>
		/// The embedded view must already have a superview, and the Ribbon and CurrentTab frames
		/// must be laid out, because their heights fix the panel's position.
		/// </summary>
		public void Initialize(MyDocument hostDocument)
		{
		    if (AppDelegate.Enterprise || WasShownBefore || AppDelegate.IsErixHidden)
		    {
		        return;
		    }

		    var superView = hostDocument.embeddedView.Superview;

		    var x = superView.Frame.Width - Width - 2;
		    // Worked example: a superview of 1200x800 with a 100-high ribbon and a 30-high tab
		    // gives x = 1200 - 400 - 2 = 798 and y = 800 - 162 - 100 - 30 - 1 = 507.
		    var y = superView.Frame.Height - Height - hostDocument.Ribbon.Frame.Height - hostDocument.CurrentTab.Frame.Height - 1;

		    var rect = new CGRect(x, y, Width, Height);

		    // The panel starts hidden, so it is already in the view tree when the delayed
		    // continuation only has to flip Hidden.
		    var adView = new ChatWithErixAdView
		    {
		        AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.MinXMargin,
		        Frame = rect,
		        Hidden = true
		    };

		    superView.AddSubview(adView);

		    // The handlers capture hostDocument, so a click opens the chat view in the document
		    // that owns the panel.
		    adView.OnChatNowClicked += (s, e) =>
		    {
		        OnChatNowClicked(hostDocument, adView);
		    };
		    adView.OnCloseClicked += (s, e) =>
		    {
		        OnDismissClicked(hostDocument, adView);
		    };

		    m_AdViews.Add(new WeakReference<ChatWithErixAdView>(adView));

		    // ContinueWith runs on a thread-pool thread, so the AppKit change is marshalled with
		    // InvokeOnMainThread. The flag is written only when the panel is actually shown, so
		    // Initialize calls made before then still create panels.
		    Task.Delay(ShowAfter)
		        .ContinueWith(t =>
		        {
		            hostDocument.InvokeOnMainThread(() =>
		            {
		                adView.Hidden = false;
		                WasShownBefore = true;
		            });
		        });
		}

		private void OnChatNowClicked(MyDocument hostDocument, ChatWithErixAdView adView)
		{
			// Passing false skips the dismiss event, so a click-through records only the chat-now
			// event. The removal is not limited to adView; it covers every tracked panel.
			Dismiss(false);

			hostDocument.ShowErixView();
			HTrack.TrackEvent (HTrack.Events.HPM_Ads_ChatWithErix_ClickChatNow);
		}

		private void OnDismissClicked(MyDocument hostDocument, ChatWithErixAdView adView)
		{
			Dismiss ();
		}

		private void RemoveInvalidReferences()
		{
			if (m_AdViews.Count == 0)
			{
				return;
			}

			// TryGetTarget fails once the panel has been garbage-collected, and such entries are
			// dropped.
			m_AdViews.RemoveAll(adViewRef =>
			{
				ChatWithErixAdView adView;
				return !adViewRef.TryGetTarget(out adView);
			});
		}

		/// <summary>
		/// Removes every live panel from its superview but leaves its entry in the list. Any
		/// exception is swallowed, so callers never see a failure from teardown.
		/// </summary>
		public void Dismiss(bool track = true)
		{
		    try
		    {
		        RemoveInvalidReferences();

		        foreach (var target in m_AdViews)
		        {
		            ChatWithErixAdView adView = null;
		            if (target.TryGetTarget(out adView) && adView != null)
		            {
		                adView.RemoveFromSuperview();
		            }
		        }
		        if (track)
		        {
		            HTrack.TrackEvent(HTrack.Events.HPM_Ads_ChatWithErix_Dismiss);
		        }
		    }
		    catch (Exception)
		    {
		    }
		}

		public void Refresh()
		{
		    try
		    {
		        RemoveInvalidReferences();

		        // A panel with no superview, such as one already dismissed, is skipped.
		        foreach (var target in m_AdViews)
		        {
		            ChatWithErixAdView adView = null;
		            if (target.TryGetTarget(out adView) && adView != null)
		            {
		                var superView = adView.Superview;
		                if (superView != null)
		                {
		                    // Removing and re-adding puts the panel last in its superview's
		                    // subviews, so it draws above siblings added after it.
		                    adView.RemoveFromSuperview();
		                    superView.AddSubview(adView);
		                }
		            }
		        }
		    }
		    catch (Exception)
		    {
		    }
		}
	}
}
