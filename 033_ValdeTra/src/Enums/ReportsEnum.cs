/*
 * Lists the standard report kinds and filters them against an inactive list; that list starts
 * empty and nothing here adds to it, so every report counts as active.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Enums {
	public class ReportsEnum {
		
		/// <summary>
		/// A report in this list is inactive; both lookups below test membership.
		/// </summary>
		private static readonly List<ReportsStandardEnum> InactiveReports = new List<ReportsStandardEnum>();

		public static ReportsStandardEnum[] GetActiveReports(params ReportsStandardEnum[] reports) {
			// Keeps the input order and drops inactive reports.
			return reports.Where(r => !InactiveReports.Contains(r)).ToArray();
		}

		public static bool IsReportActive(ReportsStandardEnum report) {
			return !InactiveReports.Contains(report);
		}

		public enum ReportsStandardEnum {
			/// <summary>
			/// Values start at 1, so the following members run 2, 3 and so on in declaration order.
			/// </summary>
			BaseCalendar = 1,
			BudgetReport,
			CashFlow,
			CompletedTasks,
			CriticalTasks,
			LateTasks,
			Crosstab,
			EarnedValue,
			Milestones,
			OverallocatedResource,
			OverbudgetResources,
			OverbudgetTasks,
			WorkingDays,
			ProjectSummary,
			Resource,
			ResourceMaterial,
			ResourceWork,
			ResourceUsage,
			ResourceUsageMaterial,
			ResourceUsageWork,
			ShouldHaveStartedTasks,
			SlippingTasks,
			Task,
			TaskUsage,
			TasksInProgress,
			TasksStartingSoon,
			ToDoList,
			TopLevelTasks,
			UnstartedTasks,
			WhoDoesWhat,
			WhoDoesWhatWhen,
			ProjectStatus,
			RiskOverview,
			RiskUnstarted,
			RiskCompleted,
			RiskShouldHaveStarted,
		    VR_Burndown,
		    VR_SCurve
        }
    }
}
