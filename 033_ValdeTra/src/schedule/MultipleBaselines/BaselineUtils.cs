/*
 * Builds the texts the baseline dialogs show and records each set or clear request in the file's
 * user activity history. Both handlers pick the baseline over the interim plan when both flags are
 * set, and the whole project over the selection. Interim names are turned from underscores to
 * slashes before they are logged. Nothing is recorded when neither flag is set.
 */
using System;
using System.Globalization;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// Names the Set Baseline and Clear Baseline dialogs show, and the user activity they record.
    /// </summary>
    public static class BaselineUtils
    {
        /// <summary>
        /// A saved baseline as the dialogs list it: its name and the date it was last saved.
        /// </summary>
        public static string GetBaselineNameAndDate(BaselineFieldsCategory category, DateTime lastSaveDate, Lang lang)
        {
            // The enum name followed by the short date in the application culture, or in the
            // current culture when lang is null: Baseline3 saved on a date reads "Baseline3 (" +
            // that date + ")".
            return category + " (" + lastSaveDate.ToString("d", lang?.ApplicationCulture ?? CultureInfo.CurrentCulture) + ")";
        }

        /// <summary>
        /// An interim category as the dialogs list it: "Start1_Finish1" reads "Start1/Finish1".
        /// </summary>
        public static string GetCorrectInterimName(string name)
        {
            // Every underscore is replaced, so "Start10_Finish10" becomes "Start10/Finish10";
            // baseline names have no underscore and pass through unchanged.
            return name.Replace('_', '/');
        }

        public static void HandleUserActivityForSetBaselineModel(SetBaselineModel model, MPPFile file)
        {
            // ids is null only when SelectedTasksIds was set to null; the model otherwise starts
            // it as an empty list.
            int[] ids = model.SelectedTasksIds?.ToArray();
            if (model.SetBaseline)
            {
                // When ForEntireProject is false, the selection activity is logged, whether or not
                // ForSelectedTasks is set.
                if (model.ForEntireProject)
                    file.UserActivityHistory.AddSetBaselineActivity((int)model.BaselineFieldCategory);
                else
                    file.UserActivityHistory.AddSetBaselineSelectionActivity(ids, (int)model.BaselineFieldCategory);
            }
            else if (model.SetInterimPlan)
            {
                // Copying Start_Finish into Baseline2 gives "Start/Finish -> Baseline2".
                string interimName = GetCorrectInterimName(model.CopyFieldCategory.ToString()) + " -> " + GetCorrectInterimName(model.IntoFieldCategory.ToString());
                if (model.ForEntireProject)
                    file.UserActivityHistory.AddSetInterimPlanActivity(interimName);
                else
                    file.UserActivityHistory.AddSetInterimPlanSelectionActivity(interimName, ids);
            }
        }

        public static void HandleUserActivityForClearBaselineModel(ClearBaselineModel model, MPPFile file)
        {
            int[] ids = model.SelectedTasksIds?.ToArray();
            if (model.ClearBaseline)
            {
                if (model.ForEntireProject)
                    file.UserActivityHistory.AddClearBaselineActivity((int)model.BaselineFieldCategory);
                else
                    file.UserActivityHistory.AddClearBaselineSelectionActivity(ids, (int)model.BaselineFieldCategory);
            }
            else if (model.ClearInterimPlan)
            {
                string interimName = GetCorrectInterimName(model.InterimFieldCategory.ToString());
                if (model.ForEntireProject)
                    file.UserActivityHistory.AddClearInterimPlanActivity(interimName);
                else
                    file.UserActivityHistory.AddClearInterimPlanSelectionActivity(ids, interimName);
            }
        }
    }
}
