using AppKit;
using Foundation;
using Velvario.CommonAppLogic;
using AlveTra;

namespace Velvario.ProjectMac
{
	[Register("TimescalePreview")]
	public class TimescalePreview: ClipToBoundsNSView
	{
		AlveTra.PseudoInteractions.PanelDB _panel;

		public AlveTra.PseudoInteractions.PanelDB Panel
		{
			get
			{
				return _panel;
			}
		}

		public TimescalePreview()
		{
			// Clipping is switched on only from macOS Sonoma on; on earlier systems the view does
			// not clip its drawing.
			if (AppDelegate.IsSonomaOrHigher)
			{ 
				ClipsToBounds = true;
			}
			_panel = new AlveTra.PseudoInteractions.PanelDB();
		}

		public override void DrawRect(CoreGraphics.CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			// Drawing uses a surface the size of the view bounds, starting at the origin, so
			// the panel is laid out to the full bounds.
			OSXGraphics g = new OSXGraphics(new CoreGraphics.CGRect(0, 0, Bounds.Width, Bounds.Height));
			Rectangle visibleClipBounds = new Rectangle {X = 0, Y = 0, Width = (int)(Bounds.Width), Height = (int)(Bounds.Height)};
			g.Clip = visibleClipBounds;
			g.VisibleClipBounds = visibleClipBounds;
			g.ClipBounds = visibleClipBounds;
			_panel.Size = new AlveTra.PseudoDrawing.Size(visibleClipBounds.Width, visibleClipBounds.Height);
			// The panel is linked back into its drawer on each paint, before OnPaint, so drawing
			// always uses this panel.
			_panel.mDraw.mPanel = _panel;
			_panel.OnPaint(new PaintEventArgs(g, g.Clip));
		}
	}
}
