using System.IO;
using AppKit;
using Velvario.ProjectMac.TimelineView;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument
	{
		/// <summary>
		/// The workbook or CSV stream a cloud open hands over, read by the Excel import.
		/// </summary>
		public Stream CloudExcelFileStream
		{
			get { return _cloudExcelFileStream; }
			set { _cloudExcelFileStream = value; }
		}

		public string CloudExcelFileName
		{
			get { return _cloudExcelFileName; }
			set { _cloudExcelFileName = value; }
		}

		/// <summary>
		/// Set when a Drive365 file was opened read-only because another user holds it in exclusive
		/// mode; cleared once the user saves the project.
		/// </summary>
		public bool IsDrive365FileInReadOnlyModeBecauseOfExclusive
		{
			get { return isDrive365FileInReadOnlyModeBecauseOfExclusive; }
			set { isDrive365FileInReadOnlyModeBecauseOfExclusive = value; }
		}

		/// <summary>
		/// The screen of the view now shown in the document's window.
		/// </summary>
		public AbstractPVScreen CurrentScreen
		{
			get { return _currentScreen; }
		}

		public bool IsCurrentTimelineScreen()
		{
			return _currentScreen is TimelineScreen;
		}
	}
}
