/*
 * Imports view and table settings into this file and merges resources, here and in loaded
 * subprojects, into AllResourcesMerged, a dictionary keyed by resource name. Each merged resource
 * wraps one or more raw resources kept in its Children, and those children are given the merged
 * resource's ID. ResourceMergeID holds the last merged ID handed out, and MergePool and
 * DeleteResource keep it in step with the dictionary. MergePoolCheck validates a list of
 * name/email pool rows, MergePoolSelect and MergePoolExport prepare such lists, and MergePool
 * applies them to the merged resources. Other helpers flatten tasks and assignments across
 * subprojects, renumber IDs and rebuild the WBS parent/child links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Support.Collections;
using Newtonsoft.Json.Linq;
using ValdeTra.src.schedule.PDM;
using ValdeTra.src.schedule;

namespace ValdeTra.Mpp
{

    public partial class MPPFile
    {
		/// <summary>
		/// Copies the group, print, sort, style, filter, table and timeline settings of sourceView
		/// onto destView. Groups, filters and tables are matched by name against this file's own
		/// collections, so destView points at local objects. Per-task and per-resource formats
		/// stored in OldStyles under the source view's name are re-registered in Styles under the
		/// destination view's name. Some values are assigned by reference, such as the TextStyles
		/// array and the cloned timeline task lists, so later changes to those objects show through
		/// both views.
		/// </summary>
		private void ImportViewData(ViewData sourceView, ViewData destView)
		{
			if (sourceView == null || destView == null)
				return;

			// Group
			if (sourceView.Group != null)
			{
				// A missing EnglishName is looked up from the localized name and written back onto
				// sourceView.Group itself, so the match below can use the language-neutral name
				// together with the group Type.
				if (string.IsNullOrEmpty(sourceView.Group.EnglishName))
					sourceView.Group.EnglishName = Lang.GetGroupEnglishName(sourceView.Group.Name);
				if (!string.IsNullOrEmpty(sourceView.Group.EnglishName))
				{
					var group = Groups.Cast<Group>().Where(g => g.EnglishName == sourceView.Group.EnglishName && g.Type == sourceView.Group.Type).FirstOrDefault();
					if (group != null)
					{
						destView.Group = group;
						destView.GroupName = group.Name; // no idea why we need to set this
					}
				}
			}

			// Gantt chart, calendar, sheets, team planner or timeline
			if (!(destView.ScreenType != ScreenTypes.GANTT_CHART && destView.ScreenType != ScreenTypes.CALENDAR && destView.ScreenType != ScreenTypes.RESOURCE_SHEET &&
				destView.ScreenType != ScreenTypes.TASK_SHEET && destView.ScreenType != ScreenTypes.TEAM_PLANNER) || destView.ScreenType == ScreenTypes.TIMELINE)
			{
				// The condition above holds when the destination is a Gantt chart, calendar,
				// resource sheet, task sheet, team planner or timeline. These page setup, header,
				// footer and legend values are common to all of those view types.
				destView.IsLandscape = sourceView.IsLandscape;
				destView.PaperSizeRawKind = sourceView.PaperSizeRawKind;
				destView.AdjustTo = sourceView.AdjustTo;
				destView.IsScaledToAdjust = sourceView.IsScaledToAdjust;
				destView.FitToXPagesWide = sourceView.FitToXPagesWide;
				destView.FitByYTall = sourceView.FitByYTall;
				destView.BordersAroundEveryPage = sourceView.BordersAroundEveryPage;
				destView.PrintFirstXColumns = sourceView.PrintFirstXColumns;
				destView.Header_RTF_Left = sourceView.Header_RTF_Left;
				destView.Header_RTF_Center = sourceView.Header_RTF_Center;
				destView.Header_RTF_Right = sourceView.Header_RTF_Right;
				destView.Footer_RTF_Left = sourceView.Footer_RTF_Left;
				destView.Footer_RTF_Center = sourceView.Footer_RTF_Center;
				destView.Footer_RTF_Right = sourceView.Footer_RTF_Right;
				destView.Legend_RTF_Left = sourceView.Legend_RTF_Left;
				destView.Legend_RTF_Center = sourceView.Legend_RTF_Center;
				destView.Legend_RTF_Right = sourceView.Legend_RTF_Right;
				destView.LegendType = sourceView.LegendType;
				destView.LegendBarLabelsColor = sourceView.LegendBarLabelsColor;
				destView.LegendWidth = sourceView.LegendWidth;
				destView.LegendBarLabelsFont = sourceView.LegendBarLabelsFont;

				// Gantt chart, sheets, team planner or timeline
				if (!(destView.ScreenType != ScreenTypes.GANTT_CHART && destView.ScreenType != ScreenTypes.RESOURCE_SHEET &&
					destView.ScreenType != ScreenTypes.TASK_SHEET && destView.ScreenType != ScreenTypes.TEAM_PLANNER) || destView.ScreenType == ScreenTypes.TIMELINE)
				{
					// This branch applies to every type in the outer list except calendar, so the
					// else branch below runs only for calendars.
					destView.PrintFirstColumns = sourceView.PrintFirstColumns;
					destView.PrintAllSheetColumns = sourceView.PrintAllSheetColumns;
					destView.PrintNotes = sourceView.PrintNotes;
					destView.PrintBlankPages = sourceView.PrintBlankPages;
				}

				// Calendar
				else if (destView.ScreenType == ScreenTypes.CALENDAR)
				{
					destView.PrintMonthsPerPage = sourceView.PrintMonthsPerPage;
					destView.PrintCalendarTitle = sourceView.PrintCalendarTitle;
					destView.PrintAdditionalTasks = sourceView.PrintAdditionalTasks;
					destView.PrintAdditionalType = sourceView.PrintAdditionalType;
				}
			}

			// TeamPlanner and others
			destView.Sort_Criteria_1 = sourceView.Sort_Criteria_1;
			destView.Sort_Criteria_1_Ascending = sourceView.Sort_Criteria_1_Ascending;
			destView.Sort_Criteria_2 = sourceView.Sort_Criteria_2;
			destView.Sort_Criteria_2_Ascending = sourceView.Sort_Criteria_2_Ascending;
			destView.Sort_Criteria_3 = sourceView.Sort_Criteria_3;
			destView.Sort_Criteria_3_Ascending = sourceView.Sort_Criteria_3_Ascending;
			// Sort criteria are copied before this check, so a team planner view still keeps its
			// sort order. The early return is based on the source view's type, not the
			// destination's.
			if (sourceView.ScreenType == ScreenTypes.TEAM_PLANNER)
				// No style for tasks and all the rest of this function is not applicable for Team Planner
				return;

			foreach (Task task in AllTasks)
			{
				// OldStyles holds the format that was saved for each view name. Items without an
				// entry for the source view are skipped, and so are items whose entry is null.
				if (!task.OldStyles.Contains(sourceView.Name))
					continue;
				var oldFormat = (Format)task.OldStyles[sourceView.Name];
				if (oldFormat == null) 
				{
					continue;
				}

				// Colors are refreshed on the stored format before it is attached under the new
				// view name. Tasks carry both text and bar styles, while resources below only
				// carry text styles.
				if (oldFormat.HasTextStyles)
					foreach (TextStyleEx textStyle in oldFormat.TextStyles.Values)
						textStyle.UpdateColors();
				if (oldFormat.HasBarStyles)
					foreach (BarStyleGanttChartEx barStyle in oldFormat.BarStyles)
						barStyle.UpdateColors();

				task.Styles.Add(destView.Name, oldFormat);
			}//---- for tasks

			foreach (Resource res in AllResources)
			{
				if (!res.OldStyles.Contains(sourceView.Name))
					continue;
				var oldFormat = (Format)res.OldStyles[sourceView.Name];
				if (oldFormat == null)
				{
					continue;
				}

				if (oldFormat.HasTextStyles)
					foreach (TextStyleEx textStyle in oldFormat.TextStyles.Values)
						textStyle.UpdateColors();

				res.Styles.Add(destView.Name, oldFormat);
			}//---- for resources

			// Timeline
			if (destView.ScreenType == ScreenTypes.TIMELINE)
			{
				// Clone makes a shallow copy, so destView gets its own lists that hold the same
				// task objects. The second list starts equal to the first and serves as the sorted
				// and filtered copy.
				destView.AllTasks = (ArrayList)sourceView.AllTasks.Clone();
				destView.m_allTasksViewsSortFilter = (ArrayList)sourceView.AllTasks.Clone();
				destView.StartDate = sourceView.StartDate;
				destView.FinishDate = sourceView.FinishDate;
			}

			// This is an array reference, not a copy, so the UpdateColors calls also change the
			// styles seen through sourceView.
			destView.TextStyles = sourceView.TextStyles;
			if (destView.TextStyles != null)
			{
				for (int i = 0; i < destView.TextStyles.Length; ++i)
					destView.TextStyles[i].UpdateColors();
			}

			// Gantt chart
			if (destView.ScreenType == ScreenTypes.GANTT_CHART)
			{
				destView.BarStyles = sourceView.BarStyles;
				if (destView.BarStyles != null)
				{
					foreach (BarStyleGanttChart barStyle in destView.BarStyles)
						barStyle.UpdateColors();
				}
			}

			// Gantt chart
			if (destView.ScreenType == ScreenTypes.GANTT_CHART)
			{
				// The Timescale object is shared with sourceView, so calling UpdateColors here
				// also affects the source.
				destView.Timescale = sourceView.Timescale;
				destView.Timescale.UpdateColors();
			}
			// Gantt chart
			if (destView.ScreenType == ScreenTypes.GANTT_CHART)
				destView.GLayout = sourceView.GLayout;

			destView.AutoFilter = sourceView.AutoFilter;
			destView.Split = sourceView.Split;
			destView.HighlightFilter = sourceView.HighlightFilter;
			destView.ProgressLines = sourceView.ProgressLines;
			destView.GGridlines = sourceView.GGridlines;

			// Filter
			if (sourceView.Filter != null)
			{
				// The filter is matched the same way as the group above: by EnglishName and Type,
				// filling in a missing EnglishName from Lang first.
				if (string.IsNullOrEmpty(sourceView.Filter.EnglishName))
					sourceView.Filter.EnglishName = Lang.GetFilterEnglishName(sourceView.Filter.Name);
				if (!string.IsNullOrEmpty(sourceView.Filter.EnglishName))
				{
					var filter = Filters.Cast<Filter>().Where(f => f.EnglishName == sourceView.Filter.EnglishName && f.Type == sourceView.Filter.Type).FirstOrDefault();

					// filters not match in Russian and Ukranian - need to match work_incomplete differently
					if (filter == null && sourceView.Filter.EnglishName == "Work Incomplete")
						filter = Filters.Cast<Filter>().Where(f => f.Name == Lang.ValueForKey("kFilter_Work_Incomplete") && f.Type == sourceView.Filter.Type).FirstOrDefault();

					if (filter != null)
					{
						destView.Filter = filter;
						destView.FilterName = filter.Name;
					}
				}
			}

			// Table
			if (sourceView.Table != null)
			{
				// Source table names are converted to their display form before matching, because
				// local tables are compared by Name together with ResourceFlag.
				string sourceTableName = Lang.GetTableDisplayName(sourceView.Table);
				destView.Table = Tables.Cast<Table>().Where(t => t.Name == sourceTableName && t.ResourceFlag == sourceView.Table.ResourceFlag).FirstOrDefault();
			}

			// Entry by default
			if (destView.Table == null)
			{
				// If no table matched, the localized Entry table is used. ResourceFlag must equal
				// whether the view lists resources (ItemsType RESOURCE), so resource views get the
				// resource Entry table and task views the task one.
				destView.Table = Tables.Cast<Table>().Where(t => t.Name == Lang.ValueForKey("kTable_Entry") && t.ResourceFlag == (destView.ItemsType == ClassType.RESOURCE)).FirstOrDefault();
			}

			destView.TableName = destView.Table.Name;

			if (destView.ScreenType == ScreenTypes.TIMELINE)
			{
				var sourceTimeline = sourceView.TimelineViewDataMpp;
				destView.TimelineViewDataMpp = sourceTimeline;

				// Timescale is assigned after SetTimelineTimescale runs, so the source's Timescale
				// object is what destView ends up holding.
				destView.SetTimelineTimescale(sourceView.TimelineTimescaleZoomLevel);
				destView.Timescale = sourceView.Timescale;
			}
		}

		/// <summary>
		/// Copies a table definition into this file. The table is matched by display name and
		/// ResourceFlag, and is created and registered through addTable if no match exists. Tables
		/// with no columns, and a null source, are ignored.
		/// </summary>
		private void ImportTableData(Table sourceTable)
		{
			if (sourceTable == null || sourceTable.Columns.Count == 0)
				return;

			List<Table> tables = Tables.Cast<Table>().ToList();
			Table destTable = tables.Where(t => Lang.GetTableDisplayName(sourceTable) == t.Name && sourceTable.ResourceFlag == t.ResourceFlag).FirstOrDefault();
			if (destTable == null)
			{
				// create a clone of sourceTable, including Name and FullName
				destTable = new Table();
				addTable(destTable);
				// Name and FullName are set only on newly created tables. An existing matched
				// table keeps its localized name, and only the properties below are overwritten.
				destTable.Name = destTable.FullName = sourceTable.Name;
				destTable.ResourceFlag = sourceTable.ResourceFlag;
			}

			// replace all other properties
			destTable.ID = sourceTable.ID;
			destTable.AutoAdjust = sourceTable.AutoAdjust;
			destTable.DateFormat = sourceTable.DateFormat;
			destTable.LockFirstColumn = sourceTable.LockFirstColumn;
			destTable.RowHeight = sourceTable.RowHeight;
			destTable.ShowInMenu = sourceTable.ShowInMenu;
			// A new ArrayList with the same column objects, so adding or removing columns in one
			// table does not change the other's list.
			destTable.Columns = new ArrayList(sourceTable.Columns);
		}

        #region Resources
        /// <summary>
        /// Registers res under its name in AllResourcesMerged. It returns the new merged wrapper,
        /// or null when res was folded into an existing one. Folding happens when the names match,
        /// the emails are equal, and either isNew is set or the resource types are equal. Otherwise
        /// a name clash is resolved by appending a number, e.g. "Ann" taken gives "Ann1", or "Ann2"
        /// if "Ann1" is also taken. In every case res ends up with ID and UniqueID equal to its
        /// merged wrapper's ID.
        /// </summary>
        internal Resource MergeResource(Resource res, bool isNew = false)
        {
			// Fix: exception Key Not Found - _assignments.Resource_Name must not be null
			string name = string.IsNullOrWhiteSpace(res.Name) ? string.Empty : res.Name;
			res.Name = name;
            if (AllResourcesMerged.ContainsKey(res.Name))
            {
                Resource exist = AllResourcesMerged[res.Name];
                if ((isNew || exist.Type.ResourceType == res.Type.ResourceType)
                    && exist.EmailAddress == res.EmailAddress)
                {
					if (isNew)
						res.StandardRate = exist.StandardRate;
                    exist.Children.Add(res);
                    res.UniqueID = res.ID = exist.ID;
                    return null;
                }
                else
                {
                    int suffix = 1;
                    do
                    {
                        res.Name = name + suffix;
                        ++suffix;

                    } while (AllResourcesMerged.ContainsKey(res.Name));
                }
            }


            // The wrapper copies the calendar, name, email, created date, type and ECF of its
            // first child. The flag passed as the second constructor argument and Schedule(false)
            // are the same ones MergePool uses for its new merged resources.
            Resource merged = new Resource(this, true);
            merged.InitFields();
            merged.Schedule(false);
            merged.ResourceCalendar = res.ResourceCalendar;
            merged.Name = res.Name;
            merged.EmailAddress = res.EmailAddress;
            merged.Created.Date = res.Created.Date;
            merged.CollapsedInResourceUsage = res.CollapsedInResourceUsage;
            merged.Type.ResourceType = res.Type.ResourceType;
            merged.Assignment = new MPPBool(this, false);
            merged.ECF = res.ECF;

            merged.Children.Add(res);
            AllResourcesMerged.Add(res.Name, merged);

			
            // The ID equals the dictionary count after the add, so the third distinct name merged
            // gets ID 3. MergePool continues the sequence from this value with ++ResourceMergeID.
            ResourceMergeID = AllResourcesMerged.Count;
            merged.ID = merged.UniqueID = ResourceMergeID;

			// save actual ID for timeline
			merged.originalUniqueId = res.UniqueID;

			// switch child resource to use the merged ID
			res.UniqueID = res.ID = merged.ID;

			return merged;
        }

        /// <summary>
        /// Each resource goes through MergeResource with isNew false, so duplicate names fold only
        /// when both the type and the email match.
        /// </summary>
        public void MergeAllResources(ArrayList resources)
        {
            foreach (Resource res in resources)
            {
                MergeResource(res, false);
            }
        }

        /// <summary>
        /// Applies selected pool rows to the merged resources. In export mode it only writes the
        /// row's email onto the merged resource with the same name. Otherwise it matches rows by
        /// email first and then by name, renaming resources that stand in the way, and creates a
        /// new merged resource for each row that matches neither. Rows that are unselected or have
        /// no name or email are ignored in both modes.
        /// </summary>
        public void MergePool(List<PoolResource> pool, bool export = false)
        {
			// Only for Exporting the file
			if (export)
			{
				foreach (var row in pool)
				{
					if (!row.Selected || String.IsNullOrEmpty(row.Name) || String.IsNullOrEmpty(row.Email))
						continue;

					// Only update resource with Email Address
					if (AllResourcesMerged.ContainsKey(row.Name))
					{
						Resource res = AllResourcesMerged[row.Name];
						res.SetField((int)FieldConstants.RES_EMAIL, row.Email);
					}
				}
				return;
			}


			// Merge Pooled Resources with Merged Resources...
			var emails = new SortedDictionary<string, Resource>();
			// Builds an email index over the merged resources. When two resources share an email,
			// the one reached later in the dictionary's enumeration has its email cleared, so each
			// email maps to a single resource.
			foreach (Resource res in AllResourcesMerged.Values)
			{
				if (String.IsNullOrEmpty(res.EmailAddress))
					continue;

				if (emails.ContainsKey(res.EmailAddress))
				{
					// Duplicate email addresses not allowed!
					res.EmailAddress = String.Empty;
				}
				else
					emails.Add(res.EmailAddress, res);
			}


			foreach (var row in pool)
			{
				if (!row.Selected || String.IsNullOrEmpty(row.Name))
					continue;

				// Only merge resource with Email Address
				if (String.IsNullOrEmpty(row.Email))
					continue;


				Resource res;
				string newName;
				Resource other;
				// Case 1: a merged resource already has this email. If it is a work resource, it
				// takes the row's name, and any other resource already using that name is renamed
				// to the next free numbered name first. The row is then finished.
				if (emails.ContainsKey(row.Email))
				{
					// Merge Email from ZRA file into this MPP merged resource with same email
					res = emails[row.Email];

					// Only Work!
					if (res.IsWork())
					{
						if (res.Name != row.Name)
						{
							if (AllResourcesMerged.ContainsKey(row.Name))
							{
								// Note: SetField(Name) already checks for duplicate fields when changing a resource name
								newName = GetNextResourceName(row.Name);
								other = AllResourcesMerged[row.Name];
								other.SetField((int)FieldConstants.RES_NAME, newName);
							}

							res.SetField((int)FieldConstants.RES_NAME, row.Name);
						}
						res.SetLocalResource();
						continue;
					}
					else
					{
						// A non-work resource loses the matching email and is dropped from the
						// index. The row then carries on to the name match below as if no email
						// had matched.
						res.SetField((int)FieldConstants.RES_EMAIL, String.Empty);
						emails.Remove(row.Email);
					}
				}


				// Case 2: the name matches. A non-work resource is renamed out of the way and the
				// row falls through to create a new resource. A work resource keeps its name and
				// takes the row's email if it differs.
				if (AllResourcesMerged.ContainsKey(row.Name))
				{
					// Update corresponding ZRA pool resource name
					res = AllResourcesMerged[row.Name];

					// Rename named resource and save new resource email address below...
					if (!res.IsWork())
					{
						newName = GetNextResourceName(row.Name);
						res.SetField((int)FieldConstants.RES_NAME, newName);
					}

					// Only Work - set and verify email
					else
					{
						// Store changed email (this overrides propagation above) only when different
						if (res.EmailAddress != row.Email)
							res.SetField((int)FieldConstants.RES_EMAIL, row.Email);
						//** No need to propagate name, as name has correct value and all emails are valid and not duplicate

						res.SetLocalResource();
						continue;
					}
				}

				// New Merged Resource
				res = new Resource(this, true);
				res.Name = row.Name;
				res.InitFields();
				res.Schedule(false);
				// Initials are taken from the first character of the name, which the checks above
				// guarantee is not empty.
				res.Initials = row.Name.Substring(0, 1);
				res.EmailAddress = row.Email;
				res.Assignment = new MPPBool(this, false);
				// The pre-increment continues the ID sequence that MergeResource left in
				// ResourceMergeID.
				res.ID = res.UniqueID = ++ResourceMergeID;

				AllResourcesMerged.Add(res.Name, res);
				res.SetLocalResource();
			}
        }

		public enum MergePoolCheckResult { OK, Empty, Format, Duplicate};

		/// <summary>
		/// Scans selected rows in order and stops at the first problem. Each row is checked for an
		/// empty name or email, then an invalid email format (export only), then an email already
		/// seen, then a name already seen. The first failure found is returned, and OK is returned
		/// if there is no failure or no selected row.
		/// </summary>
		public MergePoolCheckResult MergePoolCheck(List<PoolResource> pool, bool export)
		{
			// Export ZRA File - Check selected entries for Empty (Name/Email) or duplicate (Name/Email)
			MergePoolCheckResult chk = MergePoolCheckResult.OK;
			var emails = new SortedDictionary<string, PoolResource>();
			var names = new SortedDictionary<string, PoolResource>();
			foreach (var row in pool)
			{
				if (!row.Selected)
					continue;

				// Empty Name/Email
				if (String.IsNullOrEmpty(row.Name) || String.IsNullOrEmpty(row.Email))
				{
					chk = MergePoolCheckResult.Empty;
					break;
				}

				// Export only - Email format check
				if (export)
				{
					if (!IsEmailValid(row.Email))
					{
						chk = MergePoolCheckResult.Format;
						break;
					}
				}

				// Duplicate Emails
				if (emails.ContainsKey(row.Email))
				{
					chk = MergePoolCheckResult.Duplicate;
					break;
				}
				// The email is recorded before the name check, so a row with a new email but a
				// repeated name still reports Duplicate.
				emails.Add(row.Email, row);

				// Duplicate Names
				if (names.ContainsKey(row.Name))
				{
					chk = MergePoolCheckResult.Duplicate;
					break;
				}
				names.Add(row.Name, row);
			}
			return chk;
		}

		private bool IsEmailValid(string email)
		{
			if (String.IsNullOrWhiteSpace(email))
				return false;

			// opening MPP files may have an Email attribute without a domain suffix

			var at = email.IndexOf("@");
			var dot = email.LastIndexOf(".");
			// Requires an @ followed somewhere later by a .
			if (at == -1 || dot == -1 || at > dot)
				return false;

			return true;
		}

		/// <summary>
		/// Builds the same deduplicated email index as MergePool, clearing repeated emails on the
		/// merged resources. A row is then deselected only when its email belongs to a work
		/// resource with exactly the row's name, meaning the pool entry is already present. Every
		/// other row is selected.
		/// </summary>
		public void MergePoolSelect(List<PoolResource> pool)
		{
			// Merge selected pool resources
			var emails = new SortedDictionary<string, Resource>();
			foreach (Resource res in AllResourcesMerged.Values)
			{
				if (String.IsNullOrEmpty(res.EmailAddress))
					continue;

				if (emails.ContainsKey(res.EmailAddress))
				{
					// Duplicate email addresses not allowed!
					res.EmailAddress = String.Empty;
				}
				else
					emails.Add(res.EmailAddress, res);
			}
			foreach (var row in pool)
				row.Selected = !(emails.ContainsKey(row.Email) && row.Name == emails[row.Email].Name && emails[row.Email].IsWork());
		}


		/// <summary>
		/// Lists work resources that are not yet in pool, matched by name. A resource with no email
		/// is always listed with an empty email. One with an email is listed only if no pool row
		/// already uses that email. Each new entry is built with true as its third argument.
		/// </summary>
		public List<PoolResource> MergePoolExport(List<PoolResource> pool)
		{
			var exports = new List<PoolResource>();

			if (AllResourcesMerged != null)
			{
				foreach (var res in AllResourcesMerged.Values)
				{
					if (!res.IsWork())
						continue;

					// Ignore resources already in pool...
					if (pool.Any(r => r.Name == res.Name))
						continue;

					// Empty emails (no duplicate) are just added, non-duplicate added, duplicates ignored...
					if (String.IsNullOrEmpty(res.EmailAddress))
						exports.Add(new PoolResource(res.Name, String.Empty, true));
					else if (!pool.Any(r => r.Email == res.EmailAddress))
						exports.Add(new PoolResource(res.Name, res.EmailAddress, true));
				}
			}
			return exports;
		}

		/// <summary>
		/// Finds the first free numbered name by appending 1, 2, … to name until AllResourcesMerged
		/// has no such key. For example, "Bob" with "Bob1" taken gives "Bob2".
		/// </summary>
		private string GetNextResourceName(string name)
		{
			int suffix = 1;
			string res;
			do
			{
				res = name + suffix;
				++suffix;

			} while (AllResourcesMerged.ContainsKey(res));
			return res;
		}

        /// <summary>
        /// Replacement for MPXJ.AllResources.ToArrayList()
        /// </summary>
        /// <returns>Resource List with no repeats</returns>
        public ArrayList GetAllResources()
        {
            // Returns the merged wrappers once merging has created the dictionary. Otherwise it
            // returns this file's own resource list.
            return AllResourcesMerged != null ?
                new ArrayList(AllResourcesMerged.Values) :
                new ArrayList(AllResources);
        }

        /// <summary>
        /// Replacement for MPXJ.AllResourceAssignments.ToArrayList()
        /// </summary>
        /// <returns>ResourceAssignment List with no repeats</returns>
        public List<ResourceAssignment> GetAllAssignments()
        {
            // Assignments from this file come first, followed by each loaded subproject's file in
            // the order GetAllTasks reaches their subproject tasks.
            List<ResourceAssignment> assignments = new List<ResourceAssignment>();
            List<MPPFile> files = GetAllSubprojects().Select(s => s.subFile).ToList();
            files.Insert(0, this);
            foreach (var file in files)
                assignments.AddRange(file.AllResourceAssignments.Cast<ResourceAssignment>().ToList());

            return assignments;
        }

        public Resource GetNewUnassigned()
        {
            Resource unassigned = new Resource(this, true);
            unassigned.UniqueID = 0;
            unassigned.CollapsedInResourceUsage = UnassignedCollapsed;
            return unassigned;
        }

        /// <summary>
        /// Gets a List of all the resourceAssignments with no resource.
        /// </summary>
        /// <returns>List<ResourceAssignment> of all the resourceAssignments with no resource</returns>
        public List<ResourceAssignment> GetAllUnassigned()
        {
            var list = GetAllAssignments();
            return list.Where(ra => ra.Resource == null).ToList();
        }

        /// <summary>
        /// Gets a List of all the resourceAssignments with no resource.
        /// </summary>
        /// <returns>List<ResourceAssignment> of all the resourceAssignments with no resource</returns>
        public List<ResourceAssignment> GetAllUnassignedActiveOnly()
        {
            var list = GetAllAssignments();
            // A task whose Active value is null counts as active, so only tasks explicitly marked
            // inactive are left out.
            return list.Where(ra => ra.Resource == null && (ra.Task.Active == null || ra.Task.Active.Bool)).ToList();
        }

        /// <summary>
        /// Gets a List of tasks with no assigned resource.
        /// </summary>
        /// <returns>List<ResourceAssignment> of all the tasks with no assigneds resource</returns>
        public List<Task> GetAllUnassignedTasks()
        {
            return GetAllUnassigned().Select(ra => ra.Task).ToList();
        }

        public List<Task> GetAllUnassignedTasksActiveOnly()
        {
            return GetAllUnassignedActiveOnly().Select(ra => ra.Task).ToList();
        }

        /// <summary>
        /// Gets a list of subproject info not including nulls, and not including containing file.
        /// </summary>
        /// <returns></returns>
        public List<SubprojectInfo> GetAllSubprojects()
        {
            return GetSubprojects(GetAllTasks());
        }

        /// <summary>
        /// Gets a subset of subproject info not including nulls, and not including containing file.
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public List<SubprojectInfo> GetSubprojects(ArrayList tasks)
        {
            // Subproject tasks appear in the order of the task list given. Entries with no
            // SubPrjInfo, or with no loaded subFile, are dropped.
            return tasks.Select(t => ((Task)t).SubPrjInfo).Where(s => s != null && s.subFile != null).ToList();
        }

        /// <summary>
        /// replacement for MPXJ.AllTasks.ToArrayList()
        /// </summary>
        /// <returns></returns>
        public ArrayList GetAllTasks()
        {
            // Flattens this file's tasks and, through ProcessTask, the tasks of every loaded
            // subproject. Each subproject's tasks are placed directly after the task that holds
            // it, at every depth.
            ArrayList list = new ArrayList();
            //Project informacion on visibleId 0 is not included into all tasks using visible ids.
            //It only appears on all tasks using id's, this messes rendering on Timeline view, until we find out why.
            foreach (var task in AllTasks)
            {
                ProcessTask((Task)task, ref list);
            }
            return list;
        }
        #endregion

		/// <summary>
		/// Resolves problem with Timeline subtask row selection marker (blue rectangle at the row's left edge)
		/// Apparently, MPPFile of the parent project doesn't share GetAllTasks with them...
		/// In the rest of the views, parent project GetAllTasks returns all Tasks "manually", recursively enumerating their subprojects
		/// Since is not possible to override the methods on AllTasks (collection) or GetAllTasks... use GetVisibleTask just for the timeline...
		/// So this function is used only on CurrentTaskIndex...
		/// 
		/// </summary>
		/// <param name="uniqueId"></param>
		/// <returns></returns>
		public Task GetVisibleTask(int uniqueId)
		{
			// Searches the flattened task list, subproject tasks included, for the first task with
			// this VisibleUniqueID, and returns null if there is none.
			return GetAllTasks().Cast<Task>().Where(t => t.VisibleUniqueID == uniqueId).FirstOrDefault();
		}

		public Resource GetVisibleResource(int uniqueId)
		{
			Resource returnValue = null;
			// With merging on, the ID is looked up among the merged wrappers by UniqueID.
			// Otherwise the lookup is delegated to getResourceByID.
			if (_MergeResources)
			{
				returnValue = GetAllResources().Cast<Resource>().Where(r => r.UniqueID == uniqueId).FirstOrDefault();
			}
			else {
				returnValue = getResourceByID(uniqueId);
			}

			return returnValue;
		}

        public Resource GetResource(string email)
		{
			// Returns the first resource whose email equals the argument, searching merged
			// wrappers when they exist.
			return GetAllResources().Cast<Resource>().Where(r => r.EmailAddress == email).FirstOrDefault();
		}

        /// <summary>
        /// If a resource with this email already exists, only its name is updated and it is
        /// returned. Otherwise a new raw resource is added to AllResources, taking its UniqueID and
        /// ID from ResourceUniqueID and ResourceID. When merging is on, the merged wrapper is
        /// returned instead of the raw resource.
        /// </summary>
        public Resource AddResource(string email, string name)
        {
            Resource res = GetResource(email);
            if (res != null)
            {
                res.SetField((int)FieldConstants.RES_NAME, name);
                return res;
            }

            res = new Resource();
            res.ParentFile = this;
            res.Name = name;
            res.UniqueID = ResourceUniqueID;
            res.InitFields();
            res.Schedule(true);
            // The calendar's ID is set to match its UniqueID, once Schedule(true) has prepared the
            // calendar.
            res.ResourceCalendar.ID = res.ResourceCalendar.UniqueID;
            res.Created = new MPPDate(this, DateTime.Now);
            res.ID = ResourceID;
            res.EmailAddress = email;

            AllResources.Add(res);

            if (_MergeResources)
            {
                // MergeResource gives the raw resource the merged ID. Calculate then runs on the
                // wrapper, and the wrapper takes the new resource's calendar.
                Resource merged = MergeResource(res);
                merged.Calculate();
                merged.ResourceCalendar = res.ResourceCalendar;
                return merged;
            }
            return res;
        }

        /// <summary>
        /// Removes the resource with this email. Every resource with an ID at or above the deleted
        /// one moves down by one, and UniqueID is reset to ID on every resource and its children.
        /// For example, deleting ID 3 from IDs 1–5 turns 4 into 3 and 5 into 4. The deleted
        /// resource itself, still in the list, also moves down.
        /// </summary>
        public void DeleteResource(string email)
        {
            Resource res = GetResource(email);
            if (res == null) return;

            m_resourceID--; // Begin == -1
            res.ClearFields();
            int deletedID = res.ID;
            foreach (Resource other in GetAllResources())
            {
                if (other.ID >= deletedID)
                {
                    other.ID--;
                }

                other.UniqueID = other.ID;
                foreach (Resource child in other.Children)
                {
                    child.UniqueID = child.ID = other.ID;
                }
            } 

            if (_MergeResources)
            {
                // In merge mode the wrapper is removed by name, and each raw child is removed from
                // the AllResources of its own file (m_file), which may be a subproject.
                AllResourcesMerged.Remove(res.Name);
                ResourceMergeID--; // Begin == -1
                foreach (Resource child in res.Children)// Probably only one
                {
                    child.m_file.AllResources.Remove(child);
                    child.ClearFields();
                }
            }
            else
            {
                AllResources.Remove(res);
            }
        }

        /// <summary>
        /// Appends task and then, depth-first, the tasks of its loaded subproject. The subproject's
        /// task with UniqueID 0 is left out, so each nested file adds only its real tasks.
        /// </summary>
        private void ProcessTask(Task task, ref ArrayList list)
        {
            list.Add(task);
            if (task.IsSubprojectLoaded)
            {
                if (task.SubPrjInfo.subFile != null)
                {
                    foreach (Task child in task.SubPrjInfo.subFile.AllTasks)
                    {
                        if (child.UniqueID != 0)
                            ProcessTask(child, ref list);
                    }
                }
            }

        }

        #region TASK

        internal void RefreshPredecessorsSuccessorsGraphs()
        {
            // The first entry of AllTasks is skipped, and both graphs are built from the remaining
            // tasks.
            List<Task> visTasks = AllTasks.Cast<Task>().Skip(1).ToList();
            PredecessorsTasksGraph = TasksGraph.ConstructPrecedenceGraph(visTasks);
            SuccessorsTasksGraph = TasksGraph.ConstructSuccesorsGraph(visTasks);
        }

        internal void ResetIDs()
        {
            // The counter is reset before TaskID is read for each task, so ID and VisibleID are
            // renumbered from the start in list order.
            m_taskID = -1; // Begin == -1
            foreach (Task task in AllTasks)
            {
                task.ID = task.VisibleID = TaskID; 
            }
        }

        internal void ResetResourceIDs()
        {
            m_resourceID = 0;
            foreach (Resource res in AllResources)
            {
                // The merged wrapper with the same name takes the raw resource's new ID. If
                // several raw resources share a name, the last one's ID is kept.
                res.ID = ResourceID;
                if (AllResourcesMerged != null)
                {
                    if (AllResourcesMerged.ContainsKey(res.Name))
                    {
                        Resource merged = AllResourcesMerged[res.Name];
                        merged.ID = res.ID;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the outline structure in three passes, and the order matters. Pass one clears
        /// every ChildTasks list, so pass two can refill it from ParentTask without duplicates.
        /// Pass three then sets Summary and WBS codes from the finished child lists.
        /// </summary>
        public void ResetWBS()
        {
            int parentOutlineLevel = 0;
            foreach (Task task in AllTasks)
            {
                task.ChildTasks.Clear();
                if (!task.IsNull)
                {
                    // OutlineLevelMax is the larger of a task's own level and one deeper than the
                    // previous non-null task. For example, a level-1 task that follows a level-2
                    // task gets 3.
                    task.OutlineLevelMax = Math.Max(task.OutlineLevel, parentOutlineLevel);
                    parentOutlineLevel = task.OutlineLevel + 1;
                }
            }

            foreach (Task task in AllTasks)
            {
                if (task.ParentTask != null)
                    task.ParentTask.ChildTasks.Add(task);
            }

            foreach (Task task in AllTasks)
            {
                // The project task (UniqueID 0) is always a summary, and so is any other task with
                // at least one child.
                task.Summary.Bool = task.UniqueID == 0 || task.ChildTasks.Count > 0;
                task.SetWBSCode(task.WBS, false);
            }
        }

        internal void UpdateWBSCode()
        {
            foreach (Task task in AllTasks)
            {
                task.UpdateWBSCode();
            }
        }

        #endregion

        #region STYLES

        /// <summary>
        /// Maps a bar type from one style list to another through the style name. It takes the name
        /// of the first source bar with sourceType, then returns the Bar_Type of the first
        /// destination bar with that name, or -1 if none. If no source bar matches, the name stays
        /// empty and only a destination bar with an empty Style_Name would match.
        /// </summary>
        private int GetBarType(int sourceType, ArrayList sourceStyles, ArrayList destStyles)
        {
            int returnValue = -1;

            string styleName = "";
            foreach (BarStyleGanttChart bar in sourceStyles)
            {
                if (bar.Bar_Type == sourceType)
                {
                    styleName = bar.Style_Name;
                    break;
                }
            }

            foreach (BarStyleGanttChart bar in destStyles)
            {
                if (bar.Style_Name == styleName)
                {
                    returnValue = bar.Bar_Type;
                    break;
                }
            }

            return returnValue;
        }

        #endregion

        #region FILE
        public void SetProjectName(string fileName, bool updateProjectTask = false)
        {
            // The assignment inside the call argument also stores the path in mFileName.
            Project = GetProjectFromPath(mFileName = fileName);

            // Removes the extensions anywhere in the string, and the matching is case sensitive.
            // ".xlsx" is replaced before ".xls", so "Plan.xlsx" becomes "Plan", while "Plan.MPP"
            // keeps its extension. The text after the last backslash is then kept, so
            // "C:\\work\\Plan.mpp" gives "Plan".
            string projectName = fileName.Replace(".mpp", "").Replace(".xml", "").Replace(".xlsx", "").Replace(".xls", "");
            if (projectName.Contains("\\"))
                projectName = projectName.Substring(projectName.LastIndexOf("\\") + 1);
            Task t = getTaskByUniqueID(0);

            this.ProjectHeader.ProjectTab = t.Name;
            // The project task is renamed only when it still has the name "Project1" or when the
            // caller asks for it. Otherwise ProjectTab just mirrors the current task name.
            if (this.ProjectHeader.ProjectTab == "Project1" | updateProjectTask) 
            {
                t.Name = this.ProjectHeader.ProjectTab = projectName;
            }
        }

        public void ResetFS()
        {
            // A new MPPFile with the same Lang is created, and its fs is taken over by this file.
            formatFile = new MPPFile(this.Lang); 
            fs = formatFile.fs;
        }

		private void InitializeCustomGanttPlaceholders()
		{
			// Clearing first means repeated calls leave exactly the five placeholders added below,
			// each with a fixed Id, name offset, deleted-flag offset and Guid.
			customGanttPlaceholders.Clear();

			// Start Milestone
			customGanttPlaceholders.Add(new CustomGanttPlaceholder() { Id = 38, NameOffset = 5110, DeletedFlagOffset = 386,
				Guid = new Guid("{64973389-d36c-e911-8cb7-5cf3708ac191}") });

			// Finish Milestone
			customGanttPlaceholders.Add(new CustomGanttPlaceholder() { Id = 40, NameOffset = 5386, DeletedFlagOffset = 406,
				Guid = new Guid("{65973389-d36c-e911-8cb7-5cf3708ac191}") });

			// Bar Start Value List
			customGanttPlaceholders.Add(new CustomGanttPlaceholder() { Id = 42, NameOffset = 5662, DeletedFlagOffset = 426,
				Guid = new Guid("{66973389-d36c-e911-8cb7-5cf3708ac191}") });

			// Bar End Value List
			customGanttPlaceholders.Add(new CustomGanttPlaceholder() { Id = 44, NameOffset = 5938, DeletedFlagOffset = 446,
				Guid = new Guid("{67973389-d36c-e911-8cb7-5cf3708ac191}") });

			// Bar Subprojects - show only on some tasks
			customGanttPlaceholders.Add(new CustomGanttPlaceholder() { Id = 46, NameOffset = 6214, DeletedFlagOffset = 466,
				Guid = new Guid("{68973389-d36c-e911-8cb7-5cf3708ac191}") });
		}



        #endregion


    }
}
