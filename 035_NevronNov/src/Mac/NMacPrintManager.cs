/*
 * Runs a native print job for a print dialog. ShowPrintDialog fills an NSPrintInfo from the
 * dialog's settings and shows the print panel. It then records every page through
 * NMacPrintRecorder and prints a view built from those recorded pages. That print operation hides
 * its own panel, so the user sees the panel only once.
 */
using System;
using Nevron.Nov.Internal;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
	public class NMacPrintManager
	{
		#region Constructors

		public NMacPrintManager(NPrintDialog dialog)
		{
			m_Dialog = dialog;
		}

		#endregion

		#region Public Methods

		public bool ShowPrintDialog()
		{
			using (AppKit.NSPrintInfo printInfo = new AppKit.NSPrintInfo())
			{
				Initialize(printInfo);

				using (AppKit.NSPrintPanel printPanel = new AppKit.NSPrintPanel())
				{
					nint panelResult = printPanel.RunModalWithPrintInfo(printInfo);
					// A zero result from the panel is the cancel response, so nothing is recorded
					// or printed.
					if (panelResult == 0)
						return false;
				}

				NMacPrintRecorder printRecorder = new NMacPrintRecorder(m_Dialog.PrintDocument);
				// When the document cancels during recording, nothing is printed and false is
				// returned.
				if (!printRecorder.RecordPrinting(printInfo))
					return false;

				using (NMacPrintView printView = new NMacPrintView(m_Dialog, printRecorder))
				{
					const double percentZoom = 75;
					// The view is a square at 75 percent of the largest page side; a largest side
					// of 1000 DIPs gives a 750 by 750 frame.
					double maxSize = printRecorder.GetMaxSize() * percentZoom / 100;
					printView.Frame = new CoreGraphics.CGRect(0, 0, (float)maxSize, (float)maxSize);

					try
					{
						using (AppKit.NSPrintOperation printOperation = AppKit.NSPrintOperation.FromView(printView))
						{
							printOperation.PrintInfo = printInfo;
							printOperation.ShowsPrintPanel = false;

							return printOperation.RunOperation();
						}
					}
					catch (Exception exception)
					{
						// An exception from the operation is logged, and the method still returns
						// true afterwards.
						NTrace.WriteException("Error during Mac print operation", exception);
					}
				}

				return true;
			}
		}

		#endregion

		#region Implementation

		internal void Initialize(AppKit.NSPrintInfo printInfo)
		{
			// An empty printer name keeps the print info's default printer.
			if (!string.IsNullOrEmpty(m_Dialog.PrinterName))
				printInfo.Printer = AppKit.NSPrinter.PrinterWithName(m_Dialog.PrinterName);

			Foundation.NSMutableDictionary printSettings = printInfo.PrintSettings;

			switch (m_Dialog.PrintRangeMode)
			{
				case ENPrintRangeMode.AllPages:
					printInfo.SelectionOnly = false;
					break;
				case ENPrintRangeMode.CustomPages:
					// A custom range is written as first and last page entries in the print
					// settings dictionary; all pages clears SelectionOnly and selected pages sets
					// it.
					printSettings["com_apple_print_PrintSettings_PMFirstPage"] = new Foundation.NSNumber(m_Dialog.CustomPageRange.Begin);
					printSettings["com_apple_print_PrintSettings_PMLastPage"] = new Foundation.NSNumber(m_Dialog.CustomPageRange.End);
					break;
				case ENPrintRangeMode.SelectedPages:
					printInfo.SelectionOnly = true;
					break;
			}

			// The copy count and collate flag are written in every range mode.
			printSettings["com_apple_print_PrintSettings_PMCopies"] = new Foundation.NSNumber(m_Dialog.NumberOfCopies);
			printSettings["com_apple_print_PrintSettings_PMCopyCollate"] = new Foundation.NSNumber(m_Dialog.Collate);
		}

		#endregion

		#region Fields

		private NPrintDialog m_Dialog;

		#endregion
	}
}
