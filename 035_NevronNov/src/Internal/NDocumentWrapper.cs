using Nevron.Nov.Graphics;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// A recorded page as a document that prints itself on a paint device.
	/// </summary>
	internal class NDocumentWrapper
	{
		internal NDocumentWrapper(NMacPrintedPage page)
		{
			m_Page = page;
		}

		internal void Print(NPaintDeviceGraphics graphics, NMatrix transform, NRegion clip)
		{
			m_Page.Graphics.YMjb(graphics, transform, clip);
		}

		private readonly NMacPrintedPage m_Page;
	}
}
