/*
 * Records a print document's pages into per-page graphics before anything reaches the printer.
 * RecordPrinting starts from the Mac print info's paper size and orientation and raises the
 * document's begin-print callback. It then repeatedly queries page settings and prints one page
 * into a fresh NCGGraphics2D. Whether the run succeeds, is cancelled or throws, end-print is
 * raised once. GetMaxSize then reports the largest page side, which the print manager uses to size
 * its print view.
 */
using System;
using Nevron.Nov.Graphics;
using Nevron.Nov.Internal;
using Nevron.Nov.DataStructures;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
	public partial class NMacPrintRecorder
	{
		#region Constructors

		public NMacPrintRecorder(NPrintDocument document)
		{
			m_PrintedPages = new NList<NMacPrintedPage>();
			m_Document = document;
		}

		#endregion

		#region Public Methods

		public bool RecordPrinting(AppKit.NSPrintInfo macPrintInfo)
		{
			// Clearing first keeps pages from an earlier run out of this one.
			m_PrintedPages.Clear();

			bool cancel = OnBeginPrint();
			if (cancel)
			{
				OnEndPrint();
				return false;
			}
			// The print info gives paper width and height in points, and they are wrapped as
			// lengths in that unit.
			NPaperSize paperSize = new NPaperSize(new NLength((double)macPrintInfo.PaperSize.Width, NUnit.Point), 
				new NLength((double)macPrintInfo.PaperSize.Height, NUnit.Point));
			// Any orientation other than portrait is treated as landscape.
			ENPageOrientation orientation = macPrintInfo.Orientation == AppKit.NSPrintingOrientation.Portrait ? ENPageOrientation.Portrait : ENPageOrientation.Landscape;

			try
			{
				bool hasMorePages = true;
				// The loop ends when a page reports no more pages or cancels printing, or when
				// the page settings query cancels printing.
				while (hasMorePages)
				{
					// Paper size and orientation pass by ref, so a change made for one page
					// carries into the query for the next.
					cancel = OnQueryPageSettings(ref paperSize, ref orientation);
					if (cancel || RecordPage(paperSize, orientation, out hasMorePages))
					{
						OnEndPrint();
						return false;
					}
				}
			}
			catch(Exception ex)
			{
				// Exceptions, including the one thrown for an unknown orientation, are logged and
				// end the run as failed.
				NTrace.WriteException("An error during Mac printing.", ex);
				OnEndPrint();
				return false;
			}

			OnEndPrint();

			return true;
		}

		public double GetMaxSize()
		{
			double maxSize = 0;
			int pageCount = m_PrintedPages.Count;

			//check if any pages to print
			if (pageCount == 0)
			{
				// With no recorded pages the size is 0.
				return maxSize;
			}
			// Both sides of each page in DIPs are compared; pages of 600 by 800 and 900 by 500
			// give 900.
			NSize pageSize = m_PrintedPages[0].Size.ConvertToDIPs();
			maxSize = NMath.Max(maxSize, pageSize.Width, pageSize.Height);
			
			for (int i = 1; i < pageCount; i++)
			{
				pageSize = m_PrintedPages[i].Size.ConvertToDIPs();
				maxSize = NMath.Max(maxSize, pageSize.Width, pageSize.Height);
			}
			return maxSize;
		}

		#endregion

		#region Implementation

		#region Delegate Methods

		private bool OnBeginPrint()
		{			
			NBeginPrintEventArgs args = new NBeginPrintEventArgs();
			m_Document.OnBeginPrint(args);

			return args.Cancel;
		}

		private void OnEndPrint()
		{			
			NEndPrintEventArgs args = new NEndPrintEventArgs();
			m_Document.OnEndPrint(args);
		}

		internal bool OnQueryPageSettings(ref NPaperSize paperSize, ref ENPageOrientation orientation)
		{			
			NQueryPageSettingsEventArgs args = new NQueryPageSettingsEventArgs(paperSize, orientation);

			m_Document.OnQueryPageSettings(args);

			// The orientation and paper size are replaced only when the WQt and vQt flags are set;
			// otherwise the values passed in are kept.
			if (args.WQt)
				orientation = args.PageOrientation;

			if (args.vQt)
				paperSize = args.PaperSize;

			return args.Cancel;
		}

		internal bool RecordPage(NPaperSize paperSize, ENPageOrientation orientation, out bool hasMorePages)
		{
			NRectangle pageBoundsInDips = new NRectangle();
			pageBoundsInDips.X = 0;
			pageBoundsInDips.Y = 0;

			// Landscape swaps width and height, so landscape bounds use the paper height as width.
			switch (orientation)
			{
				case ENPageOrientation.Landscape:
					// For example, a 600 by 800 DIP paper gives landscape page bounds of 800 by
					// 600 at origin zero.
					pageBoundsInDips.Width = paperSize.HeightInDIPs;
					pageBoundsInDips.Height = paperSize.WidthInDIPs;
					break;
				case ENPageOrientation.Portrait:
					pageBoundsInDips.Width = paperSize.WidthInDIPs;
					pageBoundsInDips.Height = paperSize.HeightInDIPs;
					break;
				default:
					throw new Exception("New ENPageOrientation?");
			}

			NCGGraphics2D graphic2D = new NCGGraphics2D();
			NPrintPageEventArgs args = new NPrintPageEventArgs(graphic2D, pageBoundsInDips);

			m_Document.OnPrintPage(args);

			// A cancelled page is not kept, and returning its cancel flag ends the loop in
			// RecordPrinting.
			if (!args.Cancel)
			{
				NMacPrintedPage printedPage = new NMacPrintedPage(paperSize, orientation, graphic2D);
				m_PrintedPages.Add(printedPage);
			}

			// Set even when the page is cancelled, although the caller stops on cancel before
			// reading it.
			hasMorePages = args.HasMorePages;

			return args.Cancel; // if the printing was cancelled, return true. Otherwise continue and return false
		}

		#endregion

		#endregion

		#region Fields

		internal NList<NMacPrintedPage> m_PrintedPages;
		internal NPrintDocument m_Document;

		#endregion
	}
}
