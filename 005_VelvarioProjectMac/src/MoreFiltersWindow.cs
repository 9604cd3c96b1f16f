/*
 * Shows a modal dialog that lists the document's saved filters matching the active view's item
 * type, then applies or highlights the chosen one. showDialog checks the user's rights and then
 * blocks in a modal loop until the window closes. AwakeFromNib fills the table through the nested
 * data source and wires the buttons; Apply and Highlight close the window before acting on the
 * document.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using Velvario.CommonAppLogic;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Microsoft.AppCenter.Crashes;
using System.Security;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
	[Register("MoreFiltersWindow")]
	public class MoreFiltersWindow : NSWindowController
	{
		/// <summary>
		/// Only the MyDocument constructor sets this. The other constructors leave it null, yet
		/// both showDialog and AwakeFromNib dereference it.
		/// </summary>
		private MyDocument document;

		public MoreFiltersWindow(MyDocument document) : base("MoreFiltersWindow")
		{
			Initialize();
			this.document = document;
		}

		public MoreFiltersWindow(ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public MoreFiltersWindow(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		/// <summary>
		/// Returns without showing anything when the rights check fails. Once the modal loop ends,
		/// the sheet is ended and the window is ordered out so it leaves the screen.
		/// </summary>
		public void showDialog()
		{
			if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.moreFiltersWindow))
			{
				return;
			}
			// note whole screen is frozen, because showModal is blocking the app
			NSApplication.SharedApplication.RunModalForWindow(Window);    // its stops in here until user clicks OK
			NSApplication.SharedApplication.EndSheet(Window);
			Window.OrderOut(this);
		}

		// in case user clicks red button, we need to stopModal
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		/// <summary>
		/// For English the texts from the nib are kept; for any other language they are replaced
		/// from the language dictionary and the ribbon texts.
		/// </summary>
		public void SetLanguage() {
            if (AppDelegate.lang.ShortLanguage != "En") {
                highlightButton.Title = AppDelegate.lang.HPVDictionary["kFRMMoreFilters_Highlight"].ToString();
                Window.Title = AppDelegate.lang.HPVDictionary["kFRMMoreFilters"].ToString();
                filtersTextLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMMoreFilters_Filters"].ToString();
                applyButton.Title = MyDocument.GetRibbonText("kApply");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            }
        }

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			Tracking.Track_DialogOpened(this.GetType().Name);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Window.Center();

			SetLanguage();

            // The data source lists task filters when the active view shows tasks, and resource
            // filters otherwise.
            filtersTable.DataSource = new FiltersDataSource(
				document, 
				document.mppFile.ActiveViewData.ItemsType == ClassType.Task
			);
			// Row 0 is preselected so that SelectedRow is valid on Apply and Highlight. With no
			// filters, SelectedRow is -1 and both do nothing.
			filtersTable.SelectRow(0, false);

            cancelButton.Activated += delegate
            {
                Close();
            };

            // Apply and Highlight both close the window, mark the document as changed and pass the
            // selected filter name to SwitchToFilter; they differ only in the two boolean flags.
            applyButton.Activated += delegate
            {
                if (filtersTable.SelectedRow < 0)
                    return;
                Close();
				document.ChangesWereMade = true;
				document.SwitchToFilter((filtersTable.DataSource as FiltersDataSource).filters[(int)filtersTable.SelectedRow], false, true);
            };

            highlightButton.Activated += delegate
            {
                if (filtersTable.SelectedRow < 0)
                    return;
                Close();
				document.ChangesWereMade = true;
				document.SwitchToFilter((filtersTable.DataSource as FiltersDataSource).filters[(int)filtersTable.SelectedRow], true, false);
            };

			helpBtn.Activated += delegate
            {
				// Opens the help link built from ExternalFunkLinkBuilder with this dialog's fixed
				// id.
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(128));
            };
		}

		[Outlet]
		private NSButton applyButton { get; set; }

		[Outlet]
		private NSButton cancelButton { get; set; }

		[Outlet]
		private NSTableView filtersTable { get; set; }

		[Outlet]
		private NSTextField filtersTextLabel { get; set; }

		[Outlet]
		private NSButton helpBtn { get; set; }

		[Outlet]
		private NSButton highlightButton { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (applyButton != null)
			{
				applyButton.Dispose();
				applyButton = null;
			}

			if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (filtersTable != null)
			{
				filtersTable.Dispose();
				filtersTable = null;
			}

			if (filtersTextLabel != null)
			{
				filtersTextLabel.Dispose();
				filtersTextLabel = null;
			}

			if (highlightButton != null)
			{
				highlightButton.Dispose();
				highlightButton = null;
			}

			if (helpBtn != null)
			{
				helpBtn.Dispose();
				helpBtn = null;
			}
		}

		/// <summary>
		/// Holds the sorted filter names the table shows. Row n displays filters[n], which is how
		/// the buttons map SelectedRow back to a name.
		/// </summary>
		public class FiltersDataSource : NSTableViewDataSource
		{
			private MyDocument document;
			private bool isTasksView = false;

			public void SetIsTableTypeTasks(bool isTasksView) {
				this.isTasksView = isTasksView;
				refreshTables();
			}

			public List<string> filters = new List<string>();

			public FiltersDataSource(MyDocument document, bool isTasksView)
			{
				this.document = document;
				this.SetIsTableTypeTasks(isTasksView);
			}

			/// <summary>
			/// Rebuilds the list and sorts it with the default string comparer. For example, in a
			/// task view with task filters B and A and a resource filter C, the list becomes A, B;
			/// filters of any other type are never listed.
			/// </summary>
			private void refreshTables()
			{
				filters.Clear();
				foreach (Filter filter in document.mppFile.Filters)
				{
					if (filter.Type == ClassType.Task && this.isTasksView || filter.Type == ClassType.Resource && !this.isTasksView)
					{
						filters.Add(filter.Name);
					}
				}
				filters.Sort();
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return filters.Count;
			}

			/// <summary>
			/// Ignores the column, so every column of a row shows the same filter name.
			/// </summary>
			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				return new NSString(filters[(int)row]);
			}
		}
	}
}
