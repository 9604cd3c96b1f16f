/*
 * Exposes a GraphQL query root over a project schedule file. Each public method is a resolver: it
 * fetches the file for the current request from the resolver context, reads tasks, resources,
 * goals or the project header, and maps them into the Models types. List resolvers return
 * IQueryable so HotChocolate's paging and filtering attributes can slice the mapped results.
 * Summary resolvers build a single model, or a list of label/value pairs, whose strings carry
 * Markdown bold and <br> separators. The week-based resolvers share ComputeWeekRange to turn a
 * word or week number into a date interval, and most resolvers swallow every exception and return
 * an empty list.
 */
using Velvario.Graph.Mpp.Extensions;
using Velvario.Graph.Mpp.Models;
using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.Support.Collections;
using HotChocolate;
using HotChocolate.Data;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvario.Graph.Mpp
{
	public class Query
	{
		/// <summary>
		/// Returns a fixed string that does not depend on the loaded file.
		/// </summary>
		public string Version() => "1.0.0";

		/// <summary>
		/// Maps the whole file into one ProjectModel; there is no try block, so an exception from
		/// GetMppFile or FromMpp propagates to the caller.
		/// </summary>
		public ProjectModel GetProject(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			var model = ProjectModel.FromMpp(mpp);
			return model;
		}

		/// <summary>
		/// HotChocolate applies these to the returned IQueryable: filtering on TaskModel fields,
		/// and offset paging with 5 items per page unless the request asks for more, plus a total
		/// count.
		/// </summary>
		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering()]
		public IQueryable<TaskModel> GetTasks(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			// Skips the first entry returned by GetAllTasks and drops null placeholders; several
			// of the task resolvers below apply the same Skip(1) and IsNull filter.
			var tasks = mpp
				.GetAllTasks()
				.Cast<Task>()
				.Skip(1)
				.Where(t => !t.IsNull);

			// Sorting by Id before AsQueryable gives paging a fixed order, so each offset returns
			// the same tasks on repeated requests. Mapping runs in memory; AsQueryable only wraps
			// the sequence for the middleware.
			var projectTasks = tasks
				.Select(t => TaskModel.FromMpp(mpp, t))
				.OrderBy(t => t.Id)
				.AsQueryable();

			return projectTasks;
		}

		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<GoalModel> GetGoals(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			// Every goal in the file's goal list is mapped, with no filtering before the request's
			// own filter argument.
			var tasksList = mpp.ProjectGoalsList.ProjectGoalsList;

			var projectGoals = tasksList
				.Select(g => GoalModel.FromMpp(mpp, g))
				.AsQueryable();

			return projectGoals;
		}

		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<ResourceModel> GetResources(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			var resources = mpp.GetAllResources();

			// Cast throws if an entry is not a Resource, and nothing here catches it.
			var projectResources = resources
				.Cast<Resource>()
				.Select(resource => ResourceModel.FromMpp(mpp, resource))
				.AsQueryable();

			return projectResources;
		}

		public int GetTasksCount(IResolverContext resolverContext)
		{
			IGraphMppFileProvider fileProvider = resolverContext.GetGraphMppFileProvider();
			MPPFile mpp = fileProvider.GetMppFile();

			// Counts every non-null task and then subtracts one; it does not use Skip(1) as
			// GetTasks does. A file with no non-null tasks gives -1.
			var tasksCount = mpp.GetAllTasks()
				.Cast<Task>()
				.Where(t => !t.IsNull)
				.Count() - 1;
			return tasksCount;
		}

		public int GetResourcesCount(IResolverContext resolverContext)
		{
			IGraphMppFileProvider fileProvider = resolverContext.GetGraphMppFileProvider();
			MPPFile mpp = fileProvider.GetMppFile();
			// Reads the count of AllResourcesMerged, which is a different member from the
			// GetAllResources list that GetResources pages over.
			var resourcesCount = mpp.AllResourcesMerged.Count;
			return resourcesCount;
		}

		public int GetLateTasksCount(IResolverContext resolverContext)
		{
			IGraphMppFileProvider fileProvider = resolverContext.GetGraphMppFileProvider();
			MPPFile mpp = fileProvider.GetMppFile();

			// Counts tasks after the first entry whose status type is LATE.
			var tasksCount = mpp.GetAllTasks()
				.Cast<Task>()
				.Skip(1)
				.Where(t => !t.IsNull && t.Status.StatusType == MPPStatusTypeEnum.LATE)
				.Count();

			return tasksCount;
		}

		public int GetMilestonesCount(IResolverContext resolverContext)
		{
			IGraphMppFileProvider fileProvider = resolverContext.GetGraphMppFileProvider();
			MPPFile mpp = fileProvider.GetMppFile();

			// Counts tasks after the first entry that are flagged as milestones.
			var count = mpp.GetAllTasks()
				.Cast<Task>()
				.Skip(1)
				.Where(t => !t.IsNull && t.Milestone).Count();

			return count;
		}

		public int GetProjectPhasesCount(IResolverContext resolverContext)
		{
			IGraphMppFileProvider fileProvider = resolverContext.GetGraphMppFileProvider();
			MPPFile mpp = fileProvider.GetMppFile();

			// Tasks at outline level 1 count as phases. The level filter runs before the IsNull
			// check, but only non-null tasks are counted.
			var count = mpp.GetAllTasks()
				.Cast<Task>()
				.Skip(1)
				.Where(t => t.OutlineLevel == 1)
				.Where(t => !t.IsNull).Count();
			return count;
		}

		/// <summary>
		/// Result of ComputeWeekRange: an inclusive Begin/End interval, whether the input was
		/// understood, and which kind of week it named.
		/// </summary>
		public class WeekRange
		{
			public DateTime Begin { get; set; }
			public DateTime End { get; set; }
			/// <summary>
			/// False means the input was not recognised, and Begin and End then both hold today's
			/// date; every caller checks this before using the range.
			/// </summary>
			public bool CanCompute { get; set; }
			/// <summary>
			/// Left at its default value, Last, when CanCompute is false, so it is only meaningful
			/// for computed ranges.
			/// </summary>
			public WeekType WeekType { get; set; }
		}

		public enum WeekType
		{
			Last,
			This,
			Next,
			Number
		}

		// Helper to compute week range based on input
		WeekRange ComputeWeekRange(string weekNumber, MPPFile file)
		{
			// Today in UTC at midnight. The "last", "this" and "next" ranges are anchored to the
			// week containing this date, not to the project's dates.
			DateTime launchDate = DateTime.UtcNow.Date; // Start of today
			DateTime projectStartDate = file.ProjectHeader.StartDate.Date;

			// Define current week range (Monday to Sunday)
			DateTime currentWeekStart = WorkingDayModel.GetWeekStart(launchDate, DayOfWeek.Monday);
			// Ends one second before the eighth day, so a week starting Monday at midnight ends
			// Sunday at 23:59:59.
			DateTime currentWeekEnd = currentWeekStart.AddDays(6).AddHours(23).AddMinutes(59).AddSeconds(59);

			// Define next and last week ranges
			DateTime nextWeekStart = currentWeekStart.AddDays(7);
			DateTime nextWeekEnd = nextWeekStart.AddDays(6).AddHours(23).AddMinutes(59).AddSeconds(59);
			DateTime lastWeekStart = currentWeekStart.AddDays(-7);
			// Invalid or empty input returns this object unchanged: Begin and End equal today and
			// CanCompute is false.
			var result = new WeekRange
			{
				Begin = launchDate,
				End = launchDate, // Placeholder for invalid input
				CanCompute = false // Default invalid state
			};

			if (!String.IsNullOrEmpty(weekNumber))
			{
				// ToLower makes matching case-insensitive, so "Last", "THIS" and "current" are all
				// accepted; "this" and "current" share one branch.
				switch (weekNumber.ToLower())
				{
					case "last":
						result.Begin = lastWeekStart;
						result.End = lastWeekStart.AddDays(6).AddHours(23).AddMinutes(59).AddSeconds(59);
						result.CanCompute = true;
						result.WeekType = WeekType.Last;
						break;

					case "this":
					case "current":
						// Takes the earlier of the week start and today; when today is on or after
						// the week start, this is simply currentWeekStart.
						result.Begin = launchDate >= currentWeekStart ? currentWeekStart : launchDate;
						result.End = currentWeekEnd;
						result.CanCompute = true;
						result.WeekType = WeekType.This;
						break;

					case "next":
						result.Begin = nextWeekStart;
						result.End = nextWeekEnd;
						result.CanCompute = true;
						result.WeekType = WeekType.Next;
						break;

					default:
						// Any other text must be a positive integer, so "0", "-1", "2.5" and "abc"
						// all leave CanCompute false.
						if (int.TryParse(weekNumber, out int weekNum) && weekNum > 0)
						{
							// Week 1 begins at the project start date and week n adds 7×(n−1)
							// days. For example, week 3 is the start date plus 14 days, which is
							// then passed to GetWeekStart with Monday as the first day.
							result.Begin = projectStartDate.AddDays((weekNum - 1) * 7);
							result.Begin = WorkingDayModel.GetWeekStart(result.Begin, DayOfWeek.Monday);
							result.End = result.Begin.AddDays(6).AddHours(23).AddMinutes(59).AddSeconds(59);
							result.CanCompute = true;
							result.WeekType = WeekType.Number;
						}
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Sums a named resource's work inside the chosen week. It returns one TaskModel that
		/// carries only TotalWorkHours, or an empty list when the week cannot be computed or
		/// anything throws.
		/// </summary>
		public IQueryable<TaskModel> GetTotalWorkHoursInAGivenWeek(IResolverContext resolverContext, string resourceName, string weekNumber)
		{
			try
			{
				var imagPath = resolverContext.GetMppFile();
				var weekResult = ComputeWeekRange(weekNumber, imagPath);

				if (weekResult.CanCompute)
				{
					// The running total starts at zero, and each of the resource's assignments
					// adds to it.
					var resWork = new MPXDuration(0, 1); //hours
					var curResource = imagPath.getResourceByName(resourceName);
					foreach (ResourceAssignment assignment in curResource.ResourceAssignments)
					{
						// Takes the duration that the assignment's TPDList yields for the week
						// interval and scales it by AssignmentPeakUnits. For example, 16 hours at
						// 0.5 peak units adds 8.
						var assignmentWork = assignment.TPDList.GetDurationForInterval(weekResult.Begin, weekResult.End, false);
						assignmentWork.Duration *= (double)assignment.AssignmentPeakUnits;
						resWork.Duration += assignmentWork.Duration;
					}

					// The cast to int truncates, so a total of 7.9 hours is reported as 7.
					var res = new TaskModel
					{
						TotalWorkHours = (int)resWork.Duration,
					};

					return new List<TaskModel>() { res }.AsQueryable();
				}
			}
			catch { }

			// Reached for an uncomputable week or for any swallowed exception; the empty result
			// does not distinguish between the two.
			return new List<TaskModel>().AsQueryable();
		}

		/// <summary>
		/// Prices every resource's work in the chosen week and returns one ProjectModel whose
		/// CostString holds the formatted total.
		/// </summary>
		public IQueryable<ProjectModel> GetTotalCostForTaskInXWeek(IResolverContext resolverContext, string weekNumber)
		{
			try
			{
				var imagPath = resolverContext.GetMppFile();
				var weekResult = ComputeWeekRange(weekNumber, imagPath);

				if (weekResult.CanCompute)
				{
					var resources = imagPath.AllResources;
					double computedCost = 0;

					foreach (var item in resources)
					{
						// Entries that are not Resource instances are skipped rather than failing
						// a cast.
						if (item is Resource resource)
						{
							foreach (ResourceAssignment assignment in resource.ResourceAssignments)
							{
								var assignmentWork = assignment.TPDList.GetDurationForInterval(weekResult.Begin, weekResult.End, false);
								assignmentWork.Duration *= (double)assignment.AssignmentPeakUnits;

								// Each assignment adds work × peak units × the resource's standard
								// rate. For example, 10 hours × 1.0 × 50 adds 500.
								computedCost += assignmentWork.Duration * (double)resource.StandardRate.Cost;
							}
						}
					}

					// The "C" format uses the current culture, so the currency symbol and
					// separators depend on the culture the service runs under.
					var cost = new MPPCost(imagPath, computedCost);

					var project = new ProjectModel
					{
						CostString = cost.Cost.ToString("C", System.Globalization.CultureInfo.CurrentCulture),
					};

					return new List<ProjectModel> { project }.AsQueryable();
				}
			}
			catch { }

			return new List<ProjectModel>().AsQueryable();
		}


		/// <summary>
		/// Sums the cost fields of non-summary tasks whose start date falls inside the week. A task
		/// that starts earlier and runs into the week is not included.
		/// </summary>
		public IQueryable<ProjectModel> GetProjectCostFieldFoTasksScheduledInXWeek(IResolverContext resolverContext, string weekNumber)
		{
			try
			{
				var imagPath = resolverContext.GetMppFile();
				var weekResult = ComputeWeekRange(weekNumber, imagPath);

				if (weekResult.CanCompute)
				{
					// This is a deferred query, so each of the five Sum calls below runs the
					// filter over all tasks again.
					IEnumerable<Task> tasks = imagPath.GetAllTasks()
							.Cast<Task>()
							.Skip(1)
							.Where(t => t != null && !t.Summary && !t.IsNull
								&& t.Start.Date >= weekResult.Begin && t.Start.Date <= weekResult.End);

					// Each sum uses the default ToString, so unlike GetTotalCostForTaskInXWeek
					// these strings carry no currency formatting.
					var project = new ProjectModel
					{
						CostString = tasks.Sum(t => t.Cost.Cost).ToString(),
						RemainingCost = tasks.Sum(t => t.RemainingCost.Cost).ToString(),
						ActualCost = tasks.Sum(t => t.ActualCost.Cost).ToString(),
						OvertimeCost = tasks.Sum(t => t.OvertimeCost.Cost).ToString(),
						BaselineCost = tasks.Sum(t => t.BaselineCost.Cost).ToString(),
					};

					return new List<ProjectModel> { project }.AsQueryable();
				}
			}
			catch { }

			return new List<ProjectModel>().AsQueryable();
		}
		
		/// <summary>
		/// Lists the non-summary tasks assigned to a named resource that overlap the chosen week,
		/// with the same paging and ordering as GetTasks.
		/// </summary>
		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		public IQueryable<TaskModel> GetTasksResourceIsWorkingOn(IResolverContext resolverContext, string resourceName, string weekNumber)
		{
			try
			{
				if (!String.IsNullOrEmpty(resourceName))
				{
					// The name is trimmed and lower-cased here and on each resource's name, so "
					// Alice " matches "alice".
					string resourceNameLowerCased = resourceName.Trim().ToLower();
					var mppFile = resolverContext.GetMppFile();
					var weekResult = ComputeWeekRange(weekNumber, mppFile);

					if (weekResult.CanCompute)
					{
						// A task overlaps the week when it finishes on or after Begin and starts
						// on or before End. For example, a task running from the previous Friday
						// to this Tuesday is included for "this".
						var tasksList = mppFile.GetAllTasks()
							.Cast<Task>()
							.Skip(1)
							.Where(t => t != null
								&& !t.Summary
								&& !t.IsNull
								&& t.Finish.Date >= weekResult.Begin
								&& t.Start.Date <= weekResult.End
								&& t.ResourceAssignments != null
								&& t.ResourceAssignments.Any(ra =>
									ra != null
									&& ra is ValdeTra.Mpp.ResourceAssignment _ra
									&& _ra.Resource != null
									&& !String.IsNullOrEmpty(_ra.Resource.Name)
									&& _ra.Resource.Name.Trim().ToLower() == resourceNameLowerCased));

						// Ordering by Id keeps the paging offsets stable, as in GetTasks.
						return tasksList
							.Select(t => TaskModel.FromMpp(mppFile, t))
							.OrderBy(t => t.Id)
							.AsQueryable();
					}
				}
			}
			catch { }

			// A null or empty name, an uncomputable week or any swallowed exception all give an
			// empty list.
			return new List<TaskModel>().AsQueryable();
		}
		
		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<GoalModel> GetCostGoals(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			// The CostCriterion filter runs on the mapped GoalModel after AsQueryable, so every
			// goal passes through GoalModel.FromMpp before filtering.
			var projectGoals = mpp.ProjectGoalsList
				.ProjectGoalsList
				.Select(g => GoalModel.FromMpp(mpp, g))
				.AsQueryable()
				.Where(g => g.CostCriterion == true);

			return projectGoals;
		}

		public IQueryable<GoalModelListModel> GetOverbudgetGoals(IResolverContext resolverContext)
		{
			try
			{
				MPPFile mpp = resolverContext.GetMppFile();

				// Works on the raw goals: a goal with Cost criteria whose Status is false counts
				// as over budget.
				var tasksListGoal = mpp.ProjectGoalsList
					.ProjectGoalsList
					.Where(g => g.Criteria == ProjectGoalCriteriaType.Cost && !g.Status)
					.ToList();

				// Each entry is the goal name, a space, and its cost criterion value formatted by
				// ToMppCostString.
				var res = tasksListGoal
					.Select(gm => gm.GoalName + " " + GoalModelListModel.ToMppCostString(mpp, gm.CostCriteriaValue))
					.ToList();

				var count = tasksListGoal.Count();

				// When no goal matches, the result is an empty list rather than a model with Count
				// 0. Entries in GoalsList are joined with " <br> ".
				if (count > 0)
				{
					var goalModelList = new GoalModelListModel
					{
						GoalsList = String.Join(" <br> ", res),
						Count = count
					};

					var viewModelNew = new List<GoalModelListModel> { goalModelList }.AsQueryable();
					return viewModelNew;
				}
			}
			catch { }

			return new List<GoalModelListModel>().AsQueryable();
		}

		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<GoalModel> GetOnBudgetGoals(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			// A goal is included only when both CostCriterion and Completed are true on the mapped
			// model.
			return mpp.ProjectGoalsList
				.ProjectGoalsList
				.Select(g => GoalModel.FromMpp(mpp, g))
				.AsQueryable()
				.Where(g => g.CostCriterion == true && g.Completed == true);
		}

		public IQueryable<GoalModelListModel> GetGoalsThatCostsLessThanXCost(IResolverContext resolverContext , string costParameter)
		{
			try
			{
				MPPFile mpp = resolverContext.GetMppFile();
				string trimmedValue;
				if (!String.IsNullOrEmpty(costParameter))
				{
					// Only "$" is removed before int.TryParse, so "$1500" parses, but "1,500" and
					// "1500.00" fail and produce an empty result.
					trimmedValue = costParameter.Replace("$", "");

					if (int.TryParse(trimmedValue, out int cost))
					{
						// The comparison is strict, so a goal whose value equals the parsed cost
						// is excluded.
						var tasksListGoal = mpp.ProjectGoalsList
							.ProjectGoalsList
							.Where(g => g.Criteria == ProjectGoalCriteriaType.Cost
								&& g.CostCriteriaValue < cost)
							.ToList();

						var res = tasksListGoal
							.Select(gm => gm.GoalName + " " + GoalModelListModel.ToMppCostString(mpp, gm.CostCriteriaValue))
							.ToList();

						var count = tasksListGoal.Count();
						if (count > 0)
						{
							var goalModel = new GoalModelListModel
							{
								GoalsList = String.Join(" <br> ", res),
								Count = count
							};

							var viewModel = new List<GoalModelListModel> { goalModel }.AsQueryable();
							return viewModel;
						}
					}
				}
			}
			catch { }

			return new List<GoalModelListModel>().AsQueryable();
		}

		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<GoalModel> GetDeadlineGoals(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			// Every goal whose mapped CostCriterion is false is treated as a deadline goal here.
			var projectGoals = mpp.ProjectGoalsList
				.ProjectGoalsList
				.Select(g => GoalModel.FromMpp(mpp, g))
				.AsQueryable()
				.Where(g => g.CostCriterion == false);

			return projectGoals;
		}

		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<GoalModel> GetCompleteDeadlineGoals(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			var projectGoals = mpp.ProjectGoalsList
				.ProjectGoalsList
				.Select(g => GoalModel.FromMpp(mpp, g))
				.AsQueryable()
				.Where(g => g.CostCriterion == false && g.Completed == true);

			return projectGoals;
		}
		
		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<GoalModel> GetLateDeadlineGoals(IResolverContext resolverContext)
		{
			MPPFile mpp = resolverContext.GetMppFile();
			// Deadline goals that are not completed count as late; no date is compared.
			var projectGoals = mpp.ProjectGoalsList
				.ProjectGoalsList
				.Select(g => GoalModel.FromMpp(mpp, g))
				.AsQueryable()
				.Where(g => g.CostCriterion == false && !g.Completed);

			return projectGoals;
		}

		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<GoalModel> GetGoalsThatEndsBeforeXDate(IResolverContext resolverContext, string date)
		{
			MPPFile mpp = resolverContext.GetMppFile();

			// DateTime.TryParse uses the current culture, so the day/month order depends on the
			// server. Unparseable text returns an empty list.
			if (DateTime.TryParse(date, out DateTime endDate))
			{
				// Keeps only goals with Deadline criteria whose deadline falls strictly before the
				// parsed value.
				var projectGoals = mpp.ProjectGoalsList
					.ProjectGoalsList
					.Where(g => g.Criteria == ProjectGoalCriteriaType.Deadline && g.DeadlineCriteriaValue < endDate)
					.Select(g => GoalModel.FromMpp(mpp, g));

				return projectGoals.AsQueryable();
			}
			return new List<GoalModel>().AsQueryable();
		}

		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<ResourceModel> GetResourceWithHighestCost(IResolverContext resolverContext)
		{
			var mpp = resolverContext.GetMppFile();
			var resources = mpp.GetAllResources();

			// This sequence is deferred, so Any, Max and the final Where each map every resource
			// again through ResourceModel.FromMpp.
			var projectResources = resources
				.Cast<Resource>()
				.Select(resource => ResourceModel.FromMpp(mpp, resource));

			// Max throws on an empty sequence, which is why an empty result is returned first.
			if (!projectResources.Any())
				return new List<ResourceModel>().AsQueryable();

			var maxCost = projectResources.Max(r => r.StandardRate);

			// Every resource tied at the highest standard rate is kept, so the result can contain
			// more than one resource.
			return projectResources.Where(r => r.StandardRate == maxCost ).AsQueryable();
		}
		
		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<TaskModel> GetTaskWithHighestCost(IResolverContext resolverContext)
		{
			var mpp = resolverContext.GetMppFile();
			var tasks = mpp.GetAllTasks();

			// Unlike GetTasks, this neither skips the first entry from GetAllTasks nor drops
			// IsNull tasks; only summaries and milestones are removed.
			var projectTasks = tasks
				.Cast<Task>()
				.Select(task => TaskModel.FromMpp(mpp, task))
				.Where(t => !t.IsSummary && !t.IsMilestone); // Exclude summary tasks and milestones

			// Max throws when no task passes the filter, so that case returns no task.
			if (!projectTasks.Any())
				return new List<TaskModel>().AsQueryable();

			var maxCost = projectTasks.Max(t => t.Cost);

			// Every task tied at the highest cost is returned.
			return projectTasks.Where(t => !t.IsSummary && !t.IsMilestone && t.Cost == maxCost).AsQueryable();
		}
		
		[UseOffsetPaging(IncludeTotalCount = true, DefaultPageSize = 5)]
		[UseFiltering]
		public IQueryable<TaskModel> GetTaskWithHighestBaselineCost(IResolverContext resolverContext)
		{
			var mpp = resolverContext.GetMppFile();
			var tasks = mpp.GetAllTasks();

			var projectTasks = tasks
				.Cast<Task>()
				.Select(task => TaskModel.FromMpp(mpp, task))
				.Where(t => !t.IsSummary && !t.IsMilestone); // Exclude summary tasks and milestones

			if (!projectTasks.Any())
				return new List<TaskModel>().AsQueryable();

			var maxBaselineCost = projectTasks.Max(t => t.BaselineCost);

			// When the highest baseline cost is 0, no task is returned instead of every task at 0.
			if (maxBaselineCost == 0)
			{
				// Return an empty queryable if no valid max baseline cost is found
				return new List<TaskModel>().AsQueryable();
			}

			return projectTasks.Where(t => !t.IsSummary && !t.IsMilestone && t.BaselineCost == maxBaselineCost).AsQueryable();
		}

		/// <summary>
		/// Uses the calendar's per-weekday status for the date's weekday. Status 1 and 0 answer
		/// directly, 2 defers to the calendar's isWorkingDay, and a missing calendar or any other
		/// value counts as non-working.
		/// </summary>
		private bool IsWorkingDay(Resource resource, DateTime date)
		{
			var calendar = resource.ResourceCalendar;
			if (calendar == null)
				return false;

			// Convert DateTime.DayOfWeek (Sunday = 0) to MS Project (Sunday = 1)
			int mppDayOfWeek = (int)date.DayOfWeek + 1;
			// For example, Wednesday is DayOfWeek 3, so weekday 4 is queried.
			int status = calendar.GetWorkingDay(mppDayOfWeek);

			switch (status)
			{
				case 1: return true;
				case 0: return false;
				case 2: return calendar.isWorkingDay(mppDayOfWeek);
				default: return false;
			}
		}

		/// <summary>
		/// Approximates overallocation by charging a full default working day for each working day
		/// of each task assigned to the resource, then totalling the hours above one day's worth.
		/// </summary>
		public IQueryable<ResourceModel> GetResourceOverallocationHours(IResolverContext resolverContext, string resourceName)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();

				// Get project start and end dates
				DateTime projectStart = mpp.ProjectHeader.StartDate;
				DateTime projectEnd = mpp.ProjectHeader.FinishDate;

				// Get default working hours per day
				double defaultWorkingHours = mpp.DefaultSettings.DefaultHoursInDay;

				// Get resource by name
				var resource = mpp.AllResources.FirstOrDefault(r => r is Resource res && !String.IsNullOrEmpty(res.Name) && res.Name.Equals(resourceName, StringComparison.OrdinalIgnoreCase)) as Resource;

				// The name match ignores case and skips entries that are not Resource or have no
				// name. An unknown name falls through to the zero-hours result at the end.
				if (resource != null)
				{
					double totalOverallocatedHours = 0;
					Dictionary<DateTime, double> dailyOverAllocations = new Dictionary<DateTime, double>();

					// Get resource assignments
					var resourceAssignments = resource.m_assignments
						.Where(ra => ra is ResourceAssignment)
						.Cast<ResourceAssignment>()
						.Where(ra => ra.Resource == resource)
						.Select(ra => ra.Task)
						.Where(t => t != null)
						.ToList();

					// Tasks come from m_assignments, filtered to assignments whose Resource is
					// this resource. A task assigned twice appears twice and is counted twice on
					// each day.
					foreach (var task in resourceAssignments)
					{
						DateTime taskStart = task.Start.Date;
						DateTime taskEnd = task.Finish.Date;

						// Walks from the task's start date to its finish date inclusive, so a
						// one-day task still contributes one day.
						for (DateTime date = taskStart; date <= taskEnd; date = date.AddDays(1))
						{
							// Days outside the project's start and finish are skipped. The start
							// bound is compared by date, so the first project day is included
							// whatever the project's start time.
							if (date < projectStart.Date || date > projectEnd) continue;

							// Skip non-working days
							if (!IsWorkingDay(resource, date))
								continue;

							if (!dailyOverAllocations.ContainsKey(date))
								dailyOverAllocations[date] = 0;

							// Each overlapping task adds a full default day; with 8 hours per day,
							// three tasks on one working day give 24 hours.
							dailyOverAllocations[date] += defaultWorkingHours;
						}
					}

					// Calculate total overallocated hours
					foreach (var dailyTotal in dailyOverAllocations)
					{
						// Only the excess over one day counts, so that day adds 24 − 8 = 16 hours;
						// a day with a single task adds nothing.
						if (dailyTotal.Value > defaultWorkingHours)
						{
							totalOverallocatedHours += (dailyTotal.Value - defaultWorkingHours);
						}
					}

					var res = new ResourceModel
					{
						OverallocationHours = (decimal)totalOverallocatedHours
					};

					return new List<ResourceModel>() { res }.AsQueryable();
				}
			}
			catch { }

			// Unlike most resolvers here, an unknown resource or a swallowed exception yields one
			// model with 0 hours, not an empty list.
			return new List<ResourceModel>() { new ResourceModel() { OverallocationHours = 0 } }.AsQueryable();
		}
		
		/// <summary>
		/// Lists the days between the project start and finish on which WorkingDayModel reports the
		/// named resource as overallocated, as one Markdown string plus a count.
		/// </summary>
		public IQueryable<WorkingDaysListModel> GetResourceOverallocationDays(IResolverContext resolverContext, string resourceName)
		{
			try
			{
				if (String.IsNullOrEmpty(resourceName))
				{
					return new List<WorkingDaysListModel>().AsQueryable();
				}

				var mppFile = resolverContext.GetMppFile();
				var resource = mppFile.getResourceByName(resourceName);
				if (resource == null)
				{
					return new List<WorkingDaysListModel>().AsQueryable();
				}

				var startDate = mppFile.ProjectHeader.StartDate.Date;
				var currentDate = mppFile.ProjectHeader.FinishDate.Date;
				var filteredWorkingDays = new List<WorkingDayModel>();
				var count = 0;
				// Loops until start + i passes the finish date, so both end days are included; i
				// is passed to WorkingDayModel.FromMpp together with the day.
				for (int i = 0; ; i++)
				{
					var day = startDate.AddDays(i);
					if (day > currentDate)
						break;
					var item = WorkingDayModel.FromMpp(mppFile, resource, i, day);
					if (item.IsOverallocated)
					{
						filteredWorkingDays.Add(item);
						count++;
					}
				}

				// Each kept day becomes a line with the bold over-allocation hours and the day's
				// start, and the lines are joined with " <br> ".
				var res = filteredWorkingDays
					.Select(w => $"**Over-allocation:** {w.OverallocationHours} hours - **Day Start Date:** {w.Start};");

				// When no day is overallocated, the result is an empty list.
				if (count > 0 && res.Any())
				{
					var workingDayModel = new WorkingDaysListModel
					{
						WorkingDaysList = String.Join(" <br> ", res),
						Count = count
					};

					return new List<WorkingDaysListModel>() { workingDayModel }.AsQueryable();
				}
			}
			catch { }

			return new List<WorkingDaysListModel>().AsQueryable();
		}

		public IQueryable<ProjectModel> GetAllResourcesList(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var resources = mpp.GetAllResources();
				// Cast throws if any entry is not a Resource, which sends the method to the empty
				// result. Nameless resources are dropped; each other resource appears as "Name
				// (Type)".
				var resourceList = resources
						.Cast<Resource>()
						.Where(r => !string.IsNullOrEmpty(r.Name))
						.Select(r => $"{r.Name} ({r.Type.ResourceType})")
						.ToList();

				// Join resource names into a single string
				var status = String.Join(", ", resourceList);

				// The comma-joined text is returned in ProjectModel.Status. With no named
				// resources, Status is an empty string but one model is still returned.
				var resourceModel = new ProjectModel
				{
					Status = status
				};

				var viewModel = new List<ProjectModel> { resourceModel }.AsQueryable();
				return viewModel;
			}
			catch { }


			return new List<ProjectModel>().AsQueryable();
		}

		/// <summary>
		/// Produces label/value pairs for a status message, with labels in Markdown bold and values
		/// taken from the ProjectModel's preformatted strings.
		/// </summary>
		public IQueryable<EmailFieldModel> GetProjectStatusEmailFields(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var projectModel = ProjectModel.FromMpp(mpp);

				if (projectModel != null)
				{
					var project = new List<EmailFieldModel>
					{
						new EmailFieldModel { FieldName = "**Start**", Value = projectModel.StartDateString },
						new EmailFieldModel { FieldName = "**Finish**", Value = projectModel.FinishDateString },
						new EmailFieldModel { FieldName = "**Work**", Value = projectModel.TotalWorkString },
						new EmailFieldModel { FieldName = "**Duration**", Value = projectModel.DurationString },
						new EmailFieldModel { FieldName = "**Progress**", Value = projectModel.Progress },
						new EmailFieldModel { FieldName = "**Status**", Value = projectModel.Status }
					};

					return project.AsQueryable<EmailFieldModel>();
				}

			}
			catch { }

			return new List<EmailFieldModel>().AsQueryable();
		}
		public IQueryable<ProjectModel> GetProjectMilestonesEmailFields(IResolverContext resolverContext)
		{
			try
			{
				MPPFile mpp = resolverContext.GetMppFile();
				var tasks = mpp.GetAllTasks()
					.Cast<Task>()
					.Skip(1)
					.Where(t => !t.IsNull);

				// Keeps non-summary milestones after the first task. Each line already ends in
				// <br>, and the join below adds ", " between lines.
				var milestones = tasks
					.Where(t => !t.Summary && t.Milestone == true)
					.Select(task => TaskModel.FromMpp(mpp, task))
					.Select(m => "**" + m.Name + "** - **Start:**" + "(" + m.StartDateString + ")" + "<br>")
					.ToList();

				// Join milestone entries into a single string
				var status = String.Join(", ", milestones);

				// Like GetAllResourcesList, this returns one ProjectModel with the joined text in
				// Status, even when there are no milestones.
				var resourceModel = new ProjectModel
				{
					Status = status
				};

				var viewModel = new List<ProjectModel> { resourceModel }.AsQueryable();
				return viewModel;
			}
			catch { }


			return new List<ProjectModel>().AsQueryable();
		}

		/// <summary>
		/// Builds cost label/value pairs, then appends the most expensive resources and tasks when
		/// any exist.
		/// </summary>
		public IQueryable<EmailFieldModel> GetProjectBudgetEmailFields(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var projectModel = ProjectModel.FromMpp(mpp);

				if (projectModel != null)
				{
					var project = new List<EmailFieldModel>
					{
						new EmailFieldModel { FieldName = "**Cost**", Value = projectModel.CostString },
						new EmailFieldModel { FieldName = "**Actual Cost**", Value = projectModel.ActualCost },
						new EmailFieldModel { FieldName = "**Fixed Cost**", Value = projectModel.FixedCost},
						new EmailFieldModel { FieldName = "**Baseline Cost**", Value = projectModel.BaselineCost},
						new EmailFieldModel { FieldName = "**Remaining Cost**", Value = projectModel.RemainingCost },
						new EmailFieldModel { FieldName = "**Overtime Cost**", Value = projectModel.OvertimeCost },
						new EmailFieldModel { FieldName = "**Cost Variance**", Value = projectModel.CostVariance },
						new EmailFieldModel { FieldName = "**Is On Budget**", Value = projectModel.IsOnBudget ? "yes" : "no" }
					};

					// These resolvers are called directly, so their paging and filtering
					// middleware does not run and every tied item is returned. An exception thrown
					// inside either one reaches the catch below and discards the whole list.
					var resources = GetResourceWithHighestCost(resolverContext).ToList();
					var resourceCount = resources.Count;
					var tasks = GetTaskWithHighestCost(resolverContext).ToList();
					var taskCount = tasks.Count;

					if (resourceCount > 0)
					{
						var resourceTitle = resourceCount > 1 ? "**Most Expensive Resources**" : "**Most Expensive Resource**";
						// A single match shows the bare name; several matches are comma-joined.
						// Tasks additionally get a bold Id prefix and a trailing <br>.
						var resourceNames = resourceCount > 1 ? String.Join(", ", resources.Select(r => r.Name)) : resources[0].Name;
						project.Add(new EmailFieldModel { FieldName = resourceTitle, Value = resourceNames });
					}

					if (taskCount > 0)
					{
						var taskTitle = taskCount > 1 ? "**Most Expensive Tasks**" : "**Most Expensive Task**";
						var taskNames = taskCount > 1 ? String.Join(", ", tasks.Select(t => $"**{t.Id}**" + "." + t.Name + "<br>")) : tasks[0].Name;
						project.Add(new EmailFieldModel { FieldName = taskTitle, Value = taskNames });
					}

					return project.AsQueryable<EmailFieldModel>();
				}

			}
			catch (Exception) { }

			return new List<EmailFieldModel>().AsQueryable();
		}
		/// <summary>
		/// Same pattern as the status fields, covering the project's dates, deadline, progress and
		/// whether it is late.
		/// </summary>
		public IQueryable<EmailFieldModel> GetProjectDeadlinesEmailFields(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var projectModel = ProjectModel.FromMpp(mpp);


                if (projectModel != null)
				{
					var project = new List<EmailFieldModel>
					{
						new EmailFieldModel { FieldName = "**Start**", Value = projectModel.StartDateString },
						new EmailFieldModel { FieldName = "**Finish**", Value = projectModel.FinishDateString },
						new EmailFieldModel { FieldName = "**Deadline**", Value = projectModel.DeadlineString},
						new EmailFieldModel { FieldName = "**Progress**", Value = projectModel.Progress },
						new EmailFieldModel { FieldName = "**Status**", Value = projectModel.Status },
						new EmailFieldModel { FieldName = "**Is Late**", Value = projectModel.IsLate ? "yes" : "no" }
					};

					return project.AsQueryable<EmailFieldModel>();
				}

			}
			catch (Exception) { }

			return new List<EmailFieldModel>().AsQueryable();
		}
		/// <summary>
		/// Progress label/value pairs, built from ProjectModel's preformatted strings.
		/// </summary>
		public IQueryable<EmailFieldModel> GetProjectProgressEmailFields(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var projectModel = ProjectModel.FromMpp(mpp);

				if (projectModel != null)
				{
					var project = new List<EmailFieldModel>
					{
						new EmailFieldModel { FieldName = "**Current Progress**", Value = projectModel.Progress },
						new EmailFieldModel { FieldName = "**Work Progress**", Value = projectModel.WorkPercentCompleteString },
						new EmailFieldModel { FieldName = "**Remaining Duration**", Value = projectModel.RemainingDurationString },
						new EmailFieldModel { FieldName = "**Remaining Work**", Value = projectModel.RemainingWorkString },
						new EmailFieldModel { FieldName = "**Status**", Value = projectModel.Status }
					};

					return project.AsQueryable<EmailFieldModel>();
				}

			}
			catch { }

			return new List<EmailFieldModel>().AsQueryable();
		}
		/// <summary>
		/// WorkStartedDate and WorkFinishedDate use the default ToString, unlike the other values,
		/// which are preformatted ...String properties.
		/// </summary>
		public IQueryable<EmailFieldModel> GetProjectWorksEmailFields(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var projectModel = ProjectModel.FromMpp(mpp);


                if (projectModel != null)
				{
					var project = new List<EmailFieldModel>
					{
						new EmailFieldModel { FieldName = "**Work**", Value = projectModel.TotalWorkString },
						new EmailFieldModel { FieldName = "**Work Progress**", Value = projectModel.WorkPercentCompleteString },
						new EmailFieldModel { FieldName = "**Work Start Date**", Value = projectModel.WorkStartedDate.ToString() },
						new EmailFieldModel { FieldName = "**Work Finish Date**", Value = projectModel.WorkFinishedDate.ToString() },
						new EmailFieldModel { FieldName = "**Current Progress**", Value = projectModel.Progress },
						new EmailFieldModel { FieldName = "**Actual Work**", Value = projectModel.ActualWorkString },
						new EmailFieldModel { FieldName = "**Remaining Work**", Value = projectModel.RemainingWorkString },
						new EmailFieldModel { FieldName = "**Baseline Work**", Value = projectModel.BaselineWorkString },
						new EmailFieldModel { FieldName = "**Overtime Work**", Value = projectModel.OvertimeWorkString },
						new EmailFieldModel { FieldName = "**Work Variance **", Value = projectModel.WorkVarianceString }
					};

					return project.AsQueryable<EmailFieldModel>();
				}

			}
			catch { }

			return new List<EmailFieldModel>().AsQueryable();
		}
		/// <summary>
		/// Start date, actual start, baseline start and start variance, as label/value pairs.
		/// </summary>
		public IQueryable<EmailFieldModel> GetProjectStartDatesEmailFields(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var projectModel = ProjectModel.FromMpp(mpp);


                if (projectModel != null)
				{
					var project = new List<EmailFieldModel>
					{
						new EmailFieldModel { FieldName = "**Start**", Value = projectModel.StartDateString },
						new EmailFieldModel { FieldName = "**Actual Start**", Value = projectModel.ActualStartDateString },
						new EmailFieldModel { FieldName = "**Baseline Start**", Value = projectModel.BaselineStartDateString },
						new EmailFieldModel { FieldName = "**Start Variance**", Value = projectModel.StartVarianceString }
					};
					return project.AsQueryable<EmailFieldModel>();
				}

			}
			catch { }

			return new List<EmailFieldModel>().AsQueryable();
		}
		/// <summary>
		/// Finish counterparts of the start-date fields, in the same order.
		/// </summary>
		public IQueryable<EmailFieldModel> GetProjectFinishDatesEmailFields(IResolverContext resolverContext)
		{
			try
			{
				var mpp = resolverContext.GetMppFile();
				var projectModel = ProjectModel.FromMpp(mpp);


                if (projectModel != null)
				{
					var project = new List<EmailFieldModel>
					{
						new EmailFieldModel { FieldName = "**Finish**", Value = projectModel.FinishDateString },
						new EmailFieldModel { FieldName = "**Actual Finish**", Value = projectModel.ActualFinishDateString },
						new EmailFieldModel { FieldName = "**Baseline Finish**", Value = projectModel.BaselineFinishDateString },
						new EmailFieldModel { FieldName = "**Finish Variance**", Value = projectModel.FinishVarianceString }
					};

					return project.AsQueryable<EmailFieldModel>();
				}

			}
			catch { }

			return new List<EmailFieldModel>().AsQueryable();
		}
	}
}
