/*
 * Renders a chart element inside an AppKit view, filling the view on a white background.
 * SetDefinition builds the element from ParentFile and a chart definition, sized to the current
 * frame. DrawRect resizes it to the bounds on every draw and paints it through an OSXGraphics
 * wrapper. Shared global values are set just around that paint.
 */
using System;
using Unit = System.Single;

using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using PrileFen.Reports.NewVisualReports.VisualElements;
using AlveTra.PseudoDrawing;

namespace Velvario.ProjectMac
{
	[Register("ChartPreview")]
    public class ChartPreview:NSView
	{
		public MPPFile ParentFile;
		private PrileFen.Reports.NewVisualReports.VisualElements.ChartElement m_ChartElement;

		public ChartPreview()
		{
			
		}


		/// <summary>
		/// Draws at the size of the view bounds, not the dirty rect, so a partial redraw still sizes the
		/// chart to the whole view.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
            
            var graphics = new OSXGraphics(
	                new CGRect(0, 0, Bounds.Width, Bounds.Height));
			// Bounds are truncated to whole units, so a view 300.7 wide gives the chart a width of
			// 300.
			var rect = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            // Clip, visible clip bounds and clip bounds all cover the whole view, so nothing in
            // the chart is clipped short of the view edges.
            graphics.Clip = rect;
            
            graphics.VisibleClipBounds = rect;
            graphics.ClipBounds = rect;
			graphics.Clear(Color.White);


            // Until SetDefinition has run, the view shows only the white fill.
            if (m_ChartElement == null)
                return;

			m_ChartElement.Width = rect.Width;
			m_ChartElement.Height = rect.Height;

			// The global graphics and the preview flag are set only around the Draw call, and the
			// flag is cleared once Draw returns.
			CylaNex.Global.Graphics = graphics;
			CylaNex.Global.InChartPreview = true;
			m_ChartElement.Draw(graphics, null, AlveTra.PseudoDrawing.PointF.Empty);
			CylaNex.Global.InChartPreview = false;
		}

		internal void SetDefinition(ValdeTra.src.mpp.Report.ChartDefinition m_ChartDefinition)
		{
			// ParentFile is passed as it stands, so it must be set before this call; the frame
			// size set here is replaced by the bounds size on the next draw.
			m_ChartElement = new ChartElement(ParentFile, m_ChartDefinition);
			m_ChartElement.Width = (int)Frame.Width;
			m_ChartElement.Height = (int)Frame.Height;
		}
	}
}
