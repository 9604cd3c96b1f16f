/*
 * Copies one published project into an MPP file object: custom field definitions, project header
 * settings, tasks, task links, resources and assignments. Custom field definitions go into a new
 * ecf and get generated ids, which are written back onto the items of customFields so that task
 * and resource values can be filed under them. Tasks and resources are created in source order,
 * and dictionaries from source Guids to the created objects let links and assignments be resolved
 * afterwards. After the tasks are created, the task list is sorted and its ID indexes rebuilt.
 * Links, resources and assignments are added only after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using PrinoZa.Utils.ExtensionMethods;

namespace PrinoZa
{
	public partial class ProjectConsumer : SharepointConsumer
	{
		/// <summary>
		/// Fills an MPPFile from the published project in a fixed order. Custom fields come first
		/// because task and resource values are looked up by their generated ids. Tasks come before
		/// links and assignments because both resolve their tasks through taskLookup.
		/// </summary>
		private void ProjectGetData(PublishedProject project, MPPFile file)
		{
			// Maps each source task Guid to the Task created for it. Dictionary.Add throws on a
			// repeated Guid, so every source task id must be unique and must differ from
			// project.SummaryTaskId.
			Dictionary<Guid, Task> taskLookup = new Dictionary<Guid, Task>();
			// Maps each source resource Guid to its created Resource so that assignments can find
			// their resource later.
			Dictionary<Guid, Resource> resourceLookup = new Dictionary<Guid, Resource>();

			// A fresh container on every call, so the field and value lists built below hold only
			// this project's data.
			ecf = new EnterpriseCustomFields();

			// Ids are pre-incremented, so the first custom field gets 32769, the second 32770 and
			// so on. Every item consumes an id, even one whose entity type is neither Task nor
			// Resource.
			int fieldId = 32768;

			foreach (var projectField in customFields.Items)
			{
				// Writing the id back onto the source item lets the value loops further down go
				// from an InternalName to the matching Task_Fields or Resource_Fields entry.
				projectField.fieldId = ++fieldId;
				var field = new CustomField();

				field.Name = projectField.Name;
				field.EnterpriseId = projectField.InternalName;
				// ToString is called on the default value with no null check, so it must be set.
				// Hyphens are removed, for example "ab-cd" becomes "Entry_abcd".
				field.LookupDefaultValue = "Entry_" + projectField.LookupDefaultValue.ToString().Replace("-", "");
				// A field that has lookup entries becomes a value list whose keys are entry
				// internal names and whose values are the entries' full values. The value loops
				// use this attribute to decide whether to translate a stored value.
				if (projectField.LookupTable.Entries != null)
				{
					field.CustomAttribute = CustomField.CustomAttributes.ValueList;
					foreach (var projectLookupEntry in projectField.LookupTable.Entries.Items)
					{
						field.LookupTable.Add(projectLookupEntry.InternalName, projectLookupEntry.FullValue);
					}
				}

				// Only these six source types are mapped. Any other type leaves field.Type at
				// whatever CustomField starts with.
				if (projectField.FieldType == CustomFieldType.COST)
					field.Type = CustomField.FieldType.Cost;
				if (projectField.FieldType == CustomFieldType.DATE)
					field.Type = CustomField.FieldType.Date;
				if (projectField.FieldType == CustomFieldType.DURATION)
					field.Type = CustomField.FieldType.Duration;
				if (projectField.FieldType == CustomFieldType.FINISHDATE)
					field.Type = CustomField.FieldType.Finish;
				if (projectField.FieldType == CustomFieldType.FLAG)
					field.Type = CustomField.FieldType.Flag;
				if (projectField.FieldType == CustomFieldType.NUMBER)
					field.Type = CustomField.FieldType.Number;

				// The entity type name chooses the dictionary. A field of any other entity type is
				// registered in neither dictionary.
				if (projectField.EntityType.Name == "Task")
				{
					ecf.Task_Fields.Add(projectField.fieldId, field);
				}
				if (projectField.EntityType.Name == "Resource")
				{
					ecf.Resource_Fields.Add(projectField.fieldId, field);
				}
			}

			// Resources copy this tab name into their Project property further down, so it has to
			// be set first.
			file.ProjectHeader.ProjectTab = project.Name;

			file.Options = new Options(new byte[0]);
			file.OptionsViewDate = new OptionsViewDate(file.Lang);

			// Header dates, time defaults, work units and currency settings are taken from the
			// project only for the Online version. Otherwise they keep whatever the file already
			// holds.
			if (Version == Versions.Online)
			{
				// The chained assignment gives the saved and current start the same value. The
				// finish on the next line is handled the same way.
				file.ProjectHeader.SavedStartDate = file.ProjectHeader.StartDate = project.StartDate;
				file.ProjectHeader.SavedFinishDate = file.ProjectHeader.FinishDate = project.FinishDate;
				file.ProjectHeader.DateCreated = project.CreatedDate;
				file.ProjectHeader.DateLastUpdated = project.LastSavedDate;
				file.ProjectHeader.StatusDate = project.StatusDate;
				file.ProjectHeader.WeekStartDay = (int)project.WeekStartDay;
				file.ProjectHeader.FiscalYear = (int)project.FiscalYearStartMonth;
				var dateTimeSettings = file.DateTimeSettings;
				dateTimeSettings.setDefaultStartTime = project.DefaultStartTime;
				dateTimeSettings.setDefaultEndTime = project.DefaultFinishTime;

				var defaultSettings = file.DefaultSettings;
				// Minutes are converted to hours as a float, so 480 minutes per day gives 8 and
				// 2400 minutes per week gives 40.
				defaultSettings.setDefaultHoursInDay = project.MinutesPerDay / 60f;
				defaultSettings.setDefaultHoursInWeek = project.MinutesPerWeek / 60f;
				defaultSettings.setDefaultStandardRate = new MPXRate((double)project.DefaultStandardRate, 1);
				defaultSettings.setDefaultWorkUnits = (int)project.DefaultWorkFormat;
				defaultSettings.setSplitInProgressTasks = project.SplitInProgress;

				var currencySettings = file.CurrencySettings;
				currencySettings.CurrencyDigits = project.CurrencyDigits;
				currencySettings.CurrencySymbol = project.CurrencySymbol;
				currencySettings.SymbolPosition = project.CurrencyPosition.ToMPPSymbolPosition();
				// Runs after digits, symbol and position are set, so the currency format is
				// rebuilt from the new values.
				file.UpdateCurrencyFormat("");

				file.Options.Schedule.WorkTypeUnits = MPPUtility.getDurationUnits((int)project.DefaultWorkFormat);
			}

			// A running counter that numbers tasks here. It is reset and reused later for resource
			// ids and assignment ids.
			int taskID = 0;

			// The file's task with unique ID 0 stands for the project summary task. Because it is
			// mapped under SummaryTaskId, regular tasks are numbered from 1 and can resolve the
			// summary as their parent.
			taskLookup.Add(project.SummaryTaskId, file.getTaskByUniqueID(0));
			this.TaskGetData(file.getTaskByUniqueID(0), project.ProjectSummaryTask);

			foreach (var projectTask in project.Tasks.Items)
			{
				// A task whose Start equals DateTime.MinValue is treated as a blank row. It still
				// receives ids and a lookup entry, so links and assignments can refer to it, but
				// it gets no parent, no data and no custom values.
				bool isNull = projectTask.Start == DateTime.MinValue;

				taskID++;

				Task curTask = file.addTask();

				taskLookup.Add(projectTask.Id, curTask);

				// UniqueID, ID and VisibleID all equal the task's 1-based position in
				// project.Tasks.
				curTask.UniqueID = taskID;
				curTask.ID = taskID;
				curTask.VisibleID = curTask.ID;
				curTask.IsNull = (bool)new MPPBool(file, isNull);

				if (!isNull)
				{
					// At this point taskLookup holds only the summary task and the tasks earlier
					// in the list.
					Task parentTask = TaskGetParent((Guid)projectTask.Parent.Id, taskLookup);
					curTask.ParentTask = parentTask;

					this.TaskGetData(curTask, projectTask);

					// Each custom value is matched to its definition by InternalName, and keys
					// with no definition are skipped. For value-list fields, the stored entry
					// internal name is translated to its full value; if no entry matches, val
					// stays null and nothing is recorded. Other values are stored as they are,
					// under the task's UniqueID and the field's generated id.
					foreach (KeyValuePair<string, object> customField in projectTask.Custom)
					{
						var projCustomField = customFields.Items.Where((item) => item.InternalName == customField.Key).FirstOrDefault();
						if (projCustomField != null)
						{
							object val = null;
							var customField2 = (CustomField)ecf.Task_Fields[projCustomField.fieldId];
							if (customField2.CustomAttribute == CustomField.CustomAttributes.ValueList)
							{
								val = projCustomField.LookupTable.Entries.Items.Where((item) => item.InternalName == (string)customField.Value).FirstOrDefault()?.FullValue;
							}
							else
							{
								val = customField.Value;
							}
							if (val != null)
								ecf.Task_Values.Add(new EnterpriseCustomFields.ValueItem(curTask.UniqueID, projCustomField.fieldId, val));

						}
					}

					if (curTask.UniqueID == 0 && file.ProjectHeader.IsFirst)
					{
						file.ProjectHeader.Priority = curTask.Priority;
						file.ProjectHeader.StartSoon = curTask.ConstraintType.Type == ConstraintTypeEnum.AS_SOON_AS_POSSIBLE;
					}

					if (curTask.UniqueID >= 0)
					{
						// For every non-null task the header ranges are widened. A header date
						// before 1980 counts as unset and is replaced first; then the earliest
						// actual start and the latest actual finish are kept. For example, an
						// unset header ActualStart followed by tasks starting on day 10 and day 5
						// ends at day 5.
						if (!curTask.IsNull)
						{
							// The flag is cleared at the first non-null task.
							file.ProjectHeader.IsFirst = false;
							if (curTask.ActualStart.IsValid())
							{
								if (file.ProjectHeader.ActualStart.Year < 1980)
								{
									file.ProjectHeader.ActualStart = curTask.ActualStart.Date;
								}
								if (curTask.ActualStart.Date.Ticks < file.ProjectHeader.ActualStart.Ticks)
								{
									file.ProjectHeader.ActualStart = curTask.ActualStart.Date;
								}
							}
							// BaselineStart is seeded from the header StartDate, then lowered to
							// the earliest of StartDate and any valid task baseline start.
							// BaselineFinish below is handled the same way, raised to the latest.
							if (file.ProjectHeader.BaselineStart.Year < 1980)
							{
								file.ProjectHeader.BaselineStart = file.ProjectHeader.StartDate;
							}
							if (file.ProjectHeader.StartDate.Ticks < file.ProjectHeader.BaselineStart.Ticks)
							{
								file.ProjectHeader.BaselineStart = file.ProjectHeader.StartDate;
							}
							if (curTask.BaselineStart.IsValid())
							{
								if (curTask.BaselineStart.Date.Ticks < file.ProjectHeader.BaselineStart.Ticks)
								{
									file.ProjectHeader.BaselineStart = curTask.BaselineStart.Date;
								}
							}
							if (curTask.ActualFinish.IsValid())
							{
								if (file.ProjectHeader.ActualFinish.Year < 1980)
								{
									file.ProjectHeader.ActualFinish = curTask.ActualFinish.Date;
								}
								if (curTask.ActualFinish.Date.Ticks > file.ProjectHeader.ActualFinish.Ticks)
								{
									file.ProjectHeader.ActualFinish = curTask.ActualFinish.Date;
								}
							}
							if (file.ProjectHeader.BaselineFinish.Year < 1980)
							{
								file.ProjectHeader.BaselineFinish = file.ProjectHeader.FinishDate;
							}
							if (file.ProjectHeader.FinishDate.Ticks > file.ProjectHeader.BaselineFinish.Ticks)
							{
								file.ProjectHeader.BaselineFinish = file.ProjectHeader.FinishDate;
							}
							if (curTask.BaselineFinish.IsValid())
							{
								if (curTask.BaselineFinish.Date.Ticks > file.ProjectHeader.BaselineFinish.Ticks)
								{
									file.ProjectHeader.BaselineFinish = curTask.BaselineFinish.Date;
								}
							}
						}
					}
				}
			}

			var taskComparer = new TaskComparer();

			//Deal with sorting the lists.
			file.AllTasks.Sort(taskComparer);

			// Both indexes are rebuilt from scratch out of the sorted list. Walking it backwards
			// with ContainsKey keeps the task that comes later in sorted order when two tasks
			// share a UniqueID or ID.
			file.TasksUniqueIDs = new ValdeTra.Support.Collections.SortedList();
			file.TasksIDs = new ValdeTra.Support.Collections.SortedList<int, Task>();

			// Because the walk is backwards, each null task gets the outline level of the nearest
			// non-null task after it, or 0 if there is none. For example, in sorted [A level 2,
			// null, B level 3] the null task gets 3.
			int currentOutline = 0;

			ValdeTra.Mpp.Task task2 = null;
			for (int i = file.AllTasks.Count - 1; i >= 0; i--)
			{
				task2 = (ValdeTra.Mpp.Task)file.AllTasks[i];

				if (!file.TasksUniqueIDs.ContainsKey(task2.UniqueID))
				{
					file.TasksUniqueIDs.Add(task2.UniqueID, task2);
				}
				if (!file.TasksIDs.ContainsKey(task2.ID))
				{
					file.TasksIDs.Add(task2.ID, task2);
				}

				if (task2.IsNull)
				{
					task2.OutlineLevel = currentOutline;
					// A null task is blanked: flags false, durations and costs zero, all four
					// dates at the project start date, an empty name, and priority and type 0.
					task2.Marked = task2.Milestone = task2.Critical = task2.HideBar = task2.Rollup = task2.Summary = new MPPBool(file, false);
					task2.BaselineDuration = task2.Duration = new MPPDuration(file, 0, 0);
					task2.BaselineStart = task2.BaselineFinish = task2.Start = task2.Finish = new MPPDate(file, file.ProjectHeader.StartDate);
					task2.Deadline = new MPPDate(file, DateTime.MinValue);
					task2.Name = "";
					task2.Priority = 0;
					task2.Type = new MPPTaskType(file, 0);
					task2.BaselineCost = task2.Cost = new MPPCost(file, 0L);
				}
				else
				{
					currentOutline = task2.OutlineLevel;
				}
			}

			// Both ends of a link must be in taskLookup, otherwise the indexer throws
			// KeyNotFoundException. The dependency type is cast numerically to RelationEnum, and
			// the lag is set to zero whatever the source holds.
			foreach (var projectLink in project.TaskLinks.Items)
			{
				var startTask = taskLookup[(Guid)projectLink.Start.Id];
				var endTask = taskLookup[(Guid)projectLink.End.Id];

				int type = (int)projectLink.DependencyType;

				// The relation is recorded on both tasks: as a predecessor of the end task and as
				// a successor of the start task.
				MPPRelation relation = endTask.addPredecessor(startTask, file);
				relation.Type = (RelationEnum)type;
				relation.Duration = new MPPDuration(file, new TimeSpan(0L));

				MPPRelation relation2 = startTask.addSuccessor(endTask, file);
				relation2.Type = (RelationEnum)type;
				relation2.Duration = new MPPDuration(file, new TimeSpan(0L));
			}

			// Resources get 1-based UniqueID and ID values in source order. Dictionary.Add throws
			// if a resource Guid appears twice.
			taskID = 0;
			foreach (var projectResource in project.ProjectResources.Items)
			{
				taskID++;

				Resource curResource = file.addResource();
				resourceLookup.Add(projectResource.Id, curResource);

				curResource.UniqueID = taskID;
				curResource.ID = taskID;
				curResource.IsNull = false;

				bool isNull = false;
				// Every resource in this loop gets the same project calendar object as its
				// ResourceCalendar, and that calendar's name as its BaseCalendar.
				MPXCalendar calendar = file.GetProjectCalendar();

				// Only cost, work, availability, dates and descriptive fields come from the
				// source. The numbered custom slots, flags, texts and outline codes are reset to
				// zero, false, empty or DateTime.MinValue.
				curResource.AccrueAt = new MPPAccrueAt(file, 0);
				curResource.ActualCost = new MPPCost(file, projectResource.ActualCost);
				curResource.ActualFinish = new MPPDate(file, DateTime.MinValue);
				curResource.ActualOvertimeCost = new MPPCost(file, projectResource.ActualOvertimeCost);
				curResource.ActualOvertimeWork = new MPPWork(file, projectResource.ActualOvertimeWorkTimeSpan);
				curResource.ActualStart = new MPPDate(file, DateTime.MinValue);
				curResource.ActualWork = new MPPWork(file, projectResource.ActualWorkTimeSpan);
				curResource.ACWP = new MPPCost(file, 0L);
				curResource.AssignmentDelay = new MPPDuration(file, 0, -1);
				curResource.Assignment = new MPPBool(file, false);
				curResource.AssignmentFinish = new MPPDate(file, DateTime.MaxValue);
				curResource.AssignmentStart = new MPPDate(file, DateTime.MinValue);
				curResource.AssignmentUnits = new MPPPercent(file, 0);
				curResource.AvailableFrom = new MPPDate(file, projectResource.AvailableFrom);
				curResource.AvailableTo = new MPPDate(file, projectResource.AvailableTo);
				curResource.BaseCalendar = calendar.Name;
				curResource.BaselineCost = new MPPCost(file, projectResource.BaselineCost);
				curResource.BaselineFinish = new MPPDate(file, DateTime.MinValue);
				curResource.BaselineStart = new MPPDate(file, DateTime.MinValue);
				curResource.BaselineWork = new MPPWork(file, projectResource.BaselineWorkTimeSpan);
				curResource.BCWP = new MPPCost(file, projectResource.BudetCostWorkPerformed);
				curResource.BCWS = new MPPCost(file, projectResource.BudgetedCostWorkScheduled);
				curResource.BookingType = new MPPBookingType(file, 0);
				curResource.CanLevel = new MPPBool(file, true);
				curResource.Code = "";
				curResource.Confirmed = new MPPBool(file, false);
				curResource.Cost = new MPPCost(file, projectResource.Cost);
				curResource.CostPerUse = new MPPCost(file, 0L);
				curResource.CostRateTable = new MPPCostRateTable(file, MPPCostRateTableEnum.A);
				curResource.Cost1 = new MPPCost(file, 0m);
				curResource.Cost2 = new MPPCost(file, 0m);
				curResource.Cost3 = new MPPCost(file, 0m);
				curResource.Cost4 = new MPPCost(file, 0m);
				curResource.Cost5 = new MPPCost(file, 0m);
				curResource.Cost6 = new MPPCost(file, 0m);
				curResource.Cost7 = new MPPCost(file, 0m);
				curResource.Cost8 = new MPPCost(file, 0m);
				curResource.Cost9 = new MPPCost(file, 0m);
				curResource.Cost10 = new MPPCost(file, 0m);
				curResource.CV = new MPPCost(file, projectResource.CostVarianceAtCompletion);
				curResource.Date1 = new MPPDate(file, DateTime.MinValue);
				curResource.Date2 = new MPPDate(file, DateTime.MinValue);
				curResource.Date3 = new MPPDate(file, DateTime.MinValue);
				curResource.Date4 = new MPPDate(file, DateTime.MinValue);
				curResource.Date5 = new MPPDate(file, DateTime.MinValue);
				curResource.Date6 = new MPPDate(file, DateTime.MinValue);
				curResource.Date7 = new MPPDate(file, DateTime.MinValue);
				curResource.Date8 = new MPPDate(file, DateTime.MinValue);
				curResource.Date9 = new MPPDate(file, DateTime.MinValue);
				curResource.Date10 = new MPPDate(file, DateTime.MinValue);
				curResource.Duration1 = new MPPDuration(file, 0, -1);
				curResource.Duration2 = new MPPDuration(file, 0, -1);
				curResource.Duration3 = new MPPDuration(file, 0, -1);
				curResource.Duration4 = new MPPDuration(file, 0, -1);
				curResource.Duration5 = new MPPDuration(file, 0, -1);
				curResource.Duration6 = new MPPDuration(file, 0, -1);
				curResource.Duration7 = new MPPDuration(file, 0, -1);
				curResource.Duration8 = new MPPDuration(file, 0, -1);
				curResource.Duration9 = new MPPDuration(file, 0, -1);
				curResource.Duration10 = new MPPDuration(file, 0, -1);
				curResource.EmailAddress = projectResource.Email;
				curResource.Finish = new MPPDate(file, projectResource.Finish);
				curResource.Finish1 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish2 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish3 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish4 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish5 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish6 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish7 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish8 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish9 = new MPPDate(file, DateTime.MinValue);
				curResource.Finish10 = new MPPDate(file, DateTime.MinValue);
				curResource.Flag1 = new MPPBool(file, false);
				curResource.Flag2 = new MPPBool(file, false);
				curResource.Flag3 = new MPPBool(file, false);
				curResource.Flag4 = new MPPBool(file, false);
				curResource.Flag5 = new MPPBool(file, false);
				curResource.Flag6 = new MPPBool(file, false);
				curResource.Flag7 = new MPPBool(file, false);
				curResource.Flag8 = new MPPBool(file, false);
				curResource.Flag9 = new MPPBool(file, false);
				curResource.Flag10 = new MPPBool(file, false);
				curResource.Flag11 = new MPPBool(file, false);
				curResource.Flag12 = new MPPBool(file, false);
				curResource.Flag13 = new MPPBool(file, false);
				curResource.Flag14 = new MPPBool(file, false);
				curResource.Flag15 = new MPPBool(file, false);
				curResource.Flag16 = new MPPBool(file, false);
				curResource.Flag17 = new MPPBool(file, false);
				curResource.Flag18 = new MPPBool(file, false);
				curResource.Flag19 = new MPPBool(file, false);
				curResource.Flag20 = new MPPBool(file, false);
				curResource.Generic = new MPPBool(file, projectResource.IsGenericResource);
				curResource.Group = projectResource.Group;
				curResource.GroupBySummary = new MPPBool(file, false);
				curResource.Hyperlink = "";
				curResource.HyperlinkAddress = "";
				curResource.HyperlinkSubAddress = "";
				// The href is the address alone when the sub-address is empty, otherwise
				// address#sub-address. With both empty here it comes out as an empty string.
				curResource.HyperlinkHref = curResource.HyperlinkSubAddress == "" ? curResource.HyperlinkAddress : curResource.HyperlinkAddress + "#" + curResource.HyperlinkSubAddress;
				curResource.Inactive = new MPPBool(file, false);
				curResource.Initials = projectResource.Initials;
				curResource.LevelingDelay = new MPPDuration(file, 0, -1);
				curResource.LinkedFields = new MPPBool(file, false);
				curResource.MaterialLabel = projectResource.MaterialLabel;
				// Capacity is a fraction and MPPPercent takes a percentage, so a capacity of 0.5
				// becomes 50.
				curResource.MaxUnits = new MPPPercent(file, projectResource.MaximumCapacity * 100);
				curResource.Name = projectResource.Name;
				curResource.NotesText = projectResource.Notes;
				// The RTF notes are generated from NotesText, so NotesText must be set first.
				curResource.Notes = file.GetNotesRTF(curResource.NotesText);
				curResource.Number1 = new MPPNumber(file, 0.0);
				curResource.Number2 = new MPPNumber(file, 0.0);
				curResource.Number3 = new MPPNumber(file, 0.0);
				curResource.Number4 = new MPPNumber(file, 0.0);
				curResource.Number5 = new MPPNumber(file, 0.0);
				curResource.Number6 = new MPPNumber(file, 0.0);
				curResource.Number7 = new MPPNumber(file, 0.0);
				curResource.Number8 = new MPPNumber(file, 0.0);
				curResource.Number9 = new MPPNumber(file, 0.0);
				curResource.Number10 = new MPPNumber(file, 0.0);
				curResource.Number11 = new MPPNumber(file, 0.0);
				curResource.Number12 = new MPPNumber(file, 0.0);
				curResource.Number13 = new MPPNumber(file, 0.0);
				curResource.Number14 = new MPPNumber(file, 0.0);
				curResource.Number15 = new MPPNumber(file, 0.0);
				curResource.Number16 = new MPPNumber(file, 0.0);
				curResource.Number17 = new MPPNumber(file, 0.0);
				curResource.Number18 = new MPPNumber(file, 0.0);
				curResource.Number19 = new MPPNumber(file, 0.0);
				curResource.Number20 = new MPPNumber(file, 0.0);
				curResource.OutlineCode1 = "";
				curResource.OutlineCode2 = "";
				curResource.OutlineCode3 = "";
				curResource.OutlineCode4 = "";
				curResource.OutlineCode5 = "";
				curResource.OutlineCode6 = "";
				curResource.OutlineCode7 = "";
				curResource.OutlineCode8 = "";
				curResource.OutlineCode9 = "";
				curResource.OutlineCode10 = "";
				curResource.Overallocated = new MPPBool(file, projectResource.IsOverAllocated);
				curResource.OvertimeCost = new MPPCost(file, projectResource.OvertimeCost);
				curResource.OvertimeRate = new MPPRate(file, 0.0);
				curResource.OvertimeWork = new MPPWork(file, projectResource.OvertimeWorkTimeSpan);
				// Peak is built from the total hours of PeakWorkTimeSpan, so a span of 1.5 hours
				// gives 1.5.
				curResource.Peak = new MPPPercent(file, projectResource.PeakWorkTimeSpan.TotalHours);
				curResource.Phonetics = projectResource.Phonetics;
				curResource.PercentWorkComplete = new MPPPercent(file, projectResource.PercentWorkComplete);
				curResource.Project = file.ProjectHeader.ProjectTab;
				curResource.RBS = "";
				curResource.RegularWork = new MPPWork(file, projectResource.RegularWorkTimeSpan);
				curResource.RemainingCost = new MPPCost(file, projectResource.RemainingCost);
				curResource.RemainingOvertimeCost = new MPPCost(file, projectResource.RemainingOvertimeCost);
				curResource.RemainingOvertimeWork = new MPPWork(file, projectResource.RemainingOvertimeWorkTimeSpan);
				curResource.RemainingWork = new MPPWork(file, projectResource.RemainingWorkTimeSpan);
				curResource.ResponsePending = new MPPBool(file, false);
				curResource.ResourceCalendar = calendar;
				if (isNull)
				{
					curResource.ResourceCalendar.Name = curResource.Name;
				}
				// The source standard rate is treated as a rate per hour and converted to decimal.
				curResource.StandardRate = new MPPRate(file, (decimal)projectResource.StandardRate, TimeUnitsEnum.HOURS);
				curResource.Start = new MPPDate(file, projectResource.Start);
				curResource.Start1 = new MPPDate(file, DateTime.MinValue);
				curResource.Start2 = new MPPDate(file, DateTime.MinValue);
				curResource.Start3 = new MPPDate(file, DateTime.MinValue);
				curResource.Start4 = new MPPDate(file, DateTime.MinValue);
				curResource.Start5 = new MPPDate(file, DateTime.MinValue);
				curResource.Start6 = new MPPDate(file, DateTime.MinValue);
				curResource.Start7 = new MPPDate(file, DateTime.MinValue);
				curResource.Start8 = new MPPDate(file, DateTime.MinValue);
				curResource.Start9 = new MPPDate(file, DateTime.MinValue);
				curResource.Start10 = new MPPDate(file, DateTime.MinValue);
				curResource.SV = new MPPCost(file, projectResource.ScheduleCostVariance);
				curResource.TaskSummaryName = "";
				curResource.TeamStatusPending = new MPPBool(file, false);
				curResource.Text1 = "";
				curResource.Text2 = "";
				curResource.Text3 = "";
				curResource.Text4 = "";
				curResource.Text5 = "";
				curResource.Text6 = "";
				curResource.Text7 = "";
				curResource.Text8 = "";
				curResource.Text9 = "";
				curResource.Text10 = "";
				curResource.Text11 = "";
				curResource.Text12 = "";
				curResource.Text13 = "";
				curResource.Text14 = "";
				curResource.Text15 = "";
				curResource.Text16 = "";
				curResource.Text17 = "";
				curResource.Text18 = "";
				curResource.Text19 = "";
				curResource.Text20 = "";
				curResource.Text21 = "";
				curResource.Text22 = "";
				curResource.Text23 = "";
				curResource.Text24 = "";
				curResource.Text25 = "";
				curResource.Text26 = "";
				curResource.Text27 = "";
				curResource.Text28 = "";
				curResource.Text29 = "";
				curResource.Text30 = "";
				// Every resource is typed WORK. The assignment loop therefore picks each
				// resource's own calendar rather than the project calendar.
				curResource.Type = new MPPResourceType(file, MPPResourceTypeEnum.WORK);
				curResource.UpdateNeeded = new MPPBool(file, false);
				curResource.VAC = new MPPCost(file, 0L);
				curResource.WindowsUserAccount = "";
				curResource.Work = new MPPWork(file, projectResource.WorkTimeSpan);
				curResource.Workgroup = new MPPWorkgroup(file, MPPWorkgroupEnum.DEFAULT);

				// Resource custom values follow the same rules as task values: unknown keys are
				// skipped, value-list entries are translated or dropped, and results go to
				// Resource_Values under the resource UniqueID.
				foreach (KeyValuePair<string, object> customField in projectResource.Custom)
				{
					var projCustomField = customFields.Items.Where((item) => item.InternalName == customField.Key).FirstOrDefault();
					if (projCustomField != null)
					{
						object val = null;

						var customField2 = (CustomField)ecf.Resource_Fields[projCustomField.fieldId];
						if (customField2.CustomAttribute == CustomField.CustomAttributes.ValueList)
						{
							val = projCustomField.LookupTable.Entries.Items.Where((item) => item.InternalName == (string)customField.Value).FirstOrDefault()?.FullValue;
						}
						else
						{
							val = customField.Value;
						}

						if (val != null)
							ecf.Resource_Values.Add(new EnterpriseCustomFields.ValueItem(curResource.UniqueID, projCustomField.fieldId, val));
					}
				}
			}

			// The counter advances for every assignment, including skipped ones. An assignment
			// whose task is missing therefore leaves a gap in the AssignmentUniqueID sequence.
			taskID = 0;
			foreach (var assign in project.Assignments.Items)
			{
				taskID++;
				Guid taskGuid = (Guid)assign.Task.Id;
				Guid resGuid = (Guid)assign.Resource.Id;

				// ContainsKey guards mean a missing task makes the whole assignment be skipped. A
				// missing resource only yields a resource-less assignment on the task.
				Task curAssignedTask = taskLookup.ContainsKey(taskGuid) ? taskLookup[taskGuid] : null;
				Resource curAssignedResource = resourceLookup.ContainsKey(resGuid) ? resourceLookup[resGuid] : null;

				if (curAssignedTask != null)
				{
					MPXCalendar calendar = null;
					ResourceAssignment resourceAssignment;
					if (curAssignedResource != null)
					{
						// The assignment is attached to both the task and the resource so that it
						// can be reached from either side.
						resourceAssignment = curAssignedTask.addResourceAssignment(curAssignedResource);
						curAssignedResource.addResourceAssignment(resourceAssignment);
						// WORK resources use their own ResourceCalendar; other resource types fall
						// back to the project calendar.
						if (curAssignedResource.Type.ResourceType == MPPResourceTypeEnum.WORK)
							calendar = curAssignedResource.ResourceCalendar;
						else
							calendar = file.GetProjectCalendar();
					}
					else
					{
						// Without a resource, the assignment is added to the task alone and uses
						// the project calendar.
						resourceAssignment = curAssignedTask.addResourceAssignment();
						calendar = file.GetProjectCalendar();
					}

					resourceAssignment.AssignmentUniqueID = taskID;
					resourceAssignment.ActualCost = new MPPCost(file, assign.ActualCost);
					resourceAssignment.ActualFinish = new MPPDate(file, assign.ActualFinish);
					resourceAssignment.ActualStart = new MPPDate(file, assign.ActualStart);
					resourceAssignment.ActualWork = new MPPWork(file, assign.ActualWorkTimeSpan);
					resourceAssignment.BaselineCost = new MPPCost(file, assign.BaselineCost);
					resourceAssignment.BaselineFinish = new MPPDate(file, assign.BaselineFinish);
					resourceAssignment.BaselineStart = new MPPDate(file, assign.BaselineStart);
					resourceAssignment.BaselineWork = new MPPWork(file, assign.BaselineWorkTimeSpan);
					resourceAssignment.Calendar = calendar;
					resourceAssignment.Cost = new MPPCost(file, assign.Cost);
					resourceAssignment.Created = new MPPDate(file, assign.Created);
					resourceAssignment.Finish = new MPPDate(file, assign.Finish);
					resourceAssignment.LinkedFields = new MPPBool(file, false);
					resourceAssignment.NotesText = assign.Notes;
					resourceAssignment.Notes = file.GetNotesRTF(resourceAssignment.NotesText);
					resourceAssignment.resumeDate = assign.Resume;
					resourceAssignment.Start = new MPPDate(file, assign.Start);
					// Capacity 0.5 gives Units of 50 percent, and peak units divides back to 0.5.
					resourceAssignment.Units = new MPPPercent(file, assign.ResourceCapacity * 100);
					resourceAssignment.AssignmentPeakUnits = resourceAssignment.Units.Percent / 100;
					resourceAssignment.Work = new MPPWork(file, assign.WorkTimeSpan);
					resourceAssignment.WorkContour = new MPPWorkContour(file, 0);

					// Keys are the running counter, so within this call each key is new. The check
					// only skips ids the file already held.
					if (!file.AssignmentsByAssignID.ContainsKey(taskID))
					{
						file.AssignmentsByAssignID.Add(taskID, resourceAssignment);
					}
				}
			}
		}
	}
}
