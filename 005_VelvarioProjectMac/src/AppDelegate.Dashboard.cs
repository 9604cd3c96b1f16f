/*
 * Merges several project files into one new dashboard project, installs it as the document's file
 * and prepares its default view. ConstructDashboard reads each DashboardProjects entry from a
 * local path, a URL download or the "drive365" cloud store through
 * DashboardDialog.ProcessDashboardProject. It widens a new summary task to cover every loaded
 * project and moves tasks into the new file, plus resources and assignments when quickprocessing
 * is false. It then replaces _document.mppFile, rebuilds reports and views, and sorts, filters and
 * groups the default view. Two helpers open an untitled document bound to a SharePoint consumer
 * and check whether a drive365 item is already open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using CylaNex;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.Dashboard;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.util;
using AlveTra;
using Global = AlveTra.Global;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;

namespace Velvario.ProjectMac
{
	public partial class AppDelegate : NSApplicationDelegate
	{
		/// <summary>
		/// With quickprocessing true, only each source project's summary task (ID 0) is moved into
		/// the dashboard; with false, every task, resource and assignment is merged as well.
		/// </summary>
		public void ConstructDashboard(ValdeTra.Mpp.MPPFile newFile, string fileName, MyDocument _document, bool quickprocessing = true)
		{
			// Collects failures of single entries without stopping the loop, so that one alert can
			// be shown at the end, even when the merge itself succeeded.
			bool error = false;

			try
			{
				// The root summary task must be created, scheduled and set as ProjectTask before
				// its dates and metrics are written below.
				ValdeTra.Mpp.Task projTask = ValdeTra.util.DashboardUtility.CreateTask(newFile, 0);
				projTask.Schedule();
				newFile.ProjectTask = projTask;

				// Start begins at DateTime.MaxValue and finish at DateTime.MinValue, so the first
				// loaded project always replaces them; the chained assignment writes header,
				// summary task and local variable in one step.
				DateTime startDate = newFile.ProjectHeader.StartDate = newFile.ProjectTask.Start.Date = DateTime.MaxValue; // max value
				DateTime endDate = newFile.ProjectHeader.FinishDate = newFile.ProjectTask.Finish.Date = DateTime.MinValue;
				newFile.ProjectHeader.ShowProjectSummaryTask = true;
				newFile.SetMetricsForTask(newFile.ProjectTask);

				newFile.OptionsViewDate = _document.mppFile.OptionsViewDate;

				var dashboardUtil = new DashboardUtility();
				// A dashboard with no projects falls back to the Task Sheet view.
				if (newFile.DashboardProjects.Count == 0)
				{
					newFile.DefaultViewName = MyDocument.GetRibbonText("kView_Task_Sheet");
				}

				foreach (string proj in newFile.DashboardProjects)
				{
					ValdeTra.Mpp.MPPFile file = new ValdeTra.Mpp.MPPFile();
					// Entries have the form "type:" + one digit + "path:" + location. For
					// "type:0path:/a/b.mpp", sproj is first "0path:/a/b.mpp", so type is 0,
					// "path:" is at index 1, and removing 6 characters leaves "/a/b.mpp". A
					// non-digit throws FormatException, which the outer catch handles, so no
					// further entries are processed.
					if (proj.IndexOf("type:") == 0)
					{
						var sproj = proj.Remove(0, "type:".Length);
						int type = int.Parse(sproj[0].ToString());
						if (sproj.IndexOf("path:") == 1)
						{
							sproj = sproj.Remove(0, "type:".Length + 1);
							// Type 0 reads a local path; a missing file or directory marks the
							// error and skips the entry, while any other exception reaches the
							// outer catch.
							if (type == 0)
							{
								try
								{
									file = DashboardDialog.ProcessDashboardProject(sproj, type, null, quickprocessing, _document);
								}
								catch (System.IO.FileNotFoundException) { error = true; continue; }
								catch (System.IO.DirectoryNotFoundException) { error = true; continue; }
							}
							// Type 1 downloads the location into memory first and skips the entry
							// when the downloader reports failure.
							if (type == 1)
							{
								var memStm = new System.IO.MemoryStream();
								var uploader = new UrlDownloader(memStm);
								uploader.Download(sproj);
								if (uploader.m_failure)
								{
									error = true;
									continue;
								}
								file = DashboardDialog.ProcessDashboardProject(sproj, type, memStm, quickprocessing, _document);
							}
							// Type 2 fetches the document from the "drive365" cloud consumer; any
							// exception here only skips the entry.
							if (type == 2)
							{
								try
								{
									var mem = clouds["drive365"].GetDocument(sproj) as System.IO.MemoryStream;
									file = DashboardDialog.ProcessDashboardProject(sproj, type, mem, quickprocessing, _document);
								}
								catch (System.Exception)
								{
									error = true;
									continue;
								}
							}
						}
						else
						{
							error = true;
							continue;
						}
					}
					else
					{
						error = true;
						continue;
					}

					// The summary task and header grow to the earliest start and latest finish of
					// all loaded projects, and startDate/endDate track the same bounds for the
					// final write-back after the loop.
					if (newFile.ProjectTask.Start.Date > file.ProjectHeader.StartDate)
					{
						newFile.ProjectTask.Start.Date = newFile.ProjectHeader.StartDate = file.ProjectHeader.StartDate;
						if (file.ProjectHeader.StartDate < startDate)
						{
							startDate = file.ProjectHeader.StartDate;
						}
					}
					if (newFile.ProjectTask.Finish.Date < file.ProjectHeader.FinishDate)
					{
						newFile.ProjectTask.Finish.Date = newFile.ProjectHeader.FinishDate = file.ProjectHeader.FinishDate;
						if (file.ProjectHeader.FinishDate > endDate)
						{
							endDate = file.ProjectHeader.FinishDate;
						}
					}

					file.ProjectHeader.ShowProjectSummaryTask = true;
					// Only the first loaded project's calendar is copied; later projects keep
					// theirs but it is not added.
					if (newFile.Calendars.Count == 0)
					{
						newFile.Calendars.Add(file.GetProjectCalendar());
						newFile.ProjectHeader.Calendar = file.GetProjectCalendar().Name;
					}

					// Every task gets a fresh unique ID from the shared dashboardUtil counter, so
					// IDs from different source files cannot collide in the merged file.
					foreach (Task task in file.AllTasks)
					{
						task.UniqueID = dashboardUtil.GetNextUniqueID();
						if (task.ID == 0)
						{
							ValdeTra.util.DashboardUtility.AddSubTask(newFile.ProjectTask, task);
							if (!quickprocessing)
							{
								foreach (Task subTask in task.ParentFile.AllTasks)
								{
									if (subTask.ParentTask != null)
										subTask.OutlineLevel = subTask.ParentTask.OutlineLevel + 1;
								}
							}
						}

						// In quick mode only the source summary task joins newFile.AllTasks; its
						// subtasks stay reachable through it but are not listed in the merged
						// file.
						if (!quickprocessing || task.ID == 0)
						{
							task.ParentFile = newFile;
							newFile.AllTasks.Add(task);
						}
					}

					if (!quickprocessing)
					{
						// resources

						foreach (Resource res in file.AllResources)
						{
							var assigned = false;
							// Resources are matched by name. A match absorbs the source resource's
							// assignments, work and interval items, and the source resource itself
							// is not added.
							foreach (Resource mres in newFile.AllResources)
							{
								if (res.Name == mres.Name)
								{
									// The source resource takes the merged resource's ID so that
									// anything still referring to it points at the surviving
									// entry.
									res.ID = res.UniqueID = mres.UniqueID;
									foreach (ResourceAssignment assig in res.ResourceAssignments)
									{
										assig.AssignmentUniqueID = dashboardUtil.GetNextResAssignmentUniqueID();
										assig.m_ParentResource = mres;
										assig.ParentFile = newFile;
										assig.ResourceID = assig.ResourceUniqueID = mres.UniqueID;
										mres.Work += assig.Work;
										mres.ResourceAssignments.Add(assig);
										newFile.AllResourceAssignments.Add(assig);
									}

									foreach (ResourceIntervalItem tpd in res.TPDList.m_IntervalItems)
									{
										mres.TPDList.m_IntervalItems.Add(tpd);
									}

									assigned = true;
									break;
								}
							}

							// An unmatched resource gets a new ID, its assignments are renumbered
							// and pointed at it, and it joins the merged resource list.
							if (!assigned)
							{
								res.ID = res.UniqueID = dashboardUtil.GetNextResourceUniqueID();
								res.ParentFile = newFile;
								res.Project = newFile.ProjectTask.Name;
								foreach (ResourceAssignment assig in res.ResourceAssignments)
								{
									assig.AssignmentUniqueID = dashboardUtil.GetNextResAssignmentUniqueID();
									assig.ResourceID = assig.ResourceUniqueID = res.UniqueID;
									assig.ParentFile = newFile;
									newFile.AllResourceAssignments.Add(assig);
								}

								newFile.AllResources.Add(res);
							}
						}
					}

					if (!quickprocessing)
					{
						// orphan assigments
						foreach (ResourceAssignment assign in file.AllResourceAssignments)
						{
							// Assignments whose task IsUnassigned are added here with fresh IDs.
							if (assign.Task.IsUnassigned)
							{
								assign.AssignmentUniqueID = dashboardUtil.GetNextResAssignmentUniqueID();
								assign.ParentFile = newFile;
								newFile.AllResourceAssignments.Add(assign);
							}
						}
					}
				}

				// When no project loaded, start falls back to now and finish to start, giving a
				// zero-length summary task.
				newFile.ProjectHeader.StartDate = newFile.ProjectTask.Start.Date = (startDate != DateTime.MaxValue) ? startDate : DateTime.Now;
				newFile.ProjectHeader.FinishDate = newFile.ProjectTask.Finish.Date = (endDate != DateTime.MinValue) ? endDate : newFile.ProjectHeader.StartDate;

				Task task1 = newFile.ProjectTask;
				// Duration is derived from the final start and finish, so it must come after the
				// two lines above.
				task1.Duration = DashboardUtility.GetDuration(task1.Start, task1.Finish);

				// The dashboard root gets fixed flags and all ten baselines cleared: zero cost and
				// work, zero duration, and DateTime.MinValue start and finish.
				task1.Active = new ValdeTra.Mpp.MPPBool(newFile, true);
				task1.Project = task1.Name;
				task1.Recurring = new ValdeTra.Mpp.MPPBool(newFile, false);
				task1.IsSubproject = false;
				task1.Type.TaskType = ValdeTra.Mpp.MPPTaskTypeEnum.FIXED_DURATION;
				task1.Baseline1Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline2Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline3Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline4Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline5Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline6Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline7Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline8Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline9Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline10Cost = new ValdeTra.Mpp.MPPCost(newFile, 0);
				task1.Baseline1Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline2Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline3Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline4Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline5Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline6Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline7Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline8Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline9Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline10Duration = new ValdeTra.Mpp.MPPDuration(newFile, 0, 3);
				task1.Baseline1Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline2Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline3Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline4Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline5Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline6Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline7Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline8Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline9Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline10Finish = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline1Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline2Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline3Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline4Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline5Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline6Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline7Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline8Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline9Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline10Start = new ValdeTra.Mpp.MPPDate(newFile, DateTime.MinValue);
				task1.Baseline1Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline2Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline3Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline4Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline5Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline6Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline7Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline8Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline9Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				task1.Baseline10Work = new ValdeTra.Mpp.MPPWork(newFile, 0);
				// Metrics are recomputed only after dates and fields are final, then
				// PostProcessing runs on the complete merged file.
				newFile.SetMetricsForTask(task1);
				newFile.PostProcessing();

				// Resources now carry assignments from several projects, so cached rollups are
				// reset and rebuilt.
				if (!quickprocessing)
				{
					foreach (Resource res in newFile.AllResources)
					{
						res.m_Rollup_Calculated = false;
						res.m_Rollup_Level = 0;
						res.RollupAssignmentsGroup.Clear();
						res.CalculateRollups(false);
					}
				}


				// Default View
				m_Reports = null;
				// The previous file is disposed before it is replaced by the merged one.
				if (_document.mppFile != null)
				{
					_document.mppFile.Dispose();
					_document.mppFile = null;
				}

				_document.mppFile = newFile;

				// Report print settings and HReports are built on the new file; print settings are
				// linked both ways between ViewData and settings.
				ViewData printViewData = new ViewData()
				{
					mFile = newFile
				};
				AdvancedPrintSettings advPrintSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.Unavailable, printViewData)
				{
					HasBorder = true,
					HasPageNumber = true,
					HasPrintButton = true,
					HasPrintPreviewButton = true,
					HasScalingFitInto = false,
					HasScaling = true
				};
				printViewData.AdvancedPrintSettings = advPrintSettings;
				_document.m_Reports = new HReports(_document.mppFile, advPrintSettings, lang);

				// Because m_Reports was cleared above, this always adopts the document's new
				// reports.
				if (m_Reports == null)
				{
					m_Reports = _document.m_Reports;
				}

				if (_document.mppFile == null)
				{
					return;
				}

				// The window title is the last segment after splitting on backslashes, so
				// "C:\a\b.mpp" gives "b.mpp", while a path without backslashes is used whole.
				String[] strArray = fileName.Split('\\');
				// Blocks the calling thread for three seconds before the window is updated.
				System.Threading.Thread.Sleep(3000);
				_document.WindowForSheet.Title = strArray[strArray.Length - 1];
				// Views must be constructed before the default view is looked up in Views below.
				_document.InitLeftSideViews(true);
				_document.ConstructViews();

				ViewData vd = _document.mppFile.Views[_document.mppFile.DefaultViewName];

				// For the Task Sheet with dashboard columns, a "Dashboard" table is built: an ID
				// column of width 7 first, then each listed field, with TASK_ID skipped so it is
				// not duplicated.
				if (vd.Name == MyDocument.GetRibbonText("kView_Task_Sheet") &&
				    _document.mppFile.DashboardColumns != null && _document.mppFile.DashboardColumns.Count != 0)
				{
					Table t = new Table("Dashboard", false, _document.mppFile.Lang);
					t.AutoAdjust = true;
					t.DateFormat = 255;
					vd.TableName = "Dashboard";
					Column col = new Column(t);
					col.FieldType = Column.TASK_ID;
					col.AlignData = col.AlignTitle = 1;
					col.Width = 7;
					col.HeaderWrapping = true;
					t.addColumn(col);
					foreach (int fieldid in _document.mppFile.DashboardColumns)
					{
						if (fieldid != Column.TASK_ID)
						{
							col = new Column(t);
							col.FieldType = fieldid;
							col.AlignData = col.AlignTitle = 1;
							// Widths: task name 50, duration 30, every other field 20.
							if (fieldid == Column.TASK_NAME)
								col.Width = 50;
							else if (fieldid == Column.TASK_DURATION)
								col.Width = 30;
							else
								col.Width = 20;
							col.HeaderWrapping = true;
							t.addColumn(col);
						}
					}

					vd.Table = t;
				}

				// Items are cloned from the file, sorted by SortFunctions, then replaced by a
				// clone of the sorted result, so later filtering does not touch the file's own
				// lists.
				if (vd.ItemsType == ValdeTra.Mpp.ClassType.CLASS_TASK)
				{
					vd.AllTasks = (ValdeTra.Support.Collections.ArrayList) _document.mppFile.AllTasks.Clone();
					new ValdeTra.Mpp.SortFunctions(vd.ItemsType, _document.mppFile).Sort(vd);
					vd.AllTasks = (ValdeTra.Support.Collections.ArrayList) vd.AllItemsSorted.Clone();
				}
				else
				{
					vd.AllResources = (ValdeTra.Support.Collections.ArrayList) _document.mppFile.AllResources.Clone();
					new ValdeTra.Mpp.SortFunctions(vd.ItemsType, _document.mppFile).Sort(vd);
					vd.AllResources = (ValdeTra.Support.Collections.ArrayList) vd.AllItemsSorted.Clone();
				}

				// The first filter whose name matches the default filter and whose type matches
				// the view's item type is chosen.
				foreach (ValdeTra.Mpp.Filter rf in _document.mppFile.Filters)
				{
					if (rf.Name == _document.mppFile.DefaultFilterName && rf.Type == vd.ItemsType)
					{
						vd.Filter = rf;
						break;
					}
				}

				// A saved visible-item list takes priority over the default filter, which is then
				// not applied.
				if (_document.mppFile.DefaultVisibleItems != null)
				{
					ValdeTra.Support.Collections.ArrayList tempDefaultVisibleList =
						(ValdeTra.Support.Collections.ArrayList) vd.AllTasks.Clone();

					if (vd.ItemsType == ValdeTra.Mpp.ClassType.CLASS_TASK)
					{
						vd.AllTasks.Clear();
						foreach (Task t in tempDefaultVisibleList)
						{
							if (_document.mppFile.DefaultVisibleItems.Contains(t.UniqueID))
							{
								vd.AllTasks.Add(t);
							}
							else
							{
								// A task not in the list is still shown if any ancestor is listed
								// and collapsed. Example: listed, collapsed parent P keeps
								// unlisted child C; if P is expanded, C is dropped.
								bool add = false;
								Task tparent = t.ParentTask;
								while (tparent != null)
								{
									if (_document.mppFile.DefaultVisibleItems.Contains(tparent.UniqueID) && tparent.Collapsed)
									{
										add = true;
										break;
									}
									else
									{
										tparent = tparent.ParentTask;
									}
								}

								if (add)
								{
									vd.AllTasks.Add(t);
								}
							}
						}
					}
					else
					{
						// Resources are indexed by unique ID, then re-added in the order of
						// DefaultVisibleItems; IDs with no resource are skipped.
						ValdeTra.Support.Collections.SortedList allResSorted =
							new ValdeTra.Support.Collections.SortedList();
						foreach (ValdeTra.Mpp.Resource r in vd.AllResources)
						{
							allResSorted.Add(r.UniqueID, r);
						}

						vd.AllResources.Clear();

						foreach (int uid in _document.mppFile.DefaultVisibleItems)
						{
							if (allResSorted.Contains(uid))
							{
								vd.AllResources.Add(allResSorted[uid]);
							}
						}
					}
				}
				else if (vd.Filter != null && !vd.Filter.IsNoFilter && !vd.Filter.RequestValues)
				{
					// Reached only without a saved visible-item list; filters that request values
					// are skipped here.
					if (vd.ItemsType == ValdeTra.Mpp.ClassType.CLASS_TASK)
					{
						vd.AllTasks = vd.Filter.FilterList(vd.AllTasks, false, vd.Name);
					}
					else
					{
						vd.AllResources = vd.Filter.FilterList(vd.AllResources, false, vd.Name);
					}
				}

				// The auto filter applies to task views only.
				if (vd.ItemsType == ValdeTra.Mpp.ClassType.CLASS_TASK && _document.mppFile.AutoFilterActive)
				{
					vd.AllTasks = vd.AutoFilter.AutoFilterList(vd.AllTasks, vd.Name);
				}

				// Grouping runs last, on the already sorted and filtered list.
				if (vd.ItemsType == ValdeTra.Mpp.ClassType.CLASS_TASK)
				{
					vd.AllTasks = vd.Group.GroupList(vd.AllTasks, _document.mppFile, vd.Name);
				}
				else
				{
					vd.AllResources = vd.Group.GroupList(vd.AllResources, _document.mppFile, vd.Name);
				}

				// A new unassigned resource is created for the new file and also shared with
				// Global.app.
				_document.UnassignedRes = new ValdeTra.Mpp.Resource(_document.mppFile, true);
				Global.app.UnassignedRes = _document.UnassignedRes; //Para el FilterEditor

				// Old subviews are removed before the default view is switched in.
				foreach (var view in _document.embeddedView.Subviews)
				{
					view.RemoveFromSuperview();
				}

				_document.SwitchToView(_document.mppFile.DefaultViewName, false);

				if (_document.mppFile.WindowSplit)
				{
					_document.RefreshEnableDisableButtons();
				}

				// Shows outline level 1 and reports loading as complete.
				Global.app.activeView.ShowLevel(1);
				_document.mppFile.RaiseLoadProgressChanged(100);

				if (_document.mppFile.ProjectHeader.ShowExternaLinkForm)
				{
					_document.mppFile.HasVisibleDifferences();
				}

				_document.mppFile.Sprints.ManageSprints(false, default(DateTime), false);
			}
			catch (MPXException e)
			{
				// Only the invalid-file message, translated or as its raw key, produces an alert;
				// other messages produce none.
				if (e.Message == lang.ValueForKeyNewLine("kException_InvalidFile") || e.Message == "kException_InvalidFile")
				{
					var alert = new NSAlert()
					{
						MessageText = lang.ValueForKeyNewLine("kException_InvalidFile")
					};
					alert.RunModal();
				}
			}
			catch (Exception)
			{
				// Any other exception shows the invalid-projects alert.
				var alert = new NSAlert()
				{
					MessageText = MyDocument.GetRibbonText("kDashboard_InvalidProjects")
				};
				alert.RunModal();
			}

			// Runs whether or not an exception was caught.
			_document.mppFile.IsXML = true;
			_document.RefreshEnableDisableButtons();

			// This alert can follow an exception alert, so the user may see two.
			if(error)
			{
				var alert = new NSAlert()
				{
					MessageText = MyDocument.GetRibbonText("kDashboard_InvalidProjects")
				};
				alert.RunModal();
			}
		}

		/// <summary>
		/// Creates an untitled document of type "com.microsoft.mpp" and attaches the consumer
		/// before its window controllers are made. If creation returns null, nothing happens and
		/// err is not inspected.
		/// </summary>
		public void OpenFromSharepointTaskList(PrinoZa.SharepointConsumer consumer)
		{
			NSError err;
			NSObject retD = NSDocumentController.SharedDocumentController.MakeUntitledDocument("com.microsoft.mpp", out err);
			if (retD != null)
			{
				MyDocument doc = (MyDocument)retD;
				doc.SharePointConsumer = consumer;

				doc.MakeWindowControllers();
				NSDocumentController.SharedDocumentController.AddDocument(doc);
				doc.WindowControllers[0].ShowWindow(this);
			}
		}

		/// <summary>
		/// Returns true when any open document uses the "drive365" consumer (compared
		/// case-insensitively) and its fileLocation Equals the given item.
		/// </summary>
		public bool IsDrive365FileAlreadyOpened(PrinoZa.CloudItem cloudItem)
		{
			MyDocumentController documentController = NSDocumentController.SharedDocumentController as MyDocumentController;
			foreach (MyDocument doc in documentController.Documents)
			{
				if (doc.fileLocation != null && doc.fileLocation.cloudConsumer != null && doc.fileLocation.cloudConsumer.ToLower() == "drive365")
				{
					if (doc.fileLocation.Equals(cloudItem))
						return true;
				}
			}

			return false;
		}


		public static string OpenFromLocationCloudConsumer { get; set; }
	}
}
