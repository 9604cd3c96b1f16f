/*
 * A table view that draws a usage chart as rows under a timescale header. init, run from the
 * parameterless constructor or from AwakeFromNib, sets up a single column with a custom header
 * cell. It also puts a TimescaleView in the header and links a new view model to the timescale's
 * model. Populate sizes the timescale and that column from a package, installs a data source and a
 * delegate built on that package, reloads the table and restores the earlier scroll position. Each
 * row is a reused UsageChartRow given the package and its index.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	[Register("UsageChartView")]


	public class UsageChartView : NSTableView
	{

        public Velvario.CommonAppLogic.Useful.GridRow selectedRow;

		TimescaleView timescale;

		public Velvario.CommonAppLogic.UsageChartViewModel usageViewModel;

		


		public UsageChartView()
		{
			init();
		}
		/// <summary>
		/// This constructor skips init; for nib-loaded instances, AwakeFromNib runs it instead.
		/// </summary>
		public UsageChartView(NativeHandle handle):base(handle)
		{
			
		}
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			init();
		}

		void init()
		{
			
            this.RowHeight = 22;
            this.IntercellSpacing = new CGSize(0, 1);
			CornerView = new NSView();
			ColumnAutoresizingStyle = NSTableViewColumnAutoresizingStyle.None;
			var tableColumn = new NSTableColumn();

		
			tableColumn.HeaderCell = new MyTableHeaderCell();

		
			this.GridStyleMask = NSTableViewGridStyle.SolidHorizontalLine | NSTableViewGridStyle.SolidVerticalLine;

			this.AddColumn(tableColumn);
			timescale = new TimescaleView();
			this.HeaderView.AddSubview(timescale);
            // The timescale sends its action on left mouse down rather than on release.
            timescale.SendActionOn((NSEventType)NSEventMask.LeftMouseDown);
			usageViewModel = new Velvario.CommonAppLogic.UsageChartViewModel();
			usageViewModel.timescaleViewModel = timescale.timescaleModel;
		}

		public void Populate(MPPFile mppFile, Velvario.CommonAppLogic.UsageChartViewModelPackage usageChartViewModelPackage )
		{
			// The visible bounds are saved before the reload, which may reset scrolling.
			var originalPoint = this.EnclosingScrollView.ContentView.Bounds;

			// Timescale width is step times columnCount, truncated; for example, 22.5 × 10 = 225.
			timescale.Populate((int)(usageChartViewModelPackage.step * usageChartViewModelPackage.columnCount), usageChartViewModelPackage.timescalePackage);
			MacUtils.SetHeaderHeight(this, (float) timescale.Frame.Height);

			// The single column is made exactly as wide as the timescale, so rows line up with its
			// ticks.
			TableColumns()[0].Width = timescale.Frame.Width;
			// Every call replaces the delegate and the data source with new ones bound to the new
			// package.
			this.Delegate = new UsageChartViewDelegate(usageChartViewModelPackage);
			this.DataSource = new UsageChartViewDataSource(usageChartViewModelPackage);

			this.ReloadData();
			this.ScrollPoint(originalPoint.Location);
		}

		class UsageChartViewDataSource : NSTableViewDataSource
		{
			Velvario.CommonAppLogic.UsageChartViewModelPackage package;
			public UsageChartViewDataSource(Velvario.CommonAppLogic.UsageChartViewModelPackage package)
			{
				this.package = package;

			}

			public override nint GetRowCount(NSTableView tableView)
			{
				// One table row per usage chart cell in the package.
				return package.usageChartCells.Count;
			}
		}

		class UsageChartViewDelegate : NSTableViewDelegate
		{
			Velvario.CommonAppLogic.UsageChartViewModelPackage package;
			public UsageChartViewDelegate(Velvario.CommonAppLogic.UsageChartViewModelPackage package)
			{
				this.package = package;
			}



			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// Reuses a row view with the "myRow" identifier when one is available; otherwise,
				// it creates one and tags it for later reuse.
				UsageChartRow view = tableView.MakeView("myRow", this) as UsageChartRow;
				if (view == null)
				{
					view = new UsageChartRow();
					view.Identifier = "myRow";
				}
				// Each row view fills the column width and the table's row height of 22.
				view.Frame = new CGRect(
					0,
					0,
					tableColumn.Width,
					tableView.RowHeight);
				view.package = package;
				view.row = (int)row;
				return view;
			}
		}
	}
}
