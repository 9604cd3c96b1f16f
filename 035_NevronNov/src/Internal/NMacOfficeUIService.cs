/*
 * Prints documents through AppKit. Each NDocumentPrintJob holds one document with its paper size
 * and orientation, and NMacPrintView prints one page per job recorded in an NMacPrintRecorder.
 * AppKit first asks for the page range, then for each page asks for its rectangle and its drawing.
 * Both steps map the 1-based current page to a job index. The view sets the print info's paper
 * size and orientation and renders the document into the current graphics context, converting
 * between DIPs and points with a 3/4 factor.
 */
using AppKit;
using CoreGraphics;
using Nevron.Nov.Mac;
using Nevron.Nov.UI;
using System;
using static ObjCRuntime.Selector;
using Nevron.Nov.Graphics;
using Nevron.Nov.Dom;
using System.Drawing;

namespace Nevron.Nov.Internal
{
	class NDocumentPrintJob
	{
		#region Constructor

		internal NDocumentPrintJob(NPaperSize paperSize, ENPageOrientation orientation, NDocumentWrapper document)
		{
			m_PaperSize = paperSize;
			m_Orientation = orientation;
			m_Document = document;
		}
		#endregion

		#region Properties


		internal NPaperSize PaperSize
		{ 
			get
			{
				switch (m_Orientation)
				{
					case ENPageOrientation.Portrait:
						return m_PaperSize;
					case ENPageOrientation.Landscape:
						// Landscape swaps the sides. For example, a 210 by 297 size becomes 297 by
						// 210.
						return new NPaperSize(m_PaperSize.Height, m_PaperSize.Width);
					default:
						// Any orientation other than Portrait or Landscape throws.
						throw new Exception("New ENPageOrientation?");
				}
			}
		}

		internal NPaperSize m_PaperSize;
		internal ENPageOrientation m_Orientation;
		internal NDocumentWrapper m_Document;
		#endregion
	}

	class NMacPrintView : NSView
	{
		#region Constructor

		internal NMacPrintView(NPrintDialog dialog, NMacPrintRecorder documents)
		{
			m_Dialog = dialog;
			m_PrintDocument = dialog.PrintDocument;
			m_Documents = documents;
		}

		#endregion

		#region NSView Overrides
		public override string PrintJobTitle
		{
			get
			{
				return m_Dialog.PrintDocument.DocumentName;
			}
		}
		public override bool CanDraw()
		{
			return true;
		}

		/// <summary>
		/// A flipped view makes y grow downward, matching top-down document coordinates.
		/// </summary>
		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

		private static readonly nint selCurrentContext = GetHandle("currentContext");
		private static readonly nint class_NSGraphicsContext = ObjCRuntime.Class.GetHandle("NSGraphicsContext");

		public override void DrawRect(CGRect dirtyRect)
		{
			NSPrintOperation printOperation = NSPrintOperation.CurrentOperation;
			NSPrintInfo printInfo = printOperation.PrintInfo;

			// The document paints straight into the CoreGraphics context of the current AppKit
			// graphics context.
			NPaintDeviceGraphics paintDevice = new NPaintDeviceGraphics(NSGraphicsContext.CurrentContext.GraphicsPort, 300, false);
			paintDevice.SmoothingMode = ENSmoothingMode.AntiAlias;
			paintDevice.BeginPaint();

			// CurrentPage is 1-based, so page 1 maps to job 0.
			int pageIndex = (int)printOperation.CurrentPage - 1;
			 NDocumentPrintJob job = m_Documents.m_Documents[pageIndex];

			// The dirty rectangle is in points (1/72 inch) and is scaled by 4/3 to DIPs (1/96
			// inch). For example, 72 points becomes 96 DIPs.
			NRectangle printRect = new NRectangle(dirtyRect.X * 4.0 / 3.0, dirtyRect.Y * 4.0 / 3.0, dirtyRect.Width * 4.0 / 3.0, dirtyRect.Height * 4.0 / 3.0);

			// Scaling by 3/4 maps the document's DIP drawing back onto the point-based context.
			NMatrix xForm =  NMatrix.CreateScalingMatrix(3.0 / 4, 3.0 / 4);


			job.m_Document.Print(paintDevice, xForm, NRegion.FromRectangle(printRect)); ;

			paintDevice.EndPaint();
		}

		public override CGRect RectForPage(nint page)
		{
			NSPrintOperation printOperation = NSPrintOperation.CurrentOperation;
			var printInfo = printOperation.PrintInfo;
			int pageIndex = (int)printOperation.CurrentPage - 1;
		
			NDocumentPrintJob job = m_Documents.m_Documents[pageIndex];
			// pageSize uses the unrotated m_PaperSize, while rect uses the oriented PaperSize. A
			// landscape job therefore reports portrait dimensions to the print info and a swapped
			// rectangle to AppKit.
			CGSize pageSize = new CGSize((float)(job.m_PaperSize.WidthInDIPs * 3.0 / 4.0), (float)(job.m_PaperSize.HeightInDIPs * 3.0 / 4.0));

			global::System.Drawing.SizeF rect = new global::System.Drawing.SizeF((float)(job.PaperSize.WidthInDIPs * 3.0 / 4.0), (float)(job.PaperSize.HeightInDIPs * 3.0 / 4.0));

			printInfo.PaperSize = pageSize;
			switch (job.m_Orientation)
			{
				case ENPageOrientation.Portrait:
				printInfo.Orientation = NSPrintingOrientation.Portrait;
					break;
				case ENPageOrientation.Landscape:
				printInfo.Orientation = NSPrintingOrientation.Landscape;
					break;
				default:
					throw new Exception("New page orientation");
			}


			return new CGRect(0,0,rect.Width,rect.Height);
		}

		public override bool KnowsPageRange(ref Foundation.NSRange range)
		{
			range.Location = 1;
			// Pages are numbered from 1, and there is one page per recorded job.
			range.Length = m_Documents.m_Documents.Count;
			return true;
		}

		#endregion

		#region Fields

		NPrintDialog m_Dialog;
		NPrintDocument m_PrintDocument;
		NMacPrintRecorder m_Documents;
		#endregion
	}
}
