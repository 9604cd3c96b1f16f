/*
 * Switches the active view's group, table and filter, and rebuilds the view's sorted and filtered
 * item lists. It also uploads the saved project in a SOAP POST and refreshes lock icons on
 * licensed ribbon, backstage and side-pane features. SwitchToTable and SwitchToFilter first
 * register undo actions that call themselves again. They then update mppFile.ActiveViewData and
 * refill the current screen. SwitchToFilter goes through ResortRefilterAllItems, which sorts with
 * SortFunctions and applies the filter, guided by the shared flags ResetFilter_,
 * ResetDefaultFilter, SwitchSubproject and firstFilter. CopyTable and CopyFilter give items with a
 * negative ID a fresh ID and put a clone of them into the global list.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using static ValdeTra.Mpp.UndoRedo;
using AlveTra.Screens;
using Velvario.Views.Timeline.SharedModels;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.PopoversRibbon;
using System.Timers;
using Velvario.ProjectMac.Dialogs;
using Velvario.CommonAppLogic.Useful;

using Image = AppKit.NSImage;
using Point = CoreGraphics.CGPoint;
using System.Drawing;
using Velvario.CommonAppLogic.Useful;

using Nevron.Nov;
using Nevron.Nov.IO;
using Velvario.ProjectSummaries;
using System.Drawing;
using ICloneable = ValdeTra.Support.Collections.ICloneable;
using Utils = Velvario.CommonAppLogic.Useful.Utils;

namespace Velvario.ProjectMac
{
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        // for the controls rasterization static images for lock icons inside Project+ and TGF features
        public static NSImage HalfSizedLockIcon
        {
            // Loads lock.png on first access only and caches it in the static halfSizedLockIcon
            // field, so every document shares one 16x16 image.
            get
            {
                if (halfSizedLockIcon == null)
                {
                    halfSizedLockIcon = new NSImage(MacUtils.loadImageFromBundle("Images/lock.png").CGImage, new CGSize(16, 16));
                }
                return halfSizedLockIcon;
            }
        }

        #region WrapText

        /// <summary>
        /// Picks the selected or plain wrap-text icon for the context menu item from the focused
        /// cell's column; the cast requires CurrentScreen to implement INewScreen.
        /// </summary>
        public void SetWrapConextMenuImage() 
        {
            var grid = ((INewScreen)CurrentScreen).GetGridControl();
            
            // Each link in the chain is checked for null, and any null link gives the plain icon.
            if (grid != null && grid.FocusedCell != null && grid.FocusedCell.PColumn != null && grid.FocusedCell.PColumn.ContentWrapping)
            {
                wrapTextContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/WrapTextSelected.png").CGImage, new CGSize(20, 20));
            }
            else
            {
                wrapTextContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/WrapText.png").CGImage, new CGSize(20, 20));
            }
        }

        #endregion
        /// <summary>
        /// INewScreen screens are refilled with the global SwitchFill flag set to true for the
        /// duration of Fill; all other screens use Populate(true).
        /// </summary>
        private void FillChildScreen(AbstractPVScreen child)
        {
            if (child is INewScreen)
            {
                var child2 = child as INewScreen;
                AlveTra.Global.app.SwitchFill = true;
                child2.Fill();
                AlveTra.Global.app.SwitchFill = false;
            }
            else
            {
                child.Populate(true);
            }
        }
        /// <summary>
        /// Applies the first group whose name and item type match the active view; the loop breaks
        /// after that match, so any later duplicate is ignored.
        /// </summary>
        public void SwitchToGroup(String name, bool requestedByUser = false)
        {
            // Risk Management new task group is added. User must have a licence.
            ValdeTra.Mpp.Group newgroup = null;
            foreach (Group grpItem in mppFile.Groups)
            {
                if (grpItem.Name == name && grpItem.Type == mppFile.ActiveViewData.ItemsType)
                {
                    // The risk group needs both the licence check and a non-dashboard file; if
                    // either fails, the method returns at once and skips the button refresh at its
                    // end.
                    if (grpItem.EnglishName == "Group by Risk")
                    {
                        if (AppDelegate.CanUseRiskFeature() && !mppFile.IsDashboardFile)
                        {
                            // Check if risk management is enabled by user once the licence check is passed.
                            if (!mppFile.RiskManagement.Enabled)
                            {
                                // When risk management is turned off, the alert's callback calls
                                // SwitchToGroup again with the same arguments, and this call
                                // returns without applying anything.
                                var alert = new Velvario.ProjectMac.Dialogs.RiskNotEnabledAlert(this, delegate {
                                    SwitchToGroup(name, requestedByUser);
                                });
                                alert.showDialog();
                                return;
                            }
                        }
                        else
                            return;
                    }
                    // Assignment groups are only applied on the resource graph and resource usage
                    // screens; elsewhere a message is shown and the view's group stays as it was.
                    if (grpItem.GroupAssignments && mppFile.ActiveViewData.ScreenType != ScreenTypes.ResourceGraphScreen && mppFile.ActiveViewData.ScreenType != ScreenTypes.ResourcesUsageScreen)
                    {
                        ErrorHandler.ShowMessage(msgGroup, NSAlertStyle.Informational);
                    }
                    else
				    {
				    	mppFile.ActiveViewData.Group = grpItem;
				    	// Inserting milestones and summaries is allowed only while the view has no
				    	// group.
				    	if (mppFile.ActiveViewData.HasNoGroup)
				    		insertMilestoneButton.Enabled = insertSummaryButton.Enabled = true;
				    	else
				    		insertMilestoneButton.Enabled = insertSummaryButton.Enabled = false;
				    	// Only user requests for groups with an English name are tracked; the
				    	// activity history records every applied group.
				    	if ((requestedByUser) && (!String.IsNullOrEmpty(grpItem.EnglishName)))
				    		Tracking.Track_SwitchGroup(grpItem.EnglishName, grpItem.Type == ClassType.Resource);
				    	mppFile.UserActivityHistory.AddGroupByActivity(grpItem.Name);
				    }
				    // newgroup is set even when the message path was taken, so the subproject
				    // buttons still react to the matched group.
				    newgroup = grpItem;
				    break;
				}
			}
			
			// Only the risk view, found by its localized view name, is refilled here after a group
			// change.
			if (this.CurrentScreen.viewName == mppFile.Lang.ValueForKey("kRiskMngRiskView"))
				this.FillChildScreen(this.CurrentScreen);
			this.RefreshEnableDisableButtons();
			// newgroup is null when no group matched, which leaves the subproject buttons
			// unchanged.
			this.SetSubprojectButtonsAvailability(newgroup);
		}
		
		/// <summary>
		/// Disables both subproject controls for any task group except "No Task Group"; this method
		/// never sets them back to enabled.
		/// </summary>
		private void SetSubprojectButtonsAvailability(Group group)
		{
			if(group != null && group.Type == ValdeTra.Mpp.ClassType.Task && group.EnglishName != "No Task Group") {
				this.subprojectButton.Enabled = this.subprojectDownTriangle.Enabled = false;
			}
		}
		
		/// <summary>
		/// A table with a negative ID gets the next free ID, which is the highest existing ID plus
		/// one and at least 1. The clone is taken before the renumbering, so it keeps the old
		/// negative ID.
		/// </summary>
		private void CopyTable(Table table)
		{
			if (table != null && table.ID < 0)
			{
				var clone = (table as ICloneable).Clone() as Table;
				// For example, tables with IDs 1, 3 and -2 give newID 4, because the negative ID
				// never raises it above the starting value of 1.
				var newID = 1;
				foreach (Table _table in mppFile.Tables)
				{
					if (newID <= _table.ID)
						newID = _table.ID + 1;
				}
				table.ID = newID;
				
				// The global list gets the clone in place of the renumbered table only when it
				// held that table; the renumbered original stays the active view's table.
				if(mppFile.Global.Tables.Contains(table)) {
					mppFile.Global.Tables.Remove(table);
					mppFile.Global.Tables.Add(clone);
				}
			}					
		}

		public void SwitchToTable(String tableName, bool requestedByUser = false)
		{
			// The undo action is registered before the lookup, even when no table matches. Its
			// callback passes no requestedByUser, so undoing is never tracked.
			mppFile.undoManager.RegisterAction(ActionType.SwitchTable, new Action<string>(delegate(string name)
			{
				this.SwitchToTable(name);
			}));			
			Table table = null;
			bool isResourceTable = false;
			// The table's resource flag must match the view's item type, so a task table and a
			// resource table with the same name are kept apart.
			if (mppFile.ActiveViewData.ItemsType == ClassType.Resource)
				isResourceTable = true;
			for (int i = 0; i < mppFile.Tables.Count; i++)
			{
				if ((mppFile.Tables[i] as Table).Name == tableName && isResourceTable == (mppFile.Tables[i] as Table).ResourceFlag)
				{
					table = mppFile.Tables[i] as Table;
					break;
				}
			}
			if (table != null)
			{
				// Table and TableName are both set, then CopyTable renumbers the table if it still
				// has a negative ID.
				mppFile.UserActivityHistory.AddApplyTableActivity(table.Name);
				mppFile.ActiveViewData.Table = table;
				mppFile.ActiveViewData.TableName = table.Name;
				this.CopyTable(table);
			}

			// The screen is refreshed even when no table matched. In task update mode the
			// collaboration manager updates the other task fields, passing true here and false in
			// SwitchToFilter.
			if (IsInTaskUpdateMode)
				AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.UpdateTaskOtherFields(true);
			else if (this.CurrentScreen is INewScreen)
				(this.CurrentScreen as INewScreen).Fill();
			else
				this.CurrentScreen.Populate(true);

			// table is null when no table has that name and item type, so a user request for an
			// unknown name is not tracked.
			if ((requestedByUser) && (table != null) && (!String.IsNullOrEmpty(table.EnglishName)))
				Tracking.Track_SwitchTable(table.EnglishName, table.ResourceFlag);
			
            #region Launch animation for visible cells (CMP-1081)
            // After the refresh, the rows of a Gantt chart or task sheet are unwrapped; other
            // kinds of active view are left alone.
            var grid = AlveTra.Global.app.activeView;
            if (grid as SGanttChart != null)
            {
                (grid as SGanttChart).UnwrapRows();
            }
            else if (grid as HPV_Solo.Screens.Task_Sheet.STaskSheet != null)
            {
                (grid as HPV_Solo.Screens.Task_Sheet.STaskSheet).UnwrapRows();
            }

            #endregion
		}

        /// <summary>
        /// Registers undo, then looks up the filter by name for the current item type. If the
        /// values dialog is declined, the view is not changed, but the undo action stays
        /// registered.
        /// </summary>
        public void SwitchToFilter(String name, Boolean highlight, bool requestedByUser = false)
        {
            mppFile.undoManager.RegisterAction(ActionType.SwitchFilter, new Action<String, Boolean>(delegate(String filterName, Boolean filterHighlight)
            {
                this.SwitchToFilter(filterName, filterHighlight);
            }));
            var filter = this.GetFilterByName(name, mppFile.ActiveViewData.ItemsType);
            if (this.ShowFilterValuesDialogIfNcessary(filter))
            {
                // The name and object, and the two highlight fields, are set as matching pairs.
                // ResortRefilterAllItems compares each pair to decide whether the filter must be
                // reloaded.
                mppFile.ActiveViewData.FilterName = filter.Name;
                mppFile.ActiveViewData.Filter = filter;
                mppFile.ActiveViewData.Highlight = highlight;
                mppFile.ActiveViewData.HighlightFilter = highlight;

                if (IsInTaskUpdateMode)
                    AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.UpdateTaskOtherFields(false);
                else
                {
                    // ResortRefilterAllItems(true) already ends with FillScreen(true); the first
                    // subview of the embedded view is then filled again as an AbstractPVScreen.
                    this.ResortRefilterAllItems(true);
                    (this.embeddedView.Subviews[0] as AbstractPVScreen).FillScreen();
                }

                if ((requestedByUser) && (!String.IsNullOrEmpty(filter.EnglishName)))
                    Tracking.Track_SwitchFilter(filter.EnglishName, filter.Type == ClassType.Resource);
                // The activity history gets the filter name and the highlight choice, whether or
                // not the switch was user requested.
                mppFile.UserActivityHistory.AddFilterByActivity(filter.Name, highlight);
            }
        }

		/// <summary>
		/// Gives a filter with a negative ID the next free ID in the same way CopyTable does, and
		/// swaps a clone carrying the old ID into the global filter list.
		/// </summary>
		private void CopyFilter(ValdeTra.Mpp.Filter filter)
		{
			if (filter != null && filter.ID < 0)
			{
				var clone = (filter as ICloneable).Clone() as ValdeTra.Mpp.Filter;
				var newID = 1;
				foreach (ValdeTra.Mpp.Filter _filter in mppFile.Filters)
				{
					if (newID <= _filter.ID)
						newID = _filter.ID + 1;
				}
				filter.ID = newID;
				
				if(mppFile.Global.Filters.Contains(filter)) {
					mppFile.Global.Filters.Remove(filter);
					mppFile.Global.Filters.Add(clone);
				}
			}
		}

		/// <summary>
		/// Sets each non-summary task that has a parent one outline level below that parent. A
		/// parent at level 2 puts its child at level 3, and summary tasks keep their level.
		/// </summary>
		private void ResetOutline() {
			foreach (Task task in mppFile.AllTasks) {
				if(!task.Summary.Bool && task.ParentTask != null) {
					task.OutlineLevel = task.ParentTask.OutlineLevel + 1;
				}
			}
		}
		
        /// <summary>
        /// Runs in four stages: decide whether to reload the view's filter object, ask for prompted
        /// filter values, build the sorted item list and then filter or highlight it, and finally
        /// update firstFilter and renumber the filter. Fill the screen only when toFill is true.
        /// </summary>
        public void ResortRefilterAllItems(bool toFill = false)
        {
            var activeView = mppFile.ActiveViewData;
            var filter = activeView.Filter;
            var highlight = activeView.Highlight;
            // Switching subprojects turns the reset off; because ResetFilter_ is a field, it stays
            // off for later calls too.
            if (SwitchSubproject) ResetFilter_ = false;
            // Outline levels are recomputed only when resetting a task view.
            if (ResetFilter_ && activeView.ItemsType == ClassType.Task) {
				ResetOutline();
            }
            if (ResetFilter_)
            {
                // This reads activeView.Filter.Name, so the view must already have a filter here.
                // When the names match, the filter is reloaded only for the default view's pending
                // reset, or when the highlight state differs from HighlightFilter.
                if (activeView.FilterName == activeView.Filter.Name)
                {
                    if ((ResetDefaultFilter && activeView.Name == mppFile.DefaultViewName) || activeView.Highlight != activeView.HighlightFilter)
                    {
                        if (activeView.ScreenType != ScreenTypes.TimelineScreen && activeView.Filter != null)
                        {
                            foreach (ValdeTra.Mpp.Filter item in mppFile.Filters)
                            {
                                if (item.Name == activeView.FilterName && item.Type == activeView.ItemsType)
                                {
                                    activeView.Filter = item;
                                    activeView.Highlight = activeView.HighlightFilter;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Otherwise ResetFilter_ stays true only if some row holds a READ
                        // (prompted) value. The break leaves only the inner loop, and the flag
                        // cannot go back to false.
                        this.ResetFilter_ = false;
                        foreach (ValdeTra.Mpp.Filter.Row row in activeView.Filter.Rows)
                        {
                            foreach (FilterValue val in row.Values)
                            {
                                if (val.ValueType == FilterValue.ValueTypes.READ)
                                {
                                    this.ResetFilter_ = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (activeView.ScreenType != ScreenTypes.TimelineScreen && activeView.Filter != null)
                {
                    foreach (ValdeTra.Mpp.Filter item in mppFile.Filters)
                    {
                        if (item.Name == activeView.FilterName && item.Type == activeView.ItemsType)
                        {
                            activeView.Filter = item;
                            activeView.Highlight = activeView.HighlightFilter;
                            break;
                        }
                    }
                }
                // The default view's reset happens once, because ResetDefaultFilter is cleared
                // here.
                if (this.ResetFilter_ && ResetDefaultFilter && activeView.Name == mppFile.DefaultViewName)
                {
                    ResetDefaultFilter = false;
                }
            }
            if (activeView.Filter.RequestValues)
            {
                // This skips only the first filtering of the default view; it is the same as
                // !(firstFilter && default view).
                if ((!firstFilter) || (firstFilter && activeView.Name != mppFile.DefaultViewName))
                {
                    var askForValues = false;
                    // Looks for any READ value that has no value yet; finding one is enough to
                    // prompt, so both loops stop.
                    for (var j = 0; j < activeView.Filter.Rows.Count; j++)
                    {
                        foreach (FilterValue fv in (activeView.Filter.Rows[j] as ValdeTra.Mpp.Filter.Row).Values)
                        {
                            if (fv.ValueType == FilterValue.ValueTypes.READ && fv.Value == null)
                            {
                                askForValues = true;
                                break;
                            }
                        }
                        if (askForValues)
                        {
                            break;
                        }
                    }
                    // If the user declines the dialog, the view falls back to the localized All
                    // Tasks or All Resources filter for its item type.
                    if (askForValues && !this.ShowFilterValuesDialogIfNcessary(activeView.Filter))
                    {
                        if (activeView.ItemsType == ClassType.Task)
                            activeView.Filter = this.GetFilterByName(Utils.LangValue(AppDelegate.lang, "kFRMFilter_Filters_AllTasks"), activeView.ItemsType);
                        else
                            activeView.Filter = this.GetFilterByName(Utils.LangValue(AppDelegate.lang, "kFRMFilter_Filters_AllResources"), activeView.ItemsType);
                    }
                }
            }
            
            var list = new ArrayList();
            if (activeView.ItemsType == ClassType.Task)
            {
                // Works on a clone, so removing external tasks never changes mppFile.AllTasks.
                var activeTasks = (ArrayList)mppFile.AllTasks.Clone();
                var emptyTasks = new ArrayList();
                // Filter external tasks
                if (!mppFile.ProjectHeader.ShowExternalPredecessors || !mppFile.ProjectHeader.ShowExternalSuccessors)
                {
                    // An external task is removed when it is an external predecessor and
                    // predecessors are hidden, or an external successor and successors are hidden.
                    foreach (Task task in activeTasks)
                    {
                        if (task.ExternalTask.Bool)
                        {
                            if  (
                                    ((bool)task.ExternalPredecessor && !mppFile.ProjectHeader.ShowExternalPredecessors) ||
                                    ((bool)task.ExternalSuccessor && !mppFile.ProjectHeader.ShowExternalSuccessors)
                                )
                                emptyTasks.Add(task);
                        }
                    }
                }
                // Display an external task from the same project (as well as Global.mpp)
                foreach (Task task in activeTasks)
                {
                    // An external task with a negative VisibleID is always removed. A task queued
                    // twice does no harm, because the second Remove finds nothing.
                    if (task.ExternalTask.Bool && task.VisibleID < 0)
                        emptyTasks.Add(task);
                }
                if (emptyTasks.Count > 0)
                {
                    foreach (Task task in emptyTasks)
                    {
                        activeTasks.Remove(task);
                    }
                }
                list = activeTasks;
                // AllTasks and the sort source get separate unsorted copies; Sort fills
                // AllItemsSorted, which is cloned so that later list changes do not touch it.
                activeView.AllTasks = (ArrayList)list.Clone();
                activeView.m_allTasksViewsSortFilter = (ArrayList)list.Clone();
                new SortFunctions(activeView.ItemsType, mppFile).Sort(activeView);
                list = (ArrayList)activeView.AllItemsSorted.Clone();
                // In highlight mode every sorted task stays visible, and the filter's matches only
                // get the view name added to their Highlighted set.
                if (activeView.Highlight)
                {
                    var tasksForHighlight = activeView.Filter.FilterList(list, activeView.Highlight, activeView.Name);
                    activeView.m_allTasksViewsFilter = list;
                    activeView.AllItems = list;
                    foreach (Task task in tasksForHighlight)
                    {
						task.Highlighted.Add( activeView.Name );
                    }
                }
                else 
                {
                	// On the default view's first pass with saved visible items, the filter is
                	// bypassed. A task is kept if its UniqueID was saved, or if any ancestor was
                	// saved and is collapsed; a saved, collapsed parent 5 keeps its unsaved child
                	// 6.
                	if(firstFilter && mppFile.DefaultViewName == activeView.Name && mppFile.DefaultVisibleItems != null) {
                		// Clearing is safe for the file's data because AllTasks is the clone made
                		// above.
                		activeView.AllTasks.Clear();
                		foreach(Task task in list) {
                			if(mppFile.DefaultVisibleItems.Contains(task.UniqueID))
                				activeView.AllTasks.Add(task);
                			else {
                				var flag = false;
                				var tempTask = task.ParentTask;
                				while (tempTask != null)
                				{
                					if (mppFile.DefaultVisibleItems.Contains(tempTask.UniqueID) && tempTask.Collapsed) {
                						flag = true;
                						break;
                					}
                					tempTask = tempTask.ParentTask;
                				}
                				if (flag) {
                					activeView.AllTasks.Add(task);
                				}
                			}
                		}
                		activeView.AllItems = activeView.AllTasks;
                		activeView.m_allTasksViewsFilter = activeView.AllItems;
                	}
                    else{
                	    // Normal path: the filter's result becomes both AllTasks and AllItems.
                	    activeView.AllTasks = activeView.Filter.FilterList(list, activeView.Highlight, activeView.Name);
                        activeView.AllItems = activeView.AllTasks;
                        activeView.m_allTasksViewsFilter = activeView.AllItems;
                	}
                    // Only tasks left in the view lose this view's highlight mark; tasks filtered
                    // out keep any mark they already had.
                    foreach (Task task in activeView.m_allTasksViewsFilter)
                    {
                        task.Highlighted.Remove(activeView.Name);
                    }
                }
            }
            else
            {
                // Resource views skip the external-item pass and are just sorted and then filtered
                // or highlighted.
                new SortFunctions(activeView.ItemsType, mppFile).Sort(activeView);
                list = (ArrayList)activeView.AllItemsSorted.Clone();
                if (activeView.Highlight)
                {
                    // In highlight mode all resources stay visible, and the matches are kept in
                    // m_allResourcesViewsSortFilter and marked.
                    activeView.m_allResourcesViewsSortFilter = activeView.Filter.FilterList(list, activeView.Highlight, activeView.Name);
                    var resourcesForHighlight = activeView.m_allResourcesViewsSortFilter;
                    activeView.AllResources = list;
                    activeView.AllItems = list;
                    foreach (Resource resource in resourcesForHighlight)
                    {
						resource.Highlighted.Add( activeView.Name );
                    }
                }
                else
                {
					// Resources are indexed by UniqueID, and AllResources is rebuilt in the order
					// of DefaultVisibleItems; saved IDs with no matching resource are skipped. A
					// duplicate UniqueID would make SortedList.Add throw ArgumentException.
					if(firstFilter && mppFile.DefaultViewName == activeView.Name && mppFile.DefaultVisibleItems != null ) {
						SortedList temp = new SortedList();
						foreach(Resource res in activeView.AllFiltredResource)
						{
							temp.Add( res.UniqueID, res );
						}
						
						activeView.AllResources.Clear();
						foreach(int id in mppFile.DefaultVisibleItems) {
	        				if(temp.Contains(id))
	        					activeView.AllResources.Add(temp[id]);
        				}						
						
	                    activeView.AllItems = activeView.AllResources;
                	} else {
	                    activeView.AllResources = activeView.Filter.FilterList(list, activeView.Highlight, activeView.Name);
	                    activeView.AllItems = activeView.AllResources;
	                }
                    // Removes this view's highlight mark from every resource left in the view.
                    foreach (Resource resource in activeView.AllResources)
                    {
                        resource.Highlighted.Remove(activeView.Name);
                    }
                }
            }
            // firstFilter is cleared only after the default view has been processed, so its
            // special first pass runs once.
            if (mppFile.DefaultViewName == mppFile.ActiveViewData.Name) firstFilter = false;
            // The filter is renumbered only after filtering, so the pass above still uses the
            // filter with its negative ID.
            this.CopyFilter(mppFile.ActiveViewData.Filter);
            if (toFill) this.FillScreen(true);
        }

		/// <summary>
		/// Returns the first filter matching both name and item type, or null when none matches or
		/// no file is open.
		/// </summary>
		public Filter GetFilterByName(string sFilterName, ClassType itemsType)
		{
			if (mppFile == null) return null;
			Filter filter = null;
			foreach (Filter item in mppFile.Filters)
			{
				if (item.Name == sFilterName && item.Type == itemsType)
				{
					filter = item;
					break;
				}
			}
			// As a side effect, an empty DefaultFilterName is set to the localized All Tasks name,
			// even when a resource filter is looked up.
			if (String.IsNullOrEmpty(mppFile.DefaultFilterName))
			{
				mppFile.DefaultFilterName = Utils.LangValue(AppDelegate.lang, "kFRMFilter_Filters_AllTasks");
			}
			return filter;
		}

		private string UploadFile()
		{
			MemoryStream mem = new MemoryStream();
			// Saves the whole project into memory in MPP format; ToArray copies the full buffer
			// whatever the stream's Position is.
			mppFile.Save(mem, "MPP");
			mem.Position = 0;
			byte[] fileMPP = mem.ToArray();
			return UploadFile(fileMPP);
		}
		
		private string UploadFile(byte[] content)
		{
			// The bytes are Base64-encoded into the SOAP template's placeholder and then UTF-8
			// encoded, so the body is about 4/3 the file size; 3000 bytes become 4000 characters.
			content = Encoding.UTF8.GetBytes(String.Format(kSoapMessageFormat, Convert.ToBase64String(content)));
			
			WebRequest request = WebRequest.Create(kWSUploadURL);
			request.Method = "POST";
			request.ContentType = "text/xml; charset=utf-8";
			request.Headers.Add("SOAPAction", "http://planservice.example/webservices/UploadFile");
			// ContentLength must hold the byte count of the wrapped message, and it is set before
			// the request stream is opened.
			request.ContentLength = content.Length;
			
			var stream = request.GetRequestStream();
			stream.Write(content, 0, content.Length);
			
			// The whole response is read as a string and parsed with no XmlResolver, so no
			// external resources are fetched.
			var response = request.GetResponse();
			string result = new StreamReader(response.GetResponseStream()).ReadToEnd();
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(result);
			// Returns the text of the first UploadFileResult element; if there is none, the lookup
			// yields null and reading InnerText throws.
			return xmlDoc.GetElementsByTagName("UploadFileResult")[0].InnerText;
		}
		
        static MyDocument()
        {
            // kWSViewURL is built from kViewsURL, so kViewsURL has to be assigned first.
            MyDocument.kViewsURL = MyDocument.kBaseURL + MyDocument.kPageIPadURL;
            MyDocument.kWSUploadURL = MyDocument.kBaseURL + MyDocument.kPageUploadURL;
            MyDocument.kWSViewURL = MyDocument.kViewsURL + MyDocument.kParamsURL;
        }

        /// <summary>
        /// Sets one task field from a string, skipping null tasks; any exception from SetField is
        /// swallowed, so the caller gets no sign of failure.
        /// </summary>
        public static void SetFieldValue(ValdeTra.Mpp.Task task, int field, String info)
        {
            try
            {
                if (!task.IsNull)
                {
                    task.SetField(field, info, true, false, null, false , false);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The trial state is refreshed before the backstage menu is rebuilt, and both run on the
        /// main thread.
        /// </summary>
        public void RefreshUIUPS()
        {
            // to protect from cross-threading exceptions
            InvokeOnMainThread(new Action(() =>
            {
                this.RefreshTrialExpired();
                backStageController.InitMenu(false);
            }));
        }

        /// <summary>
        /// Empty body: calling this has no effect.
        /// </summary>
        public void RefreshMppPlusLockIcons(bool isMppPlusActive, bool forceRefresh = false)
        {
        }

        // Bring locks for expand/collapse of Timeline detail pane, for filtration and for the task adding buttons when
        // UPS.Instance.AllowToEdit == false
        public void ShowLocksForTGFFeatures()
        {
            // "Manage Team"
            if(this.addMemberButton != null)
                this.addMemberButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();

            // Each team-management lock shows when the licence mode is not EDIT and no user is
            // logged in; buttons that are null are skipped.
            if (this.manageTeamButton != null)
                this.manageTeamButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();

            if (this.manageAccountButton != null) 
				this.manageAccountButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();

            if (this.importTeamButton != null) 
                this.importTeamButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
            
            // "Assign" popover buttons
            if (this.shareLinkButton != null) 
                this.shareLinkButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();

            if (assignPopover != null)
            {
                ((AssignPopover)assignPopover.ContentViewController.View).SetLocksForButtons();
            }

            // In store builds, the planner buttons' locks depend only on login, and these buttons
            // are used without null checks.
            if (AppDelegate.InStore)
            {
                // "Enterprise Team Planner" ribbon group
                this.teamLevellAllButton.ShowLock = !UPSHelper.Instance.IsLoggedIn();
                this.teamLevelResourceButton.ShowLock = !UPSHelper.Instance.IsLoggedIn();
                this.teamClearLevellingButton.ShowLock = !UPSHelper.Instance.IsLoggedIn();
                this.protectPlanButton.ShowLock = !UPSHelper.Instance.IsLoggedIn();
            }

            // "Export" ribbon group
            if (exportPopover != null)
            {
                ((ExportPopover)exportPopover.ContentViewController.View).SetLocksForButtons();
            }

            // Enterprise Team Planner (In the Backstage)
            if (this.addMemberButton != null)
            {
                (NSApplication.SharedApplication.Delegate as AppDelegate).SetLockForTGFMenuItems(HalfSizedLockIcon);
            }

			// The backstage view sets its own feature locks.
			if (backStageController != null)
				backStageController.View.SetLocksForTGFFeatures();

            // Work Schedule Calendar of MPP+ features (Ribbon)
            if (workScheduleCalendarButton != null)
                workScheduleCalendarButton.ShowLock = !(AppDelegate.BusinessSubscriptionMode || UPSHelper.Instance.IsActiveBusinessPlan());
            
            // Team Member Planner of MPP+ features (Ribbon)
            if (teamMemberPlannerButton != null)
                teamMemberPlannerButton.ShowLock = !(AppDelegate.BusinessSubscriptionMode || UPSHelper.Instance.IsActiveBusinessPlan());

			// Task Update of MPP+ features (Ribbon)
			if (taskUpdateButton != null)
				taskUpdateButton.ShowLock = !(AppDelegate.BusinessSubscriptionMode || UPSHelper.Instance.IsActiveBusinessPlan());

            // refresh MPP+ features for ReportsRibbonBand for TGF version
            if (reportsRibbonBand != null)
                reportsRibbonBand.SetLocksForButtons();
            
            // refresh MPP+ features for DesignerRibbonBand for TGF version
            if (designerRibbonBand != null)
                designerRibbonBand.SetLocksForButtons();

            // Subproject Button
            if (subprojectButton != null)
                subprojectButton.ShowLock = !(AppDelegate.BusinessSubscriptionMode || UPSHelper.Instance.IsActiveBusinessPlan());

            // Risk Management and Enterprise Team Planner tabs are added newly.
            if (leftViewDelegate != null)
            {
                // Side-pane buttons are matched by title, with line breaks turned into spaces. The
                // risk view is compared to its localized name and the planner to a fixed English
                // title, which is locked only in store builds.
                foreach (var button in leftViewDelegate.buttons)
                {
                    if (button.Value.Title.Replace("\n", " ") == mppFile.Lang.ValueForKey("kRiskMngRiskView"))
                    {
                        button.Value.ShowLock = !(AppDelegate.BusinessSubscriptionMode || UPSHelper.Instance.IsActiveBusinessPlan());
                    }
                    else if(button.Value.Title.Replace("\n", " ") == "Enterprise Team Planner")
                    {
                        // We should be disabling this button for Win and Mac both on same site.
                        button.Value.ShowLock = !(AppDelegate.BusinessSubscriptionMode || UPSHelper.Instance.IsActiveBusinessPlan()) && AppDelegate.InStore;
                    }
                }
            }
        }

        // to remove "Trial Expired" bar from inner windows ribbon
        public void RemoveTrialInformation()
        {
            // Removes the trial bar only while it is attached, then lays the views out again; a
            // second call does nothing because Superview is then null.
            if ((TrialInformationView != null) && (TrialInformationView.Superview != null))
            {
                TrialInformationView.RemoveFromSuperview();
                RefreshEmbeddedViewAndBarsPosition();
            }
        }
    }
}
