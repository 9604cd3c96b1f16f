/*
 * Edits how the document's active view is sorted: three criteria, each with a direction, plus a
 * keep-outline flag. When the nib awakes, a sorted map is built from display names to column
 * indices, for either task or resource columns depending on the view type. The current settings
 * are loaded into the form, and the same names are offered in all three combo boxes. Sort writes
 * the form back through CriteriaIndex, records the activity, re-sorts and marks the document
 * dirty, then refreshes the first embedded screen. Reset only refills the form with defaults, and
 * showDialog opens nothing unless the rights check passes.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;
using ObjCRuntime;

using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    [Register("SortByWindow")]
	public partial class SortByWindow : NSWindowController
	{
		#region Constructors
		
		// Called when loaded from nib.
		public SortByWindow (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when loaded from xib.
		[Export ("initWithCoder:")]
		public SortByWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Called when created programmatically.
		public SortByWindow(MyDocument document) : base ("SortByWindow")
		{
			this.document = document;
			Initialize ();
		}

		 // Shared initialization code
		void Initialize () {
		}
		#endregion

		#region Members
		/// <summary>
		/// Only the programmatic constructor sets this field; AwakeFromNib and every handler
		/// dereference it.
		/// </summary>
		public MyDocument document;
		#endregion

		#region Handling sheet events
		public void showDialog () {
            // When the document lacks the right for this function, the method returns without
            // loading or showing the window.
            if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.sortByWindow))
		    {
		        return;
		    }

		    NSApplication.SharedApplication.RunModalForWindow (Window);
			NSApplication.SharedApplication.EndSheet (Window);
			Window.OrderOut (this);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification) {
			NSApplication.SharedApplication.StopModal ();
		}
		#endregion

		public void SetLanguage () {
			// For "En" the nib texts stay as they are.
			if (AppDelegate.lang.ShortLanguage != "En") {
				Window.Title = AppDelegate.lang.ValueForKey ("kFRMSort");
				sortByBox.Title = AppDelegate.lang.ValueForKey ("kFRMSort_SortBy");
				thenBy1Box.Title = AppDelegate.lang.ValueForKey ("kFRMSort_ThenBy");
				thenBy2Box.Title = AppDelegate.lang.ValueForKey ("kFRMSort_ThenBy_Again");
				ascending1Text.Title = AppDelegate.lang.ValueForKey ("kFRMSort_Asc");
				descending1Text.Title = AppDelegate.lang.ValueForKey ("kFRMSort_Desc");
				ascending2Text.Title = AppDelegate.lang.ValueForKey ("kFRMSort_Asc");
				descending2Text.Title = AppDelegate.lang.ValueForKey ("kFRMSort_Desc");
				ascending3Text.Title = AppDelegate.lang.ValueForKey ("kFRMSort_Asc");
				descending3Text.Title = AppDelegate.lang.ValueForKey ("kFRMSort_Desc");
				keepOutlineCheckbox.Title = AppDelegate.lang.ValueForKey ("kFRMSort_KeepOutlineStructure");
				// Button captions come from MyDocument.GetRibbonText, while the boxes and radio
				// cells use AppDelegate.lang.
				sortButton.Title = MyDocument.GetRibbonText ("kFRMSort_Sort");
				resetButton.Title = MyDocument.GetRibbonText ("kFRMSort_Reset");
				cancelButton.Title = MyDocument.GetRibbonText ("kCancel");
			    helpBtn.Title = MyDocument.GetRibbonText ("kHelp");
			}
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();

		    Tracking.Track_DialogOpened(this.GetType().Name);
		}

		public override void AwakeFromNib () {
			base.AwakeFromNib ();

			Window.Center ();

			SetLanguage ();

			// Maps display name to column index, and SortedList keeps the names in alphabetical
			// order. Add throws on a duplicate name, so two columns must never produce the same
			// text.
			SortedList<string, int> fields = new SortedList<string, int> ();

			ColumnTitles COLUMN_TITLES = new ColumnTitles (AppDelegate.lang);
			// Only indices below the column-title count that also exist in the file's column table
			// are offered.
			if (document.mppFile.ActiveViewData.ItemsType == ClassType.Task) {
				for (int i = 0; i < COLUMN_TITLES.TASK_COLUMNS.Count; i++)
				{
					if (document.mppFile.ColumnsTask.ContainsKey(i))
					{
						ColumnTitle col = document.mppFile.ColumnsTask[i];
						if (col.HasCustom)
						{
							// For example, a column named "Cost" with the custom name "Budget" is
							// listed as "Cost (Budget)".
							fields.Add(col.Name + " (" + col.CustomName + ")", i);
						}
						else
						{
							fields.Add(col.Name, i);
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < COLUMN_TITLES.RESOURCE_COLUMNS.Count; i++)
				{
					if (document.mppFile.ColumnsResource.ContainsKey(i))
					{
						ColumnTitle col = document.mppFile.ColumnsResource[i];
						if (col.HasCustom)
						{
							fields.Add(col.Name + " (" + col.CustomName + ")", i);
						}
						else
						{
							fields.Add(col.Name, i);
						}
					}
				}
			}

			// Runs before the items are assigned; it sets only the combo text, not the list.
			refillForm ();

			// All three combo boxes share the same key collection, so each criterion can be any
			// offered field.
			criteria1Combo.items = fields.Keys;
			criteria2Combo.items = fields.Keys;
			criteria3Combo.items = fields.Keys;

			// Events
			cancelButton.Activated += (sender, e) => {
				Close();
			};

			resetButton.Activated += (sender, e) => {
				EmptyForm();
			};

			helpBtn.Activated += (sender, e) => {
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(139));
			};

		    sortButton.Activated += (sender, e) =>
		    {
		        // Close fires WindowWillClose and so StopModal, but the rest of this handler still
		        // runs in the same call.
		        Close();
                // An empty combo is stored as 65535, the value refillForm reads as "no criterion".
                // Text that is not one of the offered keys keeps the current criterion.
                document.mppFile.ActiveViewData.Sort_Criteria_1 = CriteriaIndex(fields, criteria1Combo.StringValue, document.mppFile.ActiveViewData.Sort_Criteria_1);
                document.mppFile.ActiveViewData.Sort_Criteria_2 = CriteriaIndex(fields, criteria2Combo.StringValue, document.mppFile.ActiveViewData.Sort_Criteria_2);
                document.mppFile.ActiveViewData.Sort_Criteria_3 = CriteriaIndex(fields, criteria3Combo.StringValue, document.mppFile.ActiveViewData.Sort_Criteria_3);

                // Cell 0 of each matrix is the ascending choice, matching row 0 in refillForm.
                document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending = ascending1Radio.Cells[0].State == NSCellStateValue.On;
                document.mppFile.ActiveViewData.Sort_Criteria_2_Ascending = ascending2Radio.Cells[0].State == NSCellStateValue.On;
                document.mppFile.ActiveViewData.Sort_Criteria_3_Ascending = ascending3Radio.Cells[0].State == NSCellStateValue.On;

                document.mppFile.ActiveViewData.Sort.KeepOutlineStructure = keepOutlineCheckbox.State == NSCellStateValue.On;

                // The last argument is true when the view lists resources rather than tasks.
                document.mppFile.UserActivityHistory.AddSortByActivity(document.mppFile.ActiveViewData.Sort_Criteria_1,
                    document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending,
                    document.mppFile.ActiveViewData.Sort_Criteria_2,
                    document.mppFile.ActiveViewData.Sort_Criteria_2_Ascending,
                    document.mppFile.ActiveViewData.Sort_Criteria_3,
                    document.mppFile.ActiveViewData.Sort_Criteria_3_Ascending,
                    document.mppFile.ActiveViewData.ItemsType == ClassType.Resource);
		        document.ResortRefilterAllItems(true);
		        document.SetDirty();
                (document.embeddedView.Subviews[0] as AbstractPVScreen).FillScreen();
            };
        }

		/// <summary>
		/// Converts combo text to a stored criterion. For example, with fields {"Cost": 5}, "Cost"
		/// gives 5, "" gives 65535, and "xyz" gives back current unchanged.
		/// </summary>
		private static int CriteriaIndex (SortedList<string, int> fields, string text, int current) {
			if (text == "")
				return 65535;
			int index;
			return fields.TryGetValue (text, out index) ? index : current;
		}

		/// <summary>
		/// A combo is left untouched when its criterion is 65535 or has no key entry. Its text
		/// otherwise becomes the localized column title for that index.
		/// </summary>
		private void refillForm () {
			ColumnTitles COLUMN_TITLES = new ColumnTitles (AppDelegate.lang);
			if (document.mppFile.ActiveViewData.ItemsType == ClassType.Task)
			{
				if (document.mppFile.ActiveViewData.Sort_Criteria_1 != 65535
					&& ColumnTitles.TASK_COLUMNS_KEYS[document.mppFile.ActiveViewData.Sort_Criteria_1] != null)
				{
					criteria1Combo.StringValue = (COLUMN_TITLES.TASK_COLUMNS[document.mppFile.ActiveViewData.Sort_Criteria_1]);
				}
				if (document.mppFile.ActiveViewData.Sort_Criteria_2 != 65535
					&& ColumnTitles.TASK_COLUMNS_KEYS[document.mppFile.ActiveViewData.Sort_Criteria_2] != null)
				{
					criteria2Combo.StringValue = (COLUMN_TITLES.TASK_COLUMNS[document.mppFile.ActiveViewData.Sort_Criteria_2]);
				}
				if (document.mppFile.ActiveViewData.Sort_Criteria_3 != 65535
					&& ColumnTitles.TASK_COLUMNS_KEYS[document.mppFile.ActiveViewData.Sort_Criteria_3] != null)
				{
					criteria3Combo.StringValue = (COLUMN_TITLES.TASK_COLUMNS[document.mppFile.ActiveViewData.Sort_Criteria_3]);
				}
			}
			else
			{
				if (document.mppFile.ActiveViewData.Sort_Criteria_1 != 65535
					&& ColumnTitles.RESOURCE_COLUMNS_KEYS[document.mppFile.ActiveViewData.Sort_Criteria_1] != null)
				{
					criteria1Combo.StringValue = (COLUMN_TITLES.RESOURCE_COLUMNS[document.mppFile.ActiveViewData.Sort_Criteria_1]);
				}
				if (document.mppFile.ActiveViewData.Sort_Criteria_2 != 65535
					&& ColumnTitles.RESOURCE_COLUMNS_KEYS[document.mppFile.ActiveViewData.Sort_Criteria_2] != null)
				{
					criteria2Combo.StringValue = (COLUMN_TITLES.RESOURCE_COLUMNS[document.mppFile.ActiveViewData.Sort_Criteria_2]);
				}
				if (document.mppFile.ActiveViewData.Sort_Criteria_3 != 65535
					&& ColumnTitles.RESOURCE_COLUMNS_KEYS[document.mppFile.ActiveViewData.Sort_Criteria_3] != null)
				{
					criteria3Combo.StringValue = (COLUMN_TITLES.RESOURCE_COLUMNS[document.mppFile.ActiveViewData.Sort_Criteria_3]);
				}
			}

			if (document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending)
			{
				// SetState(1, row, 0) turns on one cell: row 0 is ascending and row 1 is
				// descending.
				ascending1Radio.SetState(1, 0, 0);
			}
			else
			{
				ascending1Radio.SetState(1, 1, 0);
			}
			if (document.mppFile.ActiveViewData.Sort_Criteria_2_Ascending)
			{
				ascending2Radio.SetState(1, 0, 0);
			}
			else
			{
				ascending2Radio.SetState(1, 1, 0);
			}
			if (document.mppFile.ActiveViewData.Sort_Criteria_3_Ascending)
			{
				ascending3Radio.SetState(1, 0, 0);
			}
			else
			{
				ascending3Radio.SetState(1, 1, 0);
			}

		    // Mirrors the sort button, which reads this checkbox back into
		    // Sort.KeepOutlineStructure.
		    keepOutlineCheckbox.State = (document.mppFile.ActiveViewData.Sort.KeepOutlineStructure) ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		/// <summary>
		/// Puts the form back to defaults: the first criterion becomes the column title at
		/// Alternate_Criteria, the other two are blank, all directions are ascending and
		/// keep-outline is on. Nothing is saved until Sort is pressed.
		/// </summary>
		private void EmptyForm () {
			ColumnTitles COLUMN_TITLES = new ColumnTitles (AppDelegate.lang);
			if (document.mppFile.ActiveViewData.ItemsType == ClassType.Task) {
				criteria1Combo.StringValue = COLUMN_TITLES.TASK_COLUMNS [document.mppFile.ActiveViewData.Alternate_Criteria];
			} else {
				criteria1Combo.StringValue = COLUMN_TITLES.RESOURCE_COLUMNS [document.mppFile.ActiveViewData.Alternate_Criteria];
			}
			criteria2Combo.StringValue = "";
			criteria3Combo.StringValue = "";
			ascending1Radio.SetState (1, 0, 0);
			ascending2Radio.SetState (1, 0, 0);
			ascending3Radio.SetState (1, 0, 0);
			keepOutlineCheckbox.State = NSCellStateValue.On;
		}
	}
}
