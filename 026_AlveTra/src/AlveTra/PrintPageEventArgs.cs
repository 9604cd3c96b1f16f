/*
 * Carries what a page render needs: the graphics, margin bounds, page bounds, page settings and
 * legend type. HasMorePages is set by the handler, and PrintEngine uses it to tell whether another
 * page follows.
 */
using ValdeTra.Mpp;
using AlveTra.PseudoDrawing;
namespace AlveTra
{
	public class PrintPageEventArgs: System.EventArgs
	{
		public PrintPageEventArgs() { }

		/// <summary>
		/// The legend defaults to Standard; the parameterless constructor keeps the initializer's
		/// Standard and leaves the other properties at their defaults.
		/// </summary>
		public PrintPageEventArgs(Graphics graphics, RectangleF marginBounds, RectangleF pageBounds, PageSettings pageSettings, LegendType legend = LegendType.Standard)
		{
			
			this.Graphics = graphics;
			this.MarginBounds = marginBounds;
			this.PageBounds = pageBounds;
			this.PageSettings = pageSettings;
			this.LegendType = legend;
		}

		public bool Cancel{ get; set; }

		public Graphics Graphics{ get; set; }

		public bool HasMorePages{ get; set; }

		public RectangleF MarginBounds{ get; set; }

		public RectangleF PageBounds{ get; set; }

		public PageSettings PageSettings{ get; set; }

		public LegendType LegendType{ get; set; } = LegendType.Standard;
	}
}
