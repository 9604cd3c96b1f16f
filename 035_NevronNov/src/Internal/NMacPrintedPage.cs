using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// A recorded page: its paper, orientation and what it paints.
	/// </summary>
	internal class NMacPrintedPage
	{
		internal NMacPrintedPage(NPaperSize paperSize, ENPageOrientation orientation, NCGGraphics2D graphics)
		{
			PaperSize = paperSize;
			Orientation = orientation;
			Graphics = graphics;
		}

		internal NPaperSize PaperSize;
		internal ENPageOrientation Orientation;
		internal NCGGraphics2D Graphics;

		/// <summary>
		/// The size of the page as it is printed: landscape swaps width and height.
		/// </summary>
		internal NPaperSize Size
		{
			get
			{
				return Orientation == ENPageOrientation.Landscape ? new NPaperSize(PaperSize.Height, PaperSize.Width) : PaperSize;
			}
		}
	}
}
