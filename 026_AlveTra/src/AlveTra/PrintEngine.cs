/*
 * Sets up a print job over an IPrintable. The constructor checks that there is data and clamps the
 * page range. Print collects the page indexes to print and moves the enumerator onto the first
 * one. The handlers then run in order: begin passes the printable area to the document, page
 * renders from the enumerator, and end notifies the document. The page handler reads
 * PagesEnumerator.Current, so Print must have run first.
 */
using System;
using ValdeTra.Support.Collections;
using AlveTra.PseudoDrawing;
namespace AlveTra
{

	public class PrintEngine:IDisposable
	{
		private IPrintable Document;
		private PrinterSettings PrinterSettings;
		private int PageFrom, PageTo, Copies;
		private bool Collate;
		private System.Collections.IEnumerator PagesEnumerator;
		ArrayList PagesIndexes = new ArrayList();

		private PageSettings PageSettings { get { return this.PrinterSettings.DefaultPageSettings; } }

		public PrintEngine(IPrintable DocumentToPrint, PrinterSettings PS, int PageFrom, int PageTo, int Copies, bool Collate)
		{
			Document = DocumentToPrint;
			if (!Document.HasDataToPrint) { throw new NothingToPrintException(); }

			this.PrinterSettings = (PrinterSettings)PS.Clone();
			// The range is applied through PageFrom and PageTo instead of PrintRange.
			this.PrinterSettings.PrintRange = PrintRange.AllPages;

			// -1 means unspecified, e.g. with 10 pages, From -1 and To 15 become 0 and 9, and To
			// -1 becomes 9.
			this.PageFrom = Math.Max(0, (PageFrom != -1) ? PageFrom : 0);
			this.PageTo = Math.Min((PageTo != -1) ? PageTo : Document.NumberOfPages - 1, Document.NumberOfPages - 1);
			this.Copies = Math.Max(1, Copies);
			this.Collate = Collate;
		}

		public void Print(bool ShowProgress, string FilePath)
		{
			PagesIndexes.Clear();
			for (int i = PageFrom; i <= PageTo; i++)
			{
				// Blank pages are skipped unless the document prints them.
				if (Document.PrintBlankPages || (!Document.IsPageBlank(i)))
					PagesIndexes.Add(i);
			}

			if (PagesIndexes.Count == 0)
				throw new NothingToPrintException();

			PagesEnumerator = PagesIndexes.GetEnumerator();
			// Moves onto the first index; the list cannot be empty here because of the check
			// above.
			PagesEnumerator.MoveNext();


		}

		private void doc_BeginPrint(object sender, PrintEventArgs e)
		{
			Document.PrintStart(GetUsefulAreaOfThePage(this.PageSettings));
		}

		private void doc_PrintPage(object sender, PrintPageEventArgs e)
		{
			bool IgnoreBlankPages = false;

			// When a rendered page is blank and blanks are not printed, the surface is cleared and
			// the next page is drawn on the same sheet, so the blank page uses no sheet.
			do
			{
				if (IgnoreBlankPages)
					e.Graphics.Clear(Color.White);
				var I = (int)PagesEnumerator.Current;
				Document.PrintPage(e, I);

				if (!Document.PrintBlankPages)
					IgnoreBlankPages = Document.IsPageBlank(I);
				e.HasMorePages = PagesEnumerator.MoveNext();
			} while (e.HasMorePages & IgnoreBlankPages);
		}

		private void doc_EndPrint(object sender, PrintEventArgs e)
		{
			Document.PrintEnd();
		}

		/// <summary>
		/// Margins are converted at 96/100, e.g. margins of 100 on each side give an offset of 96
		/// and a width of Bounds.Width − 192.
		/// </summary>
		public static RectangleF GetUsefulAreaOfThePage(PageSettings PageSettings)
		{
			int hundredthOfInchePerInch = 96;
			Margins Margins = PageSettings.Margins;
			RectangleF PageBounds = PageSettings.Bounds;

			

			RectangleF unprintableArea = new RectangleF(Margins.Left * hundredthOfInchePerInch/100, Margins.Top * hundredthOfInchePerInch/100,(Margins.Left +Margins.Right)* hundredthOfInchePerInch/100,(Margins.Top+ Margins.Bottom)* hundredthOfInchePerInch/100);
			return new RectangleF(unprintableArea.Left, unprintableArea.Top, PageBounds.Width - unprintableArea.Width, PageBounds.Height - unprintableArea.Height);

		}

		public void Dispose()
		{
			PagesIndexes.Clear();
		}

	}

	public class NothingToPrintException : Exception
	{
		public NothingToPrintException()
			: base("Nothing to print")
		{ }
	}

	public class ColumnTooWideException : Exception
	{
		public ColumnTooWideException()
			: base("Column too wide. Try to:\n* reduce the width of the columns\n* change the page orientation to landscape")
		{ }
	}

	public class PrintJobTooComplex : Exception
	{
		public const int Maximum = 10000;
		public PrintJobTooComplex()
			: base("There is not enough memory to print.\n\nMake the print job less complex by printing a smaller date range or zooming out the \ntimescale and then try again.")
		{ }

	}
}
