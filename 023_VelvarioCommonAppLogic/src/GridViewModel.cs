/*
 * Builds the display model for a project grid from an MPP file's active view, and exposes commands
 * that change which rows it shows. GenerateViewModelPackage first rebuilds the expand/collapse map
 * `isItemCollapsed` and decides the visible rows: tasks, resources, their assignments and an
 * optional "Unassigned" resource. It then builds a header row and one cell per column for each
 * visible row, carrying text, colors, indicator images, editability, outline and collapse flags.
 * The collapse methods change Task.Collapsed and the map, which outlive each call; their effect
 * shows only in the next package. setColumnWidth and showOutlineLevel act on the last package, so
 * a generate call must come first.
 */
using Velvario.CommonAppLogic.Useful;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Velvario.CommonAppLogic {
	public class GridViewModel : IViewModel {
		/// <summary>
		/// Handed to GridColumnCollection when the columns are built.
		/// </summary>
		public Table customTable = null;
		/// <summary>
		/// Set on every generate call; showOutlineLevel and ShowAllLevels read it, so they need a
		/// prior call.
		/// </summary>
		private MPPFile mppFile;
		// Holds items visible in the grid
		public List<object> visibleRows;
		// Holds collapsed / expanded state of task or resource
		public Dictionary<object, bool> isItemCollapsed;
		/// <summary>
		/// Created on demand for resource screens and set back to null when the filter rejects it
		/// or no unassigned assignments exist. Keeping the same object across calls keeps it as a
		/// stable key in `isItemCollapsed`, so its collapse state survives regeneration.
		/// </summary>
		public Resource unassignedResource = null;
		/// <summary>
		/// Cleared as soon as a non-task view is generated; nothing in this class sets it back to
		/// true.
		/// </summary>
		public bool showTaskOutine = true;

		/// <summary>
		/// Last package returned; setColumnWidth and showOutlineLevel work on it.
		/// </summary>
		private GridViewModelPackage latestPackage;

		private DateTime start;

		public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile) {
			// True only when the collapse map is created in this call, in which case every entry
			// starts expanded (false).
			bool newList = false;
			start = DateTime.Now;
			GridViewModelPackage package = new GridViewModelPackage();
			this.mppFile = mppFile;
			if (mppFile.ActiveViewData.ItemsType != ValdeTra.Mpp.ClassType.MPP_TASK) {
				showTaskOutine = false;
			}
			// create Collapse/Expand hashmap; by default all tasks and resources are expanded
			if (isItemCollapsed == null) {
				// The map exists only for TASK and RESOURCE screens; the unguarded map lookups
				// later in this method run only on those screens.
				if (mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK || mppFile.ActiveViewData.ScreenType == ScreenTypes.RESOURCE) {
					isItemCollapsed = new Dictionary<object, bool>();
					newList = true;
				}
			}

			// Ensure that tasks and resources will show up correctly on Resource Allocation view.
			if (mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK || mppFile.ActiveViewData.ScreenType == ScreenTypes.RESOURCE) {
				// Remove tasks that do not have resources.
				if (mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK) {
					// Rebuilds the map from scratch. Only tasks with at least one assignment that
					// has a Resource get an entry; tasks that lost all such assignments drop out.
					// A task seen before keeps its state and a new one starts expanded, e.g. task
					// A stored as true stays true, new task B gets false. The break stops at the
					// first real assignment because one entry per task is enough.
					Dictionary<object, bool> newTaskList = new Dictionary<object, bool>();
					foreach (Task t in mppFile.AllTasks) {
						if (t.ResourceAssignments != null && t.ResourceAssignments.Count > 0) {
							foreach (ResourceAssignment ra in t.ResourceAssignments) {
								// check for an assignment where RaSource&RA_INFO are missing
								if (ra.Resource != null) {
									if (newList) {
										newTaskList[t] = false;
										break;
									} else {
										if (!this.isItemCollapsed.ContainsKey(t)) {
											newTaskList[t] = false;
											break;
										} else {
											newTaskList[t] = this.isItemCollapsed[t];
											break;
										}
									}
								}
							}
						}
					}
					this.isItemCollapsed = newTaskList;
				}
				// Handle Resources/Resource Assignments (Create an 'unassigned' resource if needed)
				else {
					// Built once and reused, so later calls find its earlier collapse state.
					if (unassignedResource == null) {
						unassignedResource = new Resource(mppFile, true);
						unassignedResource.Name = "Unassigned";
					}

					Dictionary<object, bool> newResourceList = new Dictionary<object, bool>();

					// The unassigned row is offered only if the active filter accepts it.
					if (mppFile.ActiveViewData.Filter.Passes(unassignedResource)) {
						bool unassignedResourcesPresent = false;
						// Looks for any assignment with no Resource whose task UniqueID is not 0.
						// Finding one is enough to show the unassigned row, so the loop stops
						// there.
						for (int i = 0; i < mppFile.AllResourceAssignments.Count; ++i) {
							ResourceAssignment ra = (ResourceAssignment)mppFile.AllResourceAssignments[i];
							if (ra.Resource == null && ra.Task.UniqueID != 0) {
								this.isItemCollapsed[ra.Task] = false;
								unassignedResourcesPresent = true;
								break;
							}
						}
						// Same keep-or-default rule as for tasks: reuse the stored state for the
						// unassigned resource, else start expanded.
						if (unassignedResourcesPresent) {
							if (newList) {
								newResourceList[unassignedResource] = false;
							} else {
								if (!this.isItemCollapsed.ContainsKey(unassignedResource)) {
									newResourceList[unassignedResource] = false;
								} else {
									newResourceList[unassignedResource] = this.isItemCollapsed[unassignedResource];
								}
							}
						} else {
							unassignedResource = null;
						}
					} else {
						unassignedResource = null;
					}

					// Every resource in the file gets an entry, whether or not it has assignments;
					// known resources keep their state and new ones start expanded.
					for (int i = 0; i < mppFile.AllResources.Count; ++i) {
						Resource r = (Resource)mppFile.AllResources[i];
						if (!newList) {
							if (!isItemCollapsed.ContainsKey(r)) {   // this is a new resource
								newResourceList[r] = false;
							} else {
								newResourceList[r] = isItemCollapsed[r];
							}
						} else {
							newResourceList[r] = false;
						}
					}
					// On resource screens the new map holds only resources, so any task entries
					// from a previous task screen are discarded.
					this.isItemCollapsed = newResourceList;
				}
			}

			// Rebuilt on every call; the row order here is also the row order of package.grid.
			visibleRows = new List<object>();

			// The unassigned section is added before the view's own items, so it is always the top
			// rows.
			if (mppFile.ActiveViewData.ScreenType == ScreenTypes.RESOURCE) {
				// Handle the unassigned resources section
				if (unassignedResource != null && mppFile.ActiveViewData.Filter.Passes(unassignedResource)) {
					this.visibleRows.Add(unassignedResource);     // the resource is always visible
					// The entry exists because the block above always adds one whenever
					// unassignedResource stays non-null.
					if (!this.isItemCollapsed[unassignedResource]) {
						// Add all the unassigned resource assignments to the list
						ArrayList raList = new ArrayList();
						// Same selection rule as the earlier scan (no Resource, task UniqueID not
						// 0), now collecting all matches rather than stopping at the first.
						for (int i = 0; i < mppFile.AllResourceAssignments.Count; ++i) {
							ResourceAssignment ra = (ResourceAssignment)mppFile.AllResourceAssignments[i];
							if (ra.Resource == null && ra.Task.UniqueID != 0) {
								raList.Add(ra);
							}
						}
						// We need resource sort functions for unassigned assignments.
						raList = new SortFunctions(ClassType.MPP_RESOURCE, mppFile).SortUnassignedAssignments(mppFile.ActiveViewData, raList);

						for (int i = 0; i < raList.Count; ++i) {
							ResourceAssignment ra = (ResourceAssignment)raList[i];
							this.visibleRows.Add(ra);
						}
					}
				}
			}

			// Row order follows ActiveViewData.AllItems; assignment rows are inserted right below
			// their owning task or resource.
			foreach (var item in mppFile.ActiveViewData.AllItems) {
				if (item is Task) {
					// A hidden task is skipped together with its assignment rows.
					if ((item as Task).IsHidden == false) {
						this.visibleRows.Add(item);

						// Assignment rows appear under a task only on the task screen, when it has
						// assignments, is not a collapsed summary task, and the map marks it
						// expanded. Example: a non-summary task mapped to false shows its
						// assignments; the same task mapped to true shows none.
						if (mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK && (item as Task).ResourceAssignments != null && (item as Task).ResourceAssignments.Count > 0 &&
							(!((bool)((item as Task).Summary)) || !((item as Task).Collapsed)) &&
							(this.isItemCollapsed.ContainsKey(item) && !this.isItemCollapsed[item])) {
							// Unlike the resource screen, task assignments use the sorted order,
							// and those without a Resource are left out.
							foreach (ResourceAssignment ra in (item as Task).ResourceAssignmentsSorted()) {
								if (ra.Resource != null) {
									this.visibleRows.Add(ra);
								}
							}
						}
					}
				} else // resource
				{
					// Every item that is not a Task is handled as a resource row.
					this.visibleRows.Add(item);

					// Assignments under a resource keep their stored order and need an expanded
					// map entry.
					if (mppFile.ActiveViewData.ScreenType == ScreenTypes.RESOURCE && (item as Resource).ResourceAssignments != null
						&& (item as Resource).ResourceAssignments.Count > 0 && this.isItemCollapsed.ContainsKey(item)
						&& !this.isItemCollapsed[item]) {
						foreach (ResourceAssignment ra in (item as Resource).ResourceAssignments) {
							if (ra.Resource != null)    // remove resource assignments with missing resources
							{
								this.visibleRows.Add(ra);
							}
						}
					}
				}
			}

			package.visibleItems = visibleRows;
			package.columnCollection = new GridColumnCollection(mppFile, mppFile.ActiveViewData, customTable);
			package.header = new List<GridViewModelPackage.GridCellViewModelPackage>();
			// One header height is shared by all header cells.
			int headerHeight = package.columnCollection.GetHeaderRow().Height;
			foreach (GridColumn column in package.columnCollection) {
				GridViewModelPackage.GridCellViewModelPackage cell = new GridViewModelPackage.GridCellViewModelPackage();
				cell.width = column.Width;
				cell.height = headerHeight;
				cell.textAlignment = column.TitleAlignment;
				cell.text = column.ColumnTitle;
				cell.wraps = column.TextWrapping;
				cell.mppItem = mppFile.ActiveViewData;
				// The header cell is checked with a null item, so editability depends only on
				// field, item type and screen.
				cell.isEditable = MPPFile.IsFieldEditable(mppFile.ActiveViewData.ItemsType, column.FieldType, null, mppFile.ActiveViewData.ScreenType, false);
				cell.fieldType = column.FieldType;
				// Resource views take the resource field type; every other item type uses the task
				// field type.
				cell.dataType = mppFile.ActiveViewData.ItemsType == ClassType.MPP_RESOURCE ? GetFieldType.Resource(column.FieldType) : GetFieldType.Task(column.FieldType);
				// Columns with field type 86 or 205 get a fixed header image.
				if (column.FieldType == 86 || column.FieldType == 205) {
					List<string> images = new List<string>();
					images.Add("indicators.gif");
					cell.images = images;
				}
				package.header.Add(cell);
			}
			package.grid = new List<List<GridViewModelPackage.GridCellViewModelPackage>>();

			// grid[i] corresponds to visibleRows[i], and each inner list has one cell per column,
			// in column order.
			for (int i = 0; i < visibleRows.Count; i++) {
				object row = visibleRows[i];
				List<GridViewModelPackage.GridCellViewModelPackage> thisrow = new List<GridViewModelPackage.GridCellViewModelPackage>();
				package.grid.Add(thisrow);
				foreach (GridColumn column in package.columnCollection) {
					GridViewModelPackage.GridCellViewModelPackage cell = new GridViewModelPackage.GridCellViewModelPackage {
						wraps = false
					};
					thisrow.Add(cell);
					cell.mppItem = row;
					cell.column = column;
					cell.width = column.Width;
					cell.height = GridColumnCollection.HeightPixelsForRow(row);
					// The last argument flags the first column, so its style can differ from the
					// others.
					cell.textStyle = TextStyles.GetStyle(mppFile.ActiveViewData, column, row, column == package.columnCollection[0]);

					// Falls back to white when the pattern is 0, when a non-RGB index is 16 or
					// outside 0..16, or when the value read as unsigned exceeds 33554432. A
					// negative value cast to uint becomes very large, e.g. -1 gives 4294967295, so
					// it also yields white. Example: pattern 2, colorRGB false, backColor 5 goes
					// to MPPColors.GetColor(5, false).
					MPPColor backColor = ((cell.textStyle.backPattern == 0) || ((cell.textStyle.backColor == 16) && (cell.textStyle.colorRGB == false)) || ((cell.textStyle.colorRGB == false) && ((cell.textStyle.backColor < 0) || (cell.textStyle.backColor > 16))) || ((uint)cell.textStyle.backColor > 33554432u)) ? MPPColor.White : MPPColors.GetColor(cell.textStyle.backColor, cell.textStyle.colorRGB);
					// An RGB color that resolves to pure black is also shown as white.
					if (backColor.R == 0 && backColor.G == 0 && backColor.B == 0 && cell.textStyle.colorRGB) {
						backColor = MPPColor.White;
					}
					cell.backgroundColor = backColor;
					cell.textColor = cell.textStyle.CellColor;

					// Uses the image-only overload; the tooltip variant is not used here.
					cell.images = getIndicators(column, row);
					cell.fieldType = column.FieldType;
					cell.textAlignment = column.DataAlignment;
					// Text and raw value are taken from the row's own type; assignments also need
					// the view's item type to pick the field.
					if (row is Task) {
						cell.text = ((Task)row).GetTaskFieldText(column.FieldType, this.mppFile.OptionsViewDate.Default, this.mppFile.Lang);
						cell.mppData = MPPFields.GetTaskPropertyValue(cell.fieldType, (Task)row);
					} else if (row is Resource) {
						cell.text = ((Resource)row).GetResourceFieldText(column.FieldType, this.mppFile.OptionsViewDate.Default, this.mppFile.Lang);
						cell.mppData = MPPFields.GetResourcePropertyValue(cell.fieldType, (Resource)row);
					} else if (row is ResourceAssignment) {
						cell.text = ((ResourceAssignment)row).GetAssignmentFieldText(column.FieldType, (ResourceAssignment)row, this.mppFile.ActiveViewData.ItemsType, this.mppFile.OptionsViewDate.Default, this.mppFile.Lang);
						cell.mppData = MPPFields.GetAssignmentPropertyValue(cell.fieldType, (ResourceAssignment)row, this.mppFile.ActiveViewData.ItemsType);
					}
					cell.dataType = GetFieldType.GetType(column.FieldType, mppFile.ActiveViewData.ItemsType, null);
					cell.isEditable = MPPFile.IsFieldEditable(mppFile.ActiveViewData.ItemsType, cell.fieldType, cell.mppItem, mppFile.ActiveViewData.ScreenType, false);
					// Outline and collapse flags are set only on the name column that matches the
					// view's item type.
					if ((column.FieldType == Column.TASK_NAME && this.mppFile.ActiveViewData.ItemsType == ClassType.MPP_TASK) ||
						(column.FieldType == Column.RESOURCE_NAME && this.mppFile.ActiveViewData.ItemsType == ClassType.MPP_RESOURCE)) {
						int outline;
						// Outline examples: an assignment under an outline-2 task on the task
						// screen, with the project summary task shown, gets 2+1+1 = 4. A resource
						// gets 1 and its assignments 2. An outline-1 task with the summary shown
						// gets 2.
						if (row is ResourceAssignment && this.mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK)
							outline = (row as ResourceAssignment).Task.OutlineLevel + 1 + (this.mppFile.ProjectHeader.ShowProjectSummaryTask ? 1 : 0);
						else if (row is ResourceAssignment && this.mppFile.ActiveViewData.ScreenType == ScreenTypes.RESOURCE)
							outline = 2;
						else if (row is Resource) {
							outline = 1;
						} else
							outline = (row as Task).OutlineLevel + (this.mppFile.ProjectHeader.ShowProjectSummaryTask ? 1 : 0);
						cell.outline = outline;
						// Because && binds tighter than ||, a cell is collapsable when it is a
						// summary task outside the resource screen, or a non-assignment row that
						// has a map entry. It counts as collapsed if either the summary task's own
						// flag or the map says so.
						if (row is Task && (row as Task).Summary.Bool && this.mppFile.ActiveViewData.ScreenType != ScreenTypes.RESOURCE
							|| this.isItemCollapsed != null && !(row is ResourceAssignment) && this.isItemCollapsed.ContainsKey(row)) {
							cell.collapsable = true;
							cell.collapsed = (row is Task && ((Task)row).Collapsed && ((Task)row).Summary.Bool) ||
								(this.isItemCollapsed != null && this.isItemCollapsed.ContainsKey(row) && this.isItemCollapsed[row]);
						}
					}
				}
			}
			latestPackage = package;
			return package;
		}

		/// <summary>
		/// Toggles two independent states. A summary task flips its Collapsed flag, and any item
		/// with a map entry flips that entry. Items with neither are left unchanged.
		/// </summary>
		public void collapseMppItem(object mppItem) {
			if (mppItem is Task && (Boolean)(mppItem as Task).Summary) {
				(mppItem as Task).Collapsed = !(mppItem as Task).Collapsed;
			}
			if(this.isItemCollapsed != null) {
				if(this.isItemCollapsed.ContainsKey(mppItem)) {
					this.isItemCollapsed[mppItem] = !this.isItemCollapsed[mppItem];
				}
			}
		}

		/// <summary>
		/// Sets rather than toggles, so calling it repeatedly for the same item gives the same
		/// result.
		/// </summary>
		public void collapseMppItem(object mppItem, bool collapsed) {
			if (mppItem is Task && (Boolean)(mppItem as Task).Summary) {
				(mppItem as Task).Collapsed = collapsed;
			}
			if (this.isItemCollapsed != null) {
				if (this.isItemCollapsed.ContainsKey(mppItem)) {
					this.isItemCollapsed[mppItem] = collapsed;
				}
			}
		}
		
		/// <summary>
		/// Changes the column object in the last package's collection; col is an index into that
		/// collection.
		/// </summary>
		public void setColumnWidth(int col, int width) {
			latestPackage.columnCollection[col].Width = width;
		}

		/// <summary>
		/// Works from the collapse flags stored in the last package, so the result shows on the
		/// next generate call. The outline is reduced by 1 when the project summary task is shown,
		/// so level counts task outline levels. Example with level 2: a collapsed item at outline 1
		/// is expanded, and expanded items at 2 or 3 are collapsed.
		/// </summary>
		public void showOutlineLevel(int level) {
			foreach (List<GridViewModelPackage.GridCellViewModelPackage> outerRow in latestPackage.grid) {
				foreach (GridViewModelPackage.GridCellViewModelPackage cell in outerRow) {
					if (cell.collapsable) {
						int curOutline = mppFile.ProjectHeader.ShowProjectSummaryTask ? cell.outline - 1 : cell.outline;
						if (cell.collapsed && curOutline < level) {
							collapseMppItem(cell.mppItem, false);
						} else if (!cell.collapsed && curOutline == level) {
							collapseMppItem(cell.mppItem, true);
						} else if (!cell.collapsed && curOutline > level) {
							collapseMppItem(cell.mppItem, true);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// After the helper call, every task in the file is set expanded. Resources and the
		/// unassigned row are not touched.
		/// </summary>
		public void ShowAllLevels() {
			Utils.ShowAllLevels(mppFile);
			foreach (Task t in mppFile.AllTasks) {
				this.collapseMppItem(t, false);
			}
		}

		/// <summary>
		/// Every cell of a row refers to the same item; since this sets a fixed value, selecting
		/// several cells of one row has the same effect as selecting one.
		/// </summary>
		public void ExpandSelected(List<GridViewModelPackage.GridCellViewModelPackage> selectedLines) {
			foreach (GridViewModelPackage.GridCellViewModelPackage cell in selectedLines) {
				collapseMppItem(cell.mppItem, false);
			}
		}
		
		public void ColapseSelected(List<GridViewModelPackage.GridCellViewModelPackage> selectedLines) {
			foreach (GridViewModelPackage.GridCellViewModelPackage cell in selectedLines) {
				collapseMppItem(cell.mppItem, true);
			}
		}

		/// <summary>
		/// Returns image file names for a cell, or null when there are none. Without a column,
		/// tasks use field id 205, resources 86 and anything else 0. Assignments with no column
		/// therefore match nothing and get no image. A task whose IsNull is set returns null at
		/// once.
		/// </summary>
		public static List<string> getIndicators(GridColumn col, object taskOrResource) {
			int fieldID = 0;
			if(col != null) 
				fieldID = col.FieldType;
			
			else if (taskOrResource is Task)
				fieldID = 205;
			
			else if (taskOrResource is Resource)
				fieldID = 86;
			
			Task t = null;
			if (taskOrResource is Task) {
				t = taskOrResource as Task;
				if (t.IsNull) {
					return null;
				}
			}

			Resource r = null;
			if (taskOrResource is Resource) {
				r = taskOrResource as Resource;
			}

			ResourceAssignment ra = null;
			if (taskOrResource is ResourceAssignment) {
				ra = taskOrResource as ResourceAssignment;
			}

			List<string> ret = new List<string>();
			if (t != null) {
				switch (fieldID) {
					case Column.TASK_INDICATORS: {
							// Any value of 100 or more counts as complete and shows only the
							// completed image in place of constraint and deadline images.
							int percentComplete = (int)t.PercentComplete.Percent;
							DateTime tStart = (DateTime)t.Start;
							DateTime tFinish = (DateTime)t.Finish;
							if (percentComplete < 100) {
								// A missing constraint is treated as as-soon-as-possible, which
								// adds no constraint image; a missing date becomes
								// DateTime.MinValue.
								ConstraintTypeEnum constraintType = t.ConstraintType != null ? (ConstraintTypeEnum)t.ConstraintType.Type : ConstraintTypeEnum.AS_SOON_AS_POSSIBLE;
								DateTime constraintDate = t.ConstraintDate != null ? (DateTime)t.ConstraintDate.Date : DateTime.MinValue;
								switch (constraintType) {
									case ConstraintTypeEnum.MUST_START_ON:
									case ConstraintTypeEnum.MUST_FINISH_ON:
									case ConstraintTypeEnum.START_NO_LATER_THAN:
									case ConstraintTypeEnum.FINISH_NO_LATER_THAN: {
											// A date past a no-later-than limit adds not_scheduled
											// before the inflexible image. Example:
											// finish-no-later-than with finish 3 days after the
											// constraint date gives both images. Must-start-on and
											// must-finish-on only add the inflexible image.
											if ((constraintType == ConstraintTypeEnum.FINISH_NO_LATER_THAN && tFinish > constraintDate) ||
												(constraintType == ConstraintTypeEnum.START_NO_LATER_THAN && tStart > constraintDate)) {
												ret.Add("not_scheduled.gif");
											}
											ret.Add("inflexible_constraint.gif");
										}
										break;
									case ConstraintTypeEnum.START_NO_EARLIER_THAN:
									case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN: {
											ret.Add("flexible_constraint.gif");
										}
										break;
								}

								// MinValue means no deadline. The image appears only when a
								// deadline exists and falls before the finish.
								DateTime deadline = t.Deadline.Date;
								if ((deadline != DateTime.MinValue) && (deadline < tFinish)) {
									ret.Add("deadline.gif");
								}
							} else {
								ret.Add("TaskIconCompleted.gif");
							}
							if (!string.IsNullOrEmpty(t.NotesText)) {
								ret.Add("TaskIconNotes.gif");
							}
							// A link in any of the three hyperlink fields is enough for the image.
							string hyperlinkAddress = t.HyperlinkAddress ?? "";
							string hyperlinkSubAddress = t.HyperlinkSubAddress ?? "";
							if (!string.IsNullOrEmpty(t.Hyperlink ?? "") || !string.IsNullOrEmpty(hyperlinkAddress) || !string.IsNullOrEmpty(hyperlinkSubAddress)) {
								ret.Add("hyperlink.gif");
							}
							if (t.RecurringTask != null) {
								ret.Add("TaskIconOccursNTimes.gif");
							}
							if (t.IsSubproject) {
								ret.Add("TaskIsSubproject.gif");
							}
							if (t.TaskCalendar != null) {
								ret.Add("calendar.gif");
							}
						}
						break;
					case Column.TASK_STATUS_INDICATOR:
						switch (t.Status.StatusType) {
							case MPPStatusTypeEnum.COMPLETE:
								ret.Add("Complete.gif");
								break;
							case MPPStatusTypeEnum.LATE:
								ret.Add("Late.gif");
								break;
							case MPPStatusTypeEnum.ON_SCHEDULE:
								ret.Add("OnSchedule.gif");
								break;
						}
						break;
					default:
						// Other columns use the column's own indicator rule; the returned id
						// becomes a file name such as "3.gif".
						if(col != null)
							if (col.Indicators != null) {
								int indicatorID = col.Indicators.GetImageID(t);
								ret.Add(indicatorID + ".gif");
							}
						break;
				}
			}
			if (r != null) {
				// Resource indicators: notes, any hyperlink field, and overallocation each add one
				// image.
				if (fieldID == Column.RESOURCE_INDICATORS) {
					if (!string.IsNullOrEmpty(r.NotesText)) {
						ret.Add("TaskIconNotes.gif");
					}
					string hyperlinkAddress = r.HyperlinkAddress ?? "";
					string hyperlinkSubAddress = r.HyperlinkSubAddress ?? "";
					if (!string.IsNullOrEmpty(r.Hyperlink ?? "") || !string.IsNullOrEmpty(hyperlinkAddress) || !string.IsNullOrEmpty(hyperlinkSubAddress)) {
						ret.Add("hyperlink.gif");
					}
					if ((bool)r.Overallocated) {
						ret.Add("leveling.gif");
					}
				} else if(col != null) {
					if (col.Indicators != null) {
						int indicatorID = col.Indicators.GetImageID(r);
						ret.Add(indicatorID + ".gif");
					}
				}
			}
			if (ra != null) {
				// An assignment only gets a notes image, and only in the two indicator field ids.
				if (fieldID == 86 || fieldID == 205) {
					if (!string.IsNullOrEmpty(ra.NotesText)) {
						ret.Add("TaskIconNotes.gif");
					}
				}
			}
			if (ret.Count > 0)
				return ret;
			else
				return null;
		}

		/// <summary>
		/// Takes the same image decisions as the list overload, but pairs each image with a
		/// tooltip. Each tooltip is a localized string looked up by key, with %1, %2 and %3
		/// replaced by task or resource values. Returns null instead of an empty collection.
		/// </summary>
		public static ImagesAndTooltipsCollection getIndicators(GridColumn col, object taskOrResource, Lang language) {
			ImagesAndTooltipsCollection ret = new ImagesAndTooltipsCollection();
			String mouseover = "";
			int fieldID = 0;

			if (col != null)
				fieldID = col.FieldType;
			else if (taskOrResource is Task)
				fieldID = 205;
			else if (taskOrResource is Resource)
				fieldID = 86;

			Task t = null;
			if (taskOrResource is Task) {
				t = taskOrResource as Task;
				if (t.IsNull) {
					return null;
				}
			}

			Resource r = null;
			if (taskOrResource is Resource) {
				r = taskOrResource as Resource;
			}

			ResourceAssignment ra = null;
			if (taskOrResource is ResourceAssignment) {
				ra = taskOrResource as ResourceAssignment;
			}

			if (t != null) {
				switch (fieldID) {
					case Column.TASK_INDICATORS: {
							int percentComplete = (int)t.PercentComplete.Percent;
							DateTime tStart = (DateTime)t.Start;
							DateTime tFinish = (DateTime)t.Finish;
							if (percentComplete < 100) {
								ConstraintTypeEnum constraintType = t.ConstraintType != null ? (ConstraintTypeEnum)t.ConstraintType.Type : ConstraintTypeEnum.AS_SOON_AS_POSSIBLE;
								DateTime constraintDate = t.ConstraintDate != null ? (DateTime)t.ConstraintDate.Date : DateTime.MinValue;
								switch (constraintType) {
									case ConstraintTypeEnum.MUST_START_ON:
									case ConstraintTypeEnum.MUST_FINISH_ON:
									case ConstraintTypeEnum.START_NO_LATER_THAN:
									case ConstraintTypeEnum.FINISH_NO_LATER_THAN: {
											if ((constraintType == ConstraintTypeEnum.FINISH_NO_LATER_THAN && tFinish > constraintDate) ||
												(constraintType == ConstraintTypeEnum.START_NO_LATER_THAN && tStart > constraintDate)) {
												ret.Add(new ImageAndTooltipModel("not_scheduled.gif", ""));
											}
											// t.ConstraintType is non-null here, since a null
											// ConstraintType falls back to as-soon-as-possible and
											// never reaches this case.
											mouseover = language.ValueForKey("kTooltip_Indicators_Constraint").Replace("%1", t.ConstraintType.ToString()).Replace("%2", t.ConstraintDate.ToString());
											ret.Add(new ImageAndTooltipModel("inflexible_constraint.gif", mouseover));
										}
										break;
									case ConstraintTypeEnum.START_NO_EARLIER_THAN:
									case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN: {
											mouseover = language.ValueForKey("kTooltip_Indicators_Constraint").Replace("%1", t.ConstraintType.ToString()).Replace("%2", t.ConstraintDate.ToString());
											ret.Add(new ImageAndTooltipModel("flexible_constraint.gif", mouseover));
										}
										break;
								}

								DateTime deadline = t.Deadline.Date;
								bool haveDeadline = false;
								// The task's own file supplies the date format for the deadline
								// tooltip.
								MPPFile mppFile = t.ParentFile;
								if ((deadline != DateTime.MinValue) && (deadline < tFinish)) {
									mouseover = language.ValueForKey("kTooltip_Indicators_Deadline").Replace("%1", t.Finish.ToString(mppFile.OptionsViewDate.Default)).Replace("%2", t.Deadline.ToString(mppFile.OptionsViewDate.Default));
									ret.Add(new ImageAndTooltipModel("deadline.gif", mouseover));
									haveDeadline = true;
								}
								// When the project uses the deadline-and-max-cost status method,
								// the maximum cost is read from a configured custom field. A task
								// costing more than a positive maximum shows the deadline image,
								// unless it already has one. Example: cost 1200 with max 1000 adds
								// the image; a max of 0 never does.
								if (mppFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod) {
									MPPCost maxCost = (MPPCost)MPPFields.GetTaskPropertyValue(mppFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t);
									if (t.Cost.Cost > maxCost.Cost && maxCost.Cost > (decimal)0.0) {
										if (!haveDeadline) {
											ret.Add(new ImageAndTooltipModel("deadline.gif", mouseover));
										}
										if (mouseover.Length != 0) {
											mouseover += "\n";
										}
										mouseover += language.ValueForKey("kOverbudget_Message").Replace("%1", t.Cost.Cost.ToString("C", CultureInfo.CurrentCulture)).Replace("%2", maxCost.Cost.ToString("C", CultureInfo.CurrentCulture));
									}
								}
							} else {
								// The completed tooltip shows the finish as a short date, not in
								// the file's date format.
								mouseover = language.ValueForKey("kTooltip_Indicators_Complete").Replace("%1", t.Finish.ToShortDateString());
								ret.Add(new ImageAndTooltipModel("TaskIconCompleted.gif", mouseover));
							}
							if (!string.IsNullOrEmpty(t.NotesText)) {
								mouseover = language.ValueForKey("kFRMTaskInfo_Notes_Notes") + "\n" + t.NotesText;
								ret.Add(new ImageAndTooltipModel("TaskIconNotes.gif", mouseover));
							}
							string hyperlinkAddress = t.HyperlinkAddress ?? "";
							string hyperlinkSubAddress = t.HyperlinkSubAddress ?? "";
							if (!string.IsNullOrEmpty(t.Hyperlink ?? "") || !string.IsNullOrEmpty(hyperlinkAddress) || !string.IsNullOrEmpty(hyperlinkSubAddress)) {
								// The tooltip shows only the Hyperlink field, even when the image
								// was triggered by an address or sub-address.
								mouseover = t.Hyperlink;
								ret.Add(new ImageAndTooltipModel("hyperlink.gif", mouseover));
							}
							if (t.RecurringTask != null) {
								mouseover = language.ValueForKey("kTooltip_Indicators_Recurring").Replace("%1", t.RecurringTask.NumberOfOccurrences.ToString()).Replace("%2", t.RecurringTask.StartDate.ToString()).Replace("%3", t.RecurringTask.FinishDate.ToString());
								ret.Add(new ImageAndTooltipModel("TaskIconOccursNTimes.gif", mouseover));
							}
							if (t.IsSubproject) {
								mouseover = language.ValueForKey("kTooltip_Indicators_Subproject").Replace("%1", t.SubprojectFile);
								ret.Add(new ImageAndTooltipModel("TaskIsSubproject.gif", mouseover));
							}
							if (t.TaskCalendar != null) {
								mouseover = language.ValueForKey("kTooltip_Indicators_Calendar").Replace("%1", t.TaskCalendar.Name);
								ret.Add(new ImageAndTooltipModel("calendar.gif", mouseover));
							}
						}
						break;
					case Column.TASK_STATUS_INDICATOR:
						// Each status tooltip fills %1 with the task's SubprojectFile.
						switch (t.Status.StatusType) {
							case MPPStatusTypeEnum.COMPLETE:
								mouseover = language.ValueForKey("kTooltip_StatusIndicators_Complete").Replace("%1", t.SubprojectFile);
								ret.Add(new ImageAndTooltipModel("Complete.gif", mouseover));
								break;
							case MPPStatusTypeEnum.LATE:
								mouseover = language.ValueForKey("kTooltip_StatusIndicators_Late").Replace("%1", t.SubprojectFile);
								ret.Add(new ImageAndTooltipModel("Late.gif", mouseover));							
								break;
							case MPPStatusTypeEnum.ON_SCHEDULE:
								mouseover = language.ValueForKey("kTooltip_StatusIndicators_OnSchedule").Replace("%1", t.SubprojectFile);
								ret.Add(new ImageAndTooltipModel("OnSchedule.gif", mouseover));							
								break;
						}
						break;
					default:
						if(col != null)
							if (col.Indicators != null) {
								int indicatorID = col.Indicators.GetImageID(t);
								// Column-defined indicators get an empty tooltip.
								ret.Add(new ImageAndTooltipModel(indicatorID + ".gif", ""));
							}
						break;
				}
			}
			if (r != null) {
				if (fieldID == Column.RESOURCE_INDICATORS) {
					if (!string.IsNullOrEmpty(r.NotesText)) {
						mouseover = language.ValueForKey("kFRMTaskInfo_Notes_Notes") + "\n" + r.NotesText;
						ret.Add(new ImageAndTooltipModel("TaskIconNotes.gif", mouseover));
					}
					string hyperlinkAddress = r.HyperlinkAddress ?? "";
					string hyperlinkSubAddress = r.HyperlinkSubAddress ?? "";
					if (!string.IsNullOrEmpty(r.Hyperlink ?? "") || !string.IsNullOrEmpty(hyperlinkAddress) || !string.IsNullOrEmpty(hyperlinkSubAddress)) {
						mouseover = r.Hyperlink;
						ret.Add(new ImageAndTooltipModel("hyperlink.gif", mouseover));
					}
					if ((bool)r.Overallocated) {
						mouseover = language.ValueForKey("kTooltip_Indicators_ResourceOverallocated");
						ret.Add(new ImageAndTooltipModel("leveling.gif", mouseover));
					}
				} else if (col != null) {
					if (col.Indicators != null) {
						int indicatorID = col.Indicators.GetImageID(r);
						ret.Add(new ImageAndTooltipModel(indicatorID + ".gif", ""));
					}
				}
			}
			// As in the list overload, an assignment only gets a notes image, and only in the two
			// indicator field ids.
			if (ra != null) {
				if (fieldID == 86 || fieldID == 205) {
					if (!string.IsNullOrEmpty(ra.NotesText)) {
						mouseover = language.ValueForKey("kFRMTaskInfo_Notes_Notes") + "\n" + ra.NotesText;
						ret.Add(new ImageAndTooltipModel("TaskIconNotes.gif", mouseover));
					}
				}
			}
			if (ret.Count > 0)
				return ret;
			else
				return null;
		}
	}
}
