namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Holds the view peer that has captured the mouse; a capture started on another peer ends the
	/// previous one.
	/// </summary>
	internal static class OSjj
	{
		internal static MacViewPeerBase xSjj;

		internal static void pSjj(MacViewPeerBase peer)
		{
			if (xSjj == peer)
				return;

			if (xSjj != null)
				tSjj(xSjj);

			xSjj = peer;
			peer.OnCaptureStarted();
		}

		internal static void tSjj(MacViewPeerBase peer)
		{
			if (xSjj != peer)
				return;

			xSjj = null;
			peer.OnCaptureEnded();
		}

		internal static bool rSjj(MacViewPeerBase peer)
		{
			return xSjj != null && xSjj == peer;
		}
	}
}
