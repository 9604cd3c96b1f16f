/*
 * Turns SetBaselineModel and ClearBaselineModel choices into HTrack.TrackEvent calls. Both methods
 * only read their model and raise events, so they keep no state and can be called in any order. A
 * set raises up to two events, one for the scope and one for the baseline slot, while a clear
 * raises at most one.
 */
using ValdeTra.src.schedule.MultipleBaselines;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Utility class for MultipleBaselines changes (like AppCenter telemetry)
	/// </summary>
	public static class MultipleBaselinesUtils
	{
		/// <summary>
		/// The model is read without a null check, so a null argument throws
		/// NullReferenceException.
		/// </summary>
		public static void TrackSetEvents(SetBaselineModel setBaselineModel)
		{
			// Only the first matching branch fires. If both scope flags are true, only the
			// entire-project event is sent, and SetBaseline wins over SetInterimPlan. With no
			// scope flag set, nothing is sent here.
			if (setBaselineModel.SetBaseline && setBaselineModel.ForEntireProject)
				// Track Entire project's Baseline
				HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline_EntireProject);
			else if (setBaselineModel.SetBaseline && setBaselineModel.ForSelectedTasks)
				// Track Selected Tasks
				HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline_SelectedTasks);
			else if (setBaselineModel.SetInterimPlan && setBaselineModel.ForEntireProject)
				// Track Entire project's Interim plan
				HTrack.TrackEvent(HTrack.Events.HPM_SetInterimPlan_EntireProject);
			else if (setBaselineModel.SetInterimPlan && setBaselineModel.ForSelectedTasks)
				// Track Selected Tasks
				HTrack.TrackEvent(HTrack.Events.HPM_SetInterimPlan_SelectedTasks);

			// This runs apart from the scope chain, so setting Baseline3 for selected tasks sends
			// HPM_SetBaseline_SelectedTasks and then HPM_SetBaseline3. Interim plans get no
			// per-slot event, and a category without a case sends nothing.
			if (setBaselineModel.SetBaseline)
				switch (setBaselineModel.BaselineFieldCategory)
				{
					case BaselineFieldsCategory.Baseline:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline);
						break;
					case BaselineFieldsCategory.Baseline1:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline1);
						break;
					case BaselineFieldsCategory.Baseline2:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline2);
						break;
					case BaselineFieldsCategory.Baseline3:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline3);
						break;
					case BaselineFieldsCategory.Baseline4:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline4);
						break;
					case BaselineFieldsCategory.Baseline5:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline5);
						break;
					case BaselineFieldsCategory.Baseline6:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline6);
						break;
					case BaselineFieldsCategory.Baseline7:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline7);
						break;
					case BaselineFieldsCategory.Baseline8:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline8);
						break;
					case BaselineFieldsCategory.Baseline9:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline9);
						break;
					case BaselineFieldsCategory.Baseline10:
						HTrack.TrackEvent(HTrack.Events.HPM_SetBaseline10);
						break;
				}
		}

		/// <summary>
		/// Uses the same scope precedence as TrackSetEvents but has no per-slot event, so a clear
		/// raises one event at most, or none when no flag pair matches.
		/// </summary>
		public static void TrackClearEvents(ClearBaselineModel clearBaselineModel)
		{
			if (clearBaselineModel.ClearBaseline && clearBaselineModel.ForEntireProject)
				// Track Entire project's Baseline
				HTrack.TrackEvent(HTrack.Events.HPM_ClearBaseline_EntireProject);
			else if (clearBaselineModel.ClearBaseline && clearBaselineModel.ForSelectedTasks)
				// Track Selected Tasks
				HTrack.TrackEvent(HTrack.Events.HPM_ClearBaseline_SelectedTasks);
			else if (clearBaselineModel.ClearInterimPlan && clearBaselineModel.ForEntireProject)
				// Track Entire project's Interim plan
				HTrack.TrackEvent(HTrack.Events.HPM_ClearInterimPlan_EntireProject);
			else if (clearBaselineModel.ClearInterimPlan && clearBaselineModel.ForSelectedTasks)
			{
				// Track Selected Tasks
				HTrack.TrackEvent(HTrack.Events.HPM_ClearInterimPlan_SelectedTasks);
			}
		}
	}
}
