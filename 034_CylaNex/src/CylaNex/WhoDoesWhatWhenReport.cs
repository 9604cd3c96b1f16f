/*
 * Builds a per-day work grid of resources and their task assignments from a project file, and
 * writes it out as a CSV export or as printed pages. The constructor sets up page settings and
 * default sorting, looks up an optional resource filter, and then calls ProcessFile. ProcessFile
 * fills Items with a flat, ordered list of resources, each followed by its assignments, and
 * records the date range. ExportCSV and the printing path both walk Items over that range. Both
 * sum each day's work from the assignments' TPDList intervals. Printing goes through a lazily
 * built Computations object that splits rows and dates into pages; ResetPagesCounters discards it
 * so the next access rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class WhoDoesWhatWhenReport : ReportBase,  IPrintable
	{
		#region Members

		/// <summary>
		/// Only Name is read from this, to name the report and its page settings.
		/// </summary>
		public    rpDefinition Definition;
		private  MPPFile mReportFile;
		private string sTReportName;
		private string sTCompany;
		/// <summary>
		/// Set by ProcessFile and used as the first date column for both CSV and print output.
		/// </summary>
		private DateTime dtStartDate;
		private DateTime dtFinishDate;
		/// <summary>
		/// Holds Resource and ResourceAssignment objects mixed together, in row order. PrintPage
		/// reads rows from it by index, so its order must match the row indexes in the page
		/// computations.
		/// </summary>
		public  ArrayList Items;
		public  Font fReportFont;
		/// <summary>
		/// Stays null when no matching filter is found, and then every resource is reported.
		/// </summary>
		public  Filter ReportFilter;

		#endregion // Members

		#region Properties

		public DateTime StartDate
		{
			get
			{
				return dtStartDate;
			}
		}

		public DateTime FinishDate
		{
			get
			{
				return dtFinishDate;
			}
		}
		#endregion // Properties

		#region Constructor

		public WhoDoesWhatWhenReport( MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition, ClassType _ClassType ) : base( _file )
		{
			mReportFile          = _file;
			// Only the report's name is taken from the definition; the class type given here later
			// becomes the ViewData item type during traversal.
			this.ReportType     = ReportTypesEnum.rtCrosstab;

			this.ReportDest     = ReportDestinationEnum.rdWin;
			this.ReportImg      = ReportImageEnum.riCrossTab;
			this.Name           = _Definition.Name;
			this.ParentFile     = _file;

			var defaultViewData = new ViewData
			{
				mFile                     = _APS.mFile,
				Header_RTF_Left           = "",
				Header_RTF_Center         = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16&[Report] &[AsOf] &[Date] \par &[Project Title] \par &[Manager] \par\par}",
				Header_RTF_Right          = "",
				Footer_RTF_Left           = "",
				Footer_RTF_Center         = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16 Page &[Page] \par}",
				Footer_RTF_Right          = ""
			}; 

			// Header and footer RTF templates set above are handed to the print settings through
			// this ViewData, which is then linked back to them below.
			PageSettings                  = new AdvancedPrintSettings( SettingType.Report, ScreenTypes.All, defaultViewData );
			PageSettings.ReportName       = Name;
			PageSettings.ViewName         = Name;

			PageSettings.HasBorder          = true;
			PageSettings.HasTimescale       = false;
			PageSettings.HasPrintButton     = true;
			PageSettings.HasPrintPreviewButton = true;
			PageSettings.HasScaling         = true;
			PageSettings.HasScalingFitInto  = false;
			PageSettings.Borders            = BordersType.EveryPage;

			// Translate Lang
			Global.lang.HPVDictionary["kReports_AsOf"].ToString();

			defaultViewData.AdvancedPrintSettings = PageSettings;

			fReportFont = new Font( "Arial", 8F, FontStyle.Regular );

			Definition  = _Definition;
			ReportClassType = _ClassType;

			// AvailablePageSize keeps its inherited value when no printer settings are available;
			// PrintStart replaces it with the real page area later.
			if ( PageSettings.GetPrinterSettings() != null )
			{
				AvailablePageSize = AlveTra.PrintEngine.GetUsefulAreaOfThePage( PageSettings.GetPrinterSettings().DefaultPageSettings ).Size;
			} // end if

			// Sorting uses the first criterion ascending, with the outline structure kept; the
			// same values are copied into the traversal ViewData in ProcessFile.
			Sort = new Sort
			{
				Sort_Criteria_1           = 0,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2           = 0xFFFF,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3           = 0xFFFF,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure      = true
			};

			Items = new ArrayList();
			// The report's stored filter name is looked up under this report key. Only a
			// resource-type filter whose name matches exactly is taken, and the loop stops at the
			// first match.
			if ( ParentFile.Reports.Contains( "Who Does What When" ) )
			{
				var sTFilter = ( string ) ParentFile.Reports[ "Who Does What When" ];
				foreach ( Filter tempFilter  in ParentFile.Filters )
				{
					 if ( tempFilter.Type != ClassType.ttResource || tempFilter.Name != sTFilter )
					{
						continue;
					} // end if

					 ReportFilter = tempFilter;
					break;
				} // end foreach
			} // end if

			// Items, dates and the date pattern must be ready before any export or print call, so
			// the report is processed at construction time.
			ProcessFile();
		} // end constructor

		#endregion // Constructor

		#region Processing

		/// <summary>
		/// Trimmed to a two-digit year in ProcessFile, so "M/d/yyyy" becomes "M/d/yy". A second
		/// call finds no "yyyy" and leaves it as it is.
		/// </summary>
		private string shortDatePattern =  CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

		private void ProcessFile()
		{
			shortDatePattern = shortDatePattern.Replace( "yyyy", "yy" );

			// Resource data is refreshed first so that assignments and their time-phased data
			// match the file before rows are collected.
			mReportFile.reprocessResourceData();

			// Clearing prevents duplicate rows when Export calls this method again.
			Items.Clear();

			// Create a ViewData for the traversal.
			var tmpViewData = new ViewData
			{
				mFile     = mReportFile,
				ItemsType = ReportClassType
			};  // end initializer

			sTReportName  = mReportFile.ProjectHeader.ProjectTab;
			sTCompany     = mReportFile.ProjectHeader.Company;

			// Required to produce a timescale
			dtStartDate   = mReportFile.EarliestStart;
			// The range runs from the earliest start in the file to the project finish date; it
			// sets both the CSV date columns and the timescale.
			dtFinishDate  = mReportFile.ProjectHeader.FinishDate;

			var doFilter  = true;
			// Passes and RequestValues come from the filter itself; only resources that pass the
			// filter are added.
			if ( ReportFilter != null && ReportFilter.RequestValues )
			{
				new FilterValues( ReportFilter, ParentFile );
			} // end if

			// get all resources, all the time
			tmpViewData.AllResources = tmpViewData.GetAllResources( false );

			// Copy sort options
			tmpViewData.Sort.KeepOutlineStructure  = Sort.KeepOutlineStructure;
			tmpViewData.Sort_Criteria_1            = Sort.Sort_Criteria_1;
			tmpViewData.Sort_Criteria_1_Ascending  = Sort.Sort_Criteria_1_Ascending;
			tmpViewData.Sort_Criteria_2            = Sort.Sort_Criteria_2;
			tmpViewData.Sort_Criteria_2_Ascending  = Sort.Sort_Criteria_2_Ascending;
			tmpViewData.Sort_Criteria_3            = Sort.Sort_Criteria_3;
			tmpViewData.Sort_Criteria_3_Ascending  = Sort.Sort_Criteria_3_Ascending;

			// And sort
			tmpViewData.SortResources();

			// Resources are visited in the sorted order produced just above, so Items follows the
			// sort criteria.
			foreach ( Resource resource in tmpViewData.AllResources )
			{
				if ( ReportFilter != null && ( ! doFilter || ! ReportFilter.Passes( resource ) ) )
				{
					continue;
				} // end if

				// A resource row is added even when collapsed; only its assignment rows are left
				// out.
				Items.Add( resource );
				foreach ( var item in resource.ResourceAssignments )
				{
					if ( resource.Collapsed )
					{
						continue;
					} // end if

					Items.Add( item );
				} // end foreach
			} // end foreach
		} // end function

		#endregion // Processing

		#region Overrides

		/// <summary>
		/// The list is rebuilt after the base export, so Items and the date range reflect the
		/// current file state.
		/// </summary>
		public override void Export( string FileName, Stream stream )
		{
			base.Export( FileName, stream );
			ProcessFile();
		} // end override

		public override bool CanExportCSV => true;

		/// <summary>
		/// The header row starts with an empty cell above the name column, then one cell per day
		/// from StartDate to FinishDate inclusive. Each following row is a name cell and then one
		/// cell per day, left empty when the day has no work or lies outside the item's span.
		/// </summary>
		public override void ExportCSV( Stream stream )
		{
			var tempComma  = CommaInternational;
			// The final argument leaves the caller's stream open when this writer is disposed.
			var file       = new StreamWriter( stream, System.Text.Encoding.UTF8, 1024, true );
				{
					var tmpDate = StartDate;

					file.Write( tempComma );
					while ( tmpDate <= FinishDate)
					{
						file.Write( tmpDate.ToString( shortDatePattern ) + tempComma );
						tmpDate = tmpDate.AddDays( 1 );
					} // end while
					file.WriteLine();

					foreach ( var item in Items )
					{
						// tmpDate2 walks the report columns, while tmpDate3 walks the item's own
						// days; a cell value is written only when they are on the same date.
						var tmpDate2 = StartDate;
						var isResource = false;
						var ItemName = "";
						// A resource row spans the whole report range, while an assignment row is
						// cut to its task's start and finish dates.
						var ItemStartDate = StartDate;
						var ItemFinishDate = FinishDate;

						switch ( item )
						{
							case Resource r:
							{
								// Names are indented one space for resources and four for
								// assignments, so the hierarchy shows in the CSV.
								ItemName = " " + r.Name;
								isResource = true;
								break;
							} // end statement
							case ResourceAssignment assignment:
							{
								ItemName = "    " + assignment.Task.Name;
								ItemStartDate = assignment.Task.Start.Date.Date;
								ItemFinishDate = assignment.Task.Finish.Date.Date;
								break;
							} // end statement
						} // end switch

						file.Write( CEscape( ItemName ) + tempComma );

						MPXDuration md = null;
						var tmpDate3 = ItemStartDate;
						// For example, with a report starting Monday and an assignment running
						// Wednesday to Thursday, Monday and Tuesday get empty cells. Wednesday and
						// Thursday get values, and the loop ends once tmpDate3 passes Thursday. No
						// trailing cells are written for later days.
						while ( tmpDate3 <= ItemFinishDate )
						{
							if ( tmpDate3.Date == tmpDate2.Date )
							{
								double totalValue;
								// A resource cell is the sum of all its assignments' durations for
								// that one-day interval; a null result counts as zero.
								if ( isResource )
								{
									totalValue = 0D;
									foreach ( ResourceAssignment ra in ( (Resource) item ).ResourceAssignments )
									{
										md = ra.TPDList.GetDurationForInterval( tmpDate3, tmpDate3.AddDays( 1 ), false );
										totalValue += ( md == null ) ? 0.0 : md.Duration;
									} // end foreach
								}
								else
								{
									md = ( (ResourceAssignment) item ).TPDList.GetDurationForInterval( tmpDate3, tmpDate3.AddDays( 1 ), false );
									totalValue = ( md == null ) ? 0.0 : md.Duration;
								} // end if

								// The raw daily total is turned into text, parsed back as work for
								// this file, and rebuilt as a work duration of the file's default
								// work type. Zero totals are then left blank.
								md = new MPXDuration( totalValue, 1 );
								var mppWork = new MPPWork( ParentFile, md.ToString( Global.lang, ParentFile ) );
								md = new MPXDuration( (int) new MPPWork( ParentFile, 0L ).Type, mppWork.MppValue * 100.0, DurationType.Work );
								if ( md.Duration > 0.0 )
								{
									file.Write( md.ToString( Global.lang, ParentFile ) );
								} // end if

								tmpDate3 = tmpDate3.AddDays( 1 );
							} // end if

							file.Write( tempComma );
							tmpDate2 = tmpDate2.AddDays( 1 );
						} // end while

						file.WriteLine();
					} // end foreach
				    file.Dispose();
				}
		} // end override

		#endregion // Overrides

		#region Helper functions

		/// <summary>
		/// Wraps the value in double quotes and doubles any embedded quotes, so ab"c becomes
		/// "ab""c". A null input gives "".
		/// </summary>
		public string CEscape( string _input )
		{
			return "\"" + ( _input ?? "" ).Replace( "\"", "\"\"" ) + "\"";
		} // end function 



		public override bool CanExportXML => false;

		public override void ExportXML( string FileName )
		{
		} // end override


		public override bool CanExportRTF => false;

		public override void ExportRTF( string FileName )
		{
		} // end override
		#endregion // Helper functions

		#region IPrintable

		#region Printing


		/// <summary>
		/// Cached page layout, built on first access to Computations and cleared by
		/// ResetPagesCounters.
		/// </summary>
		private WhoDoesWhatWhenReportPrintComputations computations = null;

		public WhoDoesWhatWhenReportPrintComputations Computations
		{
			get
			{
				if ( computations == null )
				{
					// The zoom defaults to 100 percent on both axes. Only the Adjust scaling mode
					// replaces it with AdjustTo on both axes.
					var zoom = new Point( 100, 100 );

					// Zoom is stored percents (0..100.0+)
					// Do the scaling
					if ( PageSettings.Scaling == ScalingType.Adjust )
					{
						zoom = new Point( PageSettings.AdjustTo, PageSettings.AdjustTo );
					} // end if

					computations = new WhoDoesWhatWhenReportPrintComputations( this, zoom, PageSettings, AvailablePageSize );

					computations.Compute();
				} // end if
				return computations;
			}
		}


		/// <summary>
		/// Cached computations are dropped before the page size changes, so the layout is rebuilt
		/// for the new printable area.
		/// </summary>
		public void PrintStart( AlveTra.RectangleF UsefullPageSize )
		{
			ResetPagesCounters();
			AvailablePageSize = UsefullPageSize.Size;
			PageSettings.PrintStart( ref AvailablePageSize );
			PageSettings.ReportName = Name;
		}

		public void PrintEnd()
		{
			ResetPagesCounters();
		}

		public int NumberOfColumns => Computations.NumberOfColumns;

		public bool HasDataToPrint => Computations.NumberOfRows > 0;

		public int NumberOfRows => Computations.NumberOfRows;

		public void ResetPagesCounters()
		{
			if ( computations != null )
			{
				computations.Dispose();
				computations = null;
			} // end if
		} // end function

		string IPrintable.Name => null;

		#endregion // Printing

		#region PrintPage

		public bool PrintBlankPages => false;

		/// <summary>
		/// The page info gives an inclusive range of item rows and a start date and end date.
		/// Columns are drawn for days before the end date only. The first row height is used by the
		/// timescale, and item rows follow below it.
		/// </summary>
		public void PrintPage( PrintPageEventArgs e, int index )
		{
			PageSettings.PrintPage( ref e, this, index );

			var pageInfo = (PageInfoSimpleReport) ( (List<object>) Computations.PagesInfo )[ index ];

			var gfx  = e.Graphics;

			PointF pOffset = e.MarginBounds.Location;

			var startingDate     =  (DateTime) ( (List<object>) pageInfo.GridColumnsIndexes )[ 0 ];
			var lastDate         =  (DateTime) ( (List<object>) pageInfo.GridColumnsIndexes )[ 1 ];

			var firstItemIndex   =  (int) ( (List<object>) pageInfo.GridRowsIndexes )[ 0 ];
			var lastItemIndex    = (int) ( (List<object>) pageInfo.GridRowsIndexes )[ 1 ];

			DrawGridLines( gfx, pOffset, startingDate, lastDate, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth );
			DrawTimeScale( gfx, pOffset, startingDate, lastDate, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth );

			pOffset.Y += Computations.ItemHeight;

			for ( var i = firstItemIndex; i <= lastItemIndex; i++ )
			{
			var item          = Items[ i ];
			var ItemStartDate  = startingDate;
			var ItemFinishDate = lastDate;

			DrawItem( gfx, pOffset, item, ItemStartDate, ItemFinishDate, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth );

			pOffset.Y += Computations.ItemHeight;
			} // end foreach
		} // end function

		/// <summary>
		/// The first line is drawn at the bottom of the usable area. Then a horizontal line is
		/// drawn one row down, below the timescale. Vertical lines follow: at the left, after the
		/// name column, and one after each day column. For a three-day range that makes five
		/// vertical lines.
		/// </summary>
		private void DrawGridLines( Graphics g, PointF pOffset, DateTime ItemStartDate, DateTime ItemFinishDate, int ItemHeight, int DateColumnWidth, int TasksWidth )
		{
			int ItemLength = ( ItemFinishDate - ItemStartDate ).Days;

			// draw first  dividing line
			g.DrawLine( Pens.Black, pOffset.X, pOffset.Y + AvailablePageSize.Height, pOffset.X + TasksWidth + ItemLength * DateColumnWidth, pOffset.Y + AvailablePageSize.Height );

			// draw 2nd horizontal divider
			pOffset.Y += ItemHeight;

			g.DrawLine( Pens.Black, pOffset.X, pOffset.Y, pOffset.X + TasksWidth + ItemLength * DateColumnWidth, pOffset.Y );
			// draw left vertical divider
			g.DrawLine( Pens.Black, pOffset.X, pOffset.Y, pOffset.X,pOffset.Y + AvailablePageSize.Height - ItemHeight);

			// draw the middle line
			pOffset.X += TasksWidth;
			g.DrawLine( Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + AvailablePageSize.Height - ItemHeight );

			for ( var i = 0; i < ItemLength; i++ )
			{
				pOffset.X += DateColumnWidth;
				g.DrawLine( Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + AvailablePageSize.Height - ItemHeight );
			} // end for
		} // end function

		/// <summary>
		/// The date format drops the year together with one adjacent separator. With "M/d/yyyy",
		/// yearIndex moves from 4 back to 3 and "/yyyy" is removed, leaving "M/d". With
		/// "yyyy-MM-dd", lastYIndex moves from 3 to 4, and "yyyy-" is removed. A pattern with no
		/// 'y' ends with a negative index and is left unchanged.
		/// </summary>
		private  void DrawTimeScale( Graphics g, PointF pOffset, DateTime ItemStartDate, DateTime ItemFinishDate, int ItemHeight, int DateColumnWidth, int TasksWidth )
		{
			// skip the name of assignments column
			pOffset.X += TasksWidth;
			var tmpDate = ItemStartDate;

			while ( tmpDate < ItemFinishDate )
			{
				var shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
				var yearIndex        = shortDatePattern.IndexOf( 'y' );
				var lastYIndex       = shortDatePattern.LastIndexOf( 'y' );
				if ( yearIndex == 0 )
				{
					lastYIndex++;
				}
				else
				{
					yearIndex--;
				} // end if

				if ( yearIndex >= 0 )
				{
					var sTempDate    = shortDatePattern.Substring( yearIndex, lastYIndex - yearIndex + 1 );
					shortDatePattern = shortDatePattern.Replace( sTempDate, "" );
				} // end if

				g.DrawRectangle( Pens.Black, new AlveTra.RectangleF( pOffset, new SizeF( DateColumnWidth, ItemHeight ) ) );
				g.DrawString( tmpDate.ToString( shortDatePattern ), fReportFont, Brushes.Black, pOffset.X, pOffset.Y );

				tmpDate  = tmpDate.AddDays( 1 );
				pOffset.X += DateColumnWidth;
			} // end while
		} // end function

		/// <summary>
		/// Each cell is computed the same way as in ExportCSV, but every day column of the page is
		/// filled, whatever the item's own dates are. Resource rows get a separator line across the
		/// full row width drawn above them.
		/// </summary>
		private void DrawItem( Graphics g, PointF pOffset, object item, DateTime ItemStartDate, DateTime ItemFinishDate, int ItemHeight, int DateColumnWidth, int TasksWidth )
		{
			 var tempName     = "";
			 var isResource    = false;

			int ItemLength    = ( ItemFinishDate - ItemStartDate ).Days;

			switch ( item )
			{
				case Resource r:
				{
					// Indentation is two spaces for resources and five for assignments, matching
					// the CSV's nesting.
					tempName     = "  " + r.Name;
					isResource    = true;
					break;
				} // end case
				case ResourceAssignment resourceAssignment:
				{
					tempName  = "     " + resourceAssignment.Task.Name;
					break;
				} // end case
			} // end switch

			if ( isResource )
			{
				g.DrawLine( Pens.Black, pOffset.X, pOffset.Y, pOffset.X + TasksWidth + ItemLength * DateColumnWidth, pOffset.Y );
			} // end if

			// The one-unit offset moves the text just below any separator line drawn at the top of
			// the row.
			g.DrawString( tempName, fReportFont, Brushes.Black, pOffset.X, pOffset.Y + 1 );

			pOffset.X += TasksWidth;

			var tmpDate = ItemStartDate;

			MPXDuration md = null;
			while ( tmpDate < ItemFinishDate )
			{
				double totalValue;
				if ( isResource )
				{
					totalValue = 0D;
					foreach ( ResourceAssignment ra in ( (Resource) item ).ResourceAssignments )
					{
						md = ra.TPDList.GetDurationForInterval( tmpDate, tmpDate.AddDays( 1D ), false );
						totalValue += ( md == null ) ? 0.0 : md.Duration;
					} // end foreach
				}
				else
				{
					md = ( (ResourceAssignment) item ).TPDList.GetDurationForInterval( tmpDate, tmpDate.AddDays( 1D ), false );
					totalValue = ( md == null ) ? 0.0 : md.Duration;
				} // end if

				md = new MPXDuration( totalValue, 1 );
				// Calculate the units for every worker
				var mppWork  = new MPPWork( mReportFile, md.ToString( Global.lang, mReportFile ) );
				
				// Fix an MPXWork value
				md    = new MPXDuration( (int) new MPPWork( mReportFile, 0L ).Type, mppWork.MppValue * 100.0, DurationType.Work );
				if ( md.Duration > 0.0 )
				{
					// The value is drawn inside its cell rectangle, so long text is limited to the
					// column width.
					g.DrawString( md.ToString( Global.lang, mReportFile ), fReportFont, Brushes.Black, new AlveTra.Rectangle( pOffset.X, pOffset.Y, DateColumnWidth, ItemHeight ), new StringFormat() );
				} // end if

				tmpDate = tmpDate.AddDays( 1D );
				pOffset.X += DateColumnWidth;
			} // end i
		} // end function

		/// <summary>
		/// Pages are never treated as blank; SetPageIsBlank does nothing, so nothing can change
		/// this.
		/// </summary>
		public bool IsPageBlank( int index ) => false;

		public void SetPageIsBlank( int index )
		{
		}

		/// <summary>
		/// Reading this builds Computations if it has not been built yet, so it depends on the
		/// current page size.
		/// </summary>
		AlveTra.PageSettings IPrintable.PageSettings => Computations.m_AdvancedPrintSettings.GetPrinterSettings().DefaultPageSettings;

		public int NumberOfPages => Computations.NumberOfPages;

		#endregion // PrintPage

		#endregion // IPrintable

		/// <summary>
		/// A value holder for the report's name and company; only Name is used by the constructor.
		/// </summary>
		public struct  rpDefinition
		{
			private string mReportName;

			public string Name
			{
				get
				{
					return mReportName;
				}
				set
				{
					mReportName = value;
				}
			}

			private string mCompany;

			public string Company
			{
				get
				{
					return mCompany;
				}
				set
				{
					mCompany = value;
				}
			}
		} // end struct
	} // end class
} // end namespace
