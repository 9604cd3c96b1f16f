/*
 * Modal dialog for the timeline's date format and its show/hide options. When loaded, it lists a
 * default entry plus the project's regional date formats, each labelled with today's date in that
 * format. It then selects the entry matching the timeline definition and sets four checkboxes from
 * the definition's options. Show wires the OK callback: OK closes the window, ending the modal
 * loop, and then invokes the callback. The callback reads the selected row and checkbox states
 * from the still-undisposed dialog and passes them to the timeline controller's
 * UpdateDateFormatOptions.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using AlveTra;
using ValdeTra.Mpp;
using Velvario.Views.Timeline.TimelineView;
using Velvario.Views.Timeline.SharedModels.Models;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	[Register ("DateFormats")]
	public class DateFormats : NSWindowController
	{
		#region Constructors
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public DateFormats (NSCoder coder) : base (coder)
		{
		}
		
		public DateFormats () : base ("DateFormats")
		{
		}

        public CylaNex.SharedModels.Models.ReportDefinition.ReportDefinition ReportDefinition { get; private set; }
		
		// Called when created from unmanaged code
		public DateFormats (NativeHandle handle) : base (handle)
		{
		}

        public MPPFile _mppFile;
        private TimelineViewController _timelineViewController;

        /// <summary>
        /// The file and timeline controller stored here are required by
        /// GetRegionalSettingsDateFormats, ToStringDate and SetCheckBoxes.
        /// </summary>
        public DateFormats(MyDocument doc) : base("DateFormats")
        {
            this._mppFile = doc.mppFile;
            this._timelineViewController = doc.TimelineScreen.Controller;
        }

        #endregion

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            
            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        #region Events

        public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			
			SetLanguage ();
			SetEvents ();
			SetListView ();
			SetCheckBoxes ();
		}

        public void SetCheckBoxes()
        {
            // Each boolean option becomes state 1 (on) or 0 (off). Show later reads the states
            // back by comparing them with 1.
            var dataDefinition = this._timelineViewController.TimelineDefinition.Options;
            this.today.State = (NSCellStateValue)(dataDefinition.ShowToday ? 1 : 0);
            this.taskDates.State = (NSCellStateValue)(dataDefinition.ShowDates ? 1 : 0);
            this.timescale.State = (NSCellStateValue)(dataDefinition.ShowTimescale ? 1 : 0);
            this.progress.State = (NSCellStateValue)(dataDefinition.ShowTaskProgress ? 1 : 0);
        }

        /// <summary>
        /// Returns the definition's date format id. When the definition or its format is missing,
        /// reading Value throws, and the catch returns 255, the id of the default entry.
        /// </summary>
        public int GetDefinitionFormatId()
        {
            try
            {
                var format = this._timelineViewController.TimelineDefinition?.Options.DateFormat;
                return format.Value;
            }
            catch (Exception)
            {
                return 255;
            }
        }

        #endregion

        #region UI Handlers

        /// <summary>
        /// Holds the labelled formats in list order, so a selected row index maps directly to an
        /// entry here.
        /// </summary>
        private Item[] formats = new Item[0];

        private void SetListView()
        {
            var formats = GetRegionalSettingsDateFormats();

			var updatedFormats = new List<Item>();
            int formatIndexOffset = 0;

            int definitionFormatId = GetDefinitionFormatId();

            for (int i = 0; i < formats.Count; i++)
            {
				var item = formats [i];

                // The default entry shows localized text. Every other entry shows the current date
                // formatted with its id, replacing the label taken from the regional settings.
                var formatLabel = (item.FormatId == 255) ? AppDelegate.lang.ValueForKey("kTools_Options_View_DateDefault") : ToStringDate(item.FormatId);
                item.FormatLabel = formatLabel;
				updatedFormats.Add(item);

                // If no id matches, the index stays 0 and the default entry is selected.
                if (item.FormatId == definitionFormatId)
                {
                    formatIndexOffset = i;
                }
            }

            this.formats = updatedFormats.ToArray();

			var dataSource = new DateFormatsDataSource(this.formats);
			this.formatsListView.DataSource = dataSource;

			var dataSourceDelegate = new DateFormatsDataSourceTableViewDelegate(this.formats);
			this.formatsListView.Delegate = dataSourceDelegate;

			this.formatsListView.ReloadData();
            
            int scrollOffSet = formatIndexOffset > 0 ? formatIndexOffset : 0;
            this.formatsListView.SelectRow(scrollOffSet, false);

            // Selections past row 10 scroll to a fixed point, y = 250. For example, a selection at
            // index 12 scrolls there, while one at index 5 does not.
            if(scrollOffSet > 10)
            {
                this.formatsListView.ScrollPoint(new CGPoint(0, 250));
            }
		}

        private void SetEvents()
        {
            this.cancelButton.Activated += (s, e) => { CloseWindow(); };
            this.helpButton.Activated += HelpButtonClick;
            this.okButton.Activated += OkButtonClick;
        }

        private void HelpButtonClick(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(146));
        }

        public Action OkButtonActivated;

        /// <summary>
        /// The window closes before the callback runs. The callback still reads outlets, which stay
        /// alive until the using block in Show ends.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            CloseWindow();
            OkButtonActivated?.Invoke();
        }

		private void SetLanguage()
		{
            Window.Title = AppDelegate.lang.ValueForKey("kTimeline_Ribbon_Date_Formats");

            this.today.Title = AppDelegate.lang.ValueForKey("kTimeline_Today");
			this.timescale.Title = AppDelegate.lang.ValueForKey("kTimeline_Timescale");
			this.progress.Title = AppDelegate.lang.ValueForKey("kTimeline_Task_Progress");
            this.taskDates.Title = AppDelegate.lang.ValueForKey("kTimeline_Task_Dates");
			this.dateFormatLabel.StringValue = AppDelegate.lang.ValueForKey("kTimeline_Format");
			this.showHideLabel.StringValue = AppDelegate.lang.ValueForKey("kTimeline_ShowHide");

            this.helpButton.Title = MyDocument.GetRibbonItemText("kHelp", 15);
            this.cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);
            this.okButton.Title = MyDocument.GetRibbonItemText("kOK", 15);
        }

        public void ShowDialog()
        {
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            Window.OrderOut(this);
        }

        private void CloseWindow()
		{
			Close();
			NSApplication.SharedApplication.StopModal();
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification n)
		{
			NSApplication.SharedApplication.StopModal();
		}

		#endregion

		#region Format Logic Responsibility

        /// <summary>
        /// Creates the dialog, runs it modally and disposes it once ShowDialog returns.
        /// </summary>
        public static void Show(MyDocument document)
        {
            using (var dialog = new DateFormats(document))
            {
                dialog.OkButtonActivated = () => {
                    var row = dialog.formatsListView.SelectedRow;
                    // With no selected row (SelectedRow is -1), format id 0 is sent.
                    int dateFormatId = 0;
                    if (row >= 0 && row < dialog.formats.Length)
                    {
                        dateFormatId = dialog.formats[(int)row].FormatId;
                    }

                    bool showToday = dialog.today.State == (NSCellStateValue)1;
                    bool showDate = dialog.taskDates.State == (NSCellStateValue)1;
                    bool showTimescale = dialog.timescale.State == (NSCellStateValue)1;
                    bool showProgress = dialog.progress.State == (NSCellStateValue)1;

                    document.TimelineScreen.Controller.UpdateDateFormatOptions(dateFormatId, showToday, showTimescale, showProgress, showDate);
                };

                dialog.ShowDialog();
            }
        }

		/// <summary>
		/// Supplies the row count and the text of each row from the same array the delegate uses.
		/// </summary>
		public sealed class DateFormatsDataSource : NSTableViewDataSource
		{
			private Item[] _dataSource = new Item[0];

			public DateFormatsDataSource(Item[] dataSource)
			{
				this._dataSource = dataSource; 
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return this._dataSource.Length;
			}

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				return new NSString(_dataSource[(int)row].ToString());	
			}
		}

        public sealed class Item
        {
            public int FormatId { get; set; }
            public string FormatLabel { get; set; }

            public Item(int formatId, string label)
            {
                this.FormatId = formatId;
                this.FormatLabel = label;
            }

            public override string ToString()
            {
                return this.FormatLabel;
            }
        }

		/// <summary>
		/// Builds a non-editable, borderless text field for each row, showing the entry's label.
		/// </summary>
		public sealed class DateFormatsDataSourceTableViewDelegate : NSTableViewDelegate
		{
			public Item[] DataSource { get { return _dataSource; } }

			private Item[] _dataSource = new Item[0];

			public DateFormatsDataSourceTableViewDelegate(Item[] dataSource)
			{
				this._dataSource = dataSource;
			}

			public override AppKit.NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var view = new NSTextField
				{
                    StringValue = _dataSource[(int)row].FormatLabel,
					BackgroundColor = NSColor.Clear,
					Bordered = false,
					Editable = false,
					Selectable = true,
				};

				return view;
			}
		}

		/// <summary>
		/// The default entry with id 255 and no label always comes first, followed by one entry per
		/// regional date format in the settings' enumeration order.
		/// </summary>
		public System.Collections.Generic.List<Item> GetRegionalSettingsDateFormats()
		{
            if (this._mppFile == null)
            {
                throw new NullReferenceException("_mppFile");
            }

            var regionalSettings = this._mppFile.GetRegionalSettings();

            var formats = new List<Item>() { new Item(255, null) };

            foreach (var format in regionalSettings.DateFormats)
            {
                var formatId = format.Key;
                var label = format.Value;

                formats.Add(new Item(formatId, label));
            }

            return formats;
		}
		
        private string ToStringDate(int dateFormatId)
        {
            if (this._mppFile == null)
            {
                throw new NullReferenceException("_mppFile");
            }

            // The label is a sample of the current date, so it changes from day to day.
            var datetime = DateTime.Now;
            return this._mppFile.OptionsViewDate.GetDate(datetime, dateFormatId, this._mppFile);
        }

		#endregion

        #region Outlets

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSView checksView { get; set; }

        [Outlet]
        private NSTextField dateFormatLabel { get; set; }

        [Outlet]
        private NSTableView formatsListView { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSButton progress { get; set; }

        [Outlet]
        private NSTextField showHideLabel { get; set; }

        [Outlet]
        private NSButton taskDates { get; set; }

        [Outlet]
        private NSButton timescale { get; set; }

        [Outlet]
        private NSButton today { get; set; }

        /// <summary>
        /// Disposes each outlet and clears it. A second call finds them null and does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (formatsListView != null)
            {
                formatsListView.Dispose();
                formatsListView = null;
            }

            if (progress != null)
            {
                progress.Dispose();
                progress = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (timescale != null)
            {
                timescale.Dispose();
                timescale = null;
            }

            if (taskDates != null)
            {
                taskDates.Dispose();
                taskDates = null;
            }

            if (today != null)
            {
                today.Dispose();
                today = null;
            }

            if (checksView != null)
            {
                checksView.Dispose();
                checksView = null;
            }

            if (showHideLabel != null)
            {
                showHideLabel.Dispose();
                showHideLabel = null;
            }

            if (dateFormatLabel != null)
            {
                dateFormatLabel.Dispose();
                dateFormatLabel = null;
            }
        }

        #endregion
	}
}
