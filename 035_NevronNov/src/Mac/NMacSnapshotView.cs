namespace Nevron.Nov.Mac
{
	/// <summary>
	/// Shows a snapshot of a view over it while the window is disabled.
	/// </summary>
	public class NMacSnapshotView : AppKit.NSView
	{
		public NMacSnapshotView(AppKit.NSImage snapshot)
		{
			m_Snapshot = snapshot;
		}

		public override void DrawRect(CoreGraphics.CGRect dirtyRect)
		{
			if (m_Snapshot != null)
				m_Snapshot.Draw(Bounds);
		}

		private readonly AppKit.NSImage m_Snapshot;
	}
}
