/*
 * Feeds an IPrintable's pages to an AppKit print operation. The constructor gives the screen
 * default print settings if it has none. AppKit then calls KnowsPageRange, which lays out pages
 * and reports their count. For each page, RectForPage returns the whole paper and DrawRect draws
 * it. A single shared eventArgs is rebuilt by SetPaperSizes before each use.
 */
using AppKit;
using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.Screens;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Prints a screen page by page: the page layout comes from the screen's IPrintable members
	/// for the paper of the current print operation, and page n is drawn by PrintPage(n - 1).
	/// </summary>
	public class NSPrintView : NSView
	{
		private readonly ScreenControl _screen;

		private readonly IPrintable _printable;

		private readonly NSPrintInfo _printInfo;

		private readonly PrintPageEventArgs eventArgs = new PrintPageEventArgs();

		public NSPrintView(ScreenControl screen, IPrintable printable, NSPrintInfo printInfo, CGRect rect) : base(rect)
		{
			_screen = screen;
			_printable = printable;
			_printInfo = printInfo;
			// A view never set up in Page Setup gets the print settings that dialog makes for it.
			if (screen.PageSettings == null)
				screen.PageSettings = new AdvancedPrintSettings(SettingType.View, screen.View.ScreenType, screen.View) { ViewData = screen.View, mFile = screen.View.mFile, PrinterSettings = new PrinterSettings() };
		}

		public bool HasDataToPrint()
		{
			return _printable.HasDataToPrint;
		}

		private NSPrintInfo CurrentPrintInfo
		{
			// Uses the running operation's print info, falling back to the one given at
			// construction when no operation runs.
			get { return NSPrintOperation.CurrentOperation != null ? NSPrintOperation.CurrentOperation.PrintInfo : _printInfo; }
		}

		private void SetPaperSizes()
		{
			NSPrintInfo printInfo = CurrentPrintInfo;
			CGSize paper = printInfo.PaperSize;
			// Paper sizes are truncated to whole points, e.g. 595.28 x 841.89 becomes 595 x 841.
			var paperSize = new PaperSize(printInfo.PaperName, (int)paper.Width, (int)paper.Height);
			_screen.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
			Margins margins = _screen.PageSettings.PrinterSettings.DefaultPageSettings.Margins;

			eventArgs.PageSettings = _printable.PageSettings;
			eventArgs.PageBounds = new Rectangle(0, 0, (int)paper.Width, (int)paper.Height);
			// With 612 x 792 paper and 50 on every side, this gives (50, 50, 512, 692).
			eventArgs.MarginBounds = new Rectangle(margins.Left, margins.Top,
				(int)paper.Width - margins.Left - margins.Right,
				(int)paper.Height - margins.Top - margins.Bottom);
			eventArgs.Graphics = new OSXGraphics(new CGRect(0, 0, paper.Width, paper.Height));
			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;
			eventArgs.Graphics.Clip = new Rectangle(0, 0, (int)paper.Width, (int)paper.Height);
		}

		public override bool KnowsPageRange(ref NSRange aRange)
		{
			SetPaperSizes();
			// The page count is read only after PrintStart has received the margin bounds to lay
			// pages out in.
			_printable.PrintStart(eventArgs.MarginBounds);
			// AppKit numbers pages from 1.
			aRange.Location = 1;
			aRange.Length = _printable.NumberOfPages;
			return true;
		}

		public override CGRect RectForPage(nint pageNumber)
		{
			CGSize paper = CurrentPrintInfo.PaperSize;
			return new CGRect(0, 0, paper.Width, paper.Height);
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			// Outside a print operation nothing is drawn.
			if (NSPrintOperation.CurrentOperation == null) return;
			SetPaperSizes();
			eventArgs.Graphics.Clear(Color.White);
			// AppKit's page 1 becomes PrintPage index 0.
			_printable.PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);
		}
	}
}
