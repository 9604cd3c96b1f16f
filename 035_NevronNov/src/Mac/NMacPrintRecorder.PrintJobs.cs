using Nevron.Nov.DataStructures;
using Nevron.Nov.Internal;

namespace Nevron.Nov.Mac
{
	public partial class NMacPrintRecorder
	{
		/// <summary>
		/// The recorded pages as print jobs, one a page, in order.
		/// </summary>
		internal NList<NDocumentPrintJob> m_Documents
		{
			get
			{
				NList<NDocumentPrintJob> jobs = new NList<NDocumentPrintJob>(m_PrintedPages.Count);
				for (int i = 0; i < m_PrintedPages.Count; i++)
				{
					NMacPrintedPage page = m_PrintedPages[i];
					jobs.Add(new NDocumentPrintJob(page.PaperSize, page.Orientation, new NDocumentWrapper(page)));
				}

				return jobs;
			}
		}
	}
}
