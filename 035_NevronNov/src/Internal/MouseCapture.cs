namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Holds the view peer that has captured the mouse; a capture started on another peer ends the
	/// previous one.
	/// </summary>
	internal static class MouseCapture
	{
		internal static MacViewPeerBase CapturedPeer;

		internal static void Start(MacViewPeerBase peer)
		{
			if (CapturedPeer == peer)
				return;

			if (CapturedPeer != null)
				End(CapturedPeer);

			CapturedPeer = peer;
			peer.OnCaptureStarted();
		}

		internal static void End(MacViewPeerBase peer)
		{
			if (CapturedPeer != peer)
				return;

			CapturedPeer = null;
			peer.OnCaptureEnded();
		}

		internal static bool IsCapturedBy(MacViewPeerBase peer)
		{
			return CapturedPeer != null && CapturedPeer == peer;
		}
	}
}
