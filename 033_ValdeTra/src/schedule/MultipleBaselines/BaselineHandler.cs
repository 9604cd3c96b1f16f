using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// Sets and clears baselines and interim plans as the Set Baseline and Clear Baseline dialogs
    /// ask. A baseline is kept in the task fields named after it (BaselineStart, Baseline1Start ...
    /// Baseline10Cost), an interim plan in the pairs Start1/Finish1 ... Start10/Finish10.
    /// </summary>
    public static class BaselineHandler
    {
        private static readonly BaselineFieldsNames[] s_fieldNames =
        {
            BaselineFieldsNames.Start, BaselineFieldsNames.Finish, BaselineFieldsNames.Duration, BaselineFieldsNames.Work, BaselineFieldsNames.Cost
        };

        /// <summary>
        /// Saves the baseline, or copies the interim plan, for the entire project or the selected
        /// tasks, as one undoable step. A baseline of selected tasks is rolled up from their
        /// subtasks into their summary tasks when the model asks; a baseline of the entire project
        /// is saved for the resources too. The baseline written gets the current save date.
        /// </summary>
        public static void SetParentProjectBaselineBasedOnModel(SetBaselineModel model, MPPFile file)
        {
            if (!model.SetBaseline && !model.SetInterimPlan)
                return;

            file.undoManager.RegisterAction(UndoRedo.ActionType.BaselineSet);
            List<Task> tasks = GetTasks(file, model.ForEntireProject, model.SelectedTasksIds);

            if (model.SetBaseline)
            {
                BaselineFieldsCategory baseline = model.BaselineFieldCategory;
                foreach (Task task in tasks)
                    SetTaskBaseline(task, baseline);

                if (model.ForEntireProject)
                {
                    foreach (Resource resource in file.AllResources)
                        if (resource != null && !resource.IsNull)
                            SetResourceBaseline(resource, baseline);
                }
                else
                {
                    // Deepest summaries first, so that a summary rolls up what its own summary
                    // subtasks have just rolled up.
                    var summaries = tasks.SelectMany(Ancestors).Distinct()
                        .Where(summary => model.RollUpToAllSummaryTasks || model.RollUpIntoSelectedSummaryTasks && tasks.Contains(summary))
                        .OrderByDescending(summary => summary.OutlineLevel);
                    foreach (Task summary in summaries)
                        RollUp(summary, baseline);
                }
                file.BaselineLastSaveDate[(int)baseline] = DateTime.Now;
            }
            else
            {
                foreach (Task task in tasks)
                    CopyFields(task, model.CopyFieldCategory.ToString(), model.IntoFieldCategory.ToString());
                if ((int)model.IntoFieldCategory <= (int)BaselineFieldsCategory.Baseline10)
                    file.BaselineLastSaveDate[(int)model.IntoFieldCategory] = DateTime.Now;
            }
        }

        /// <summary>
        /// Clears the baseline or the interim plan of the entire project or of the selected tasks,
        /// as one undoable step. Clearing a baseline of the entire project clears it for the
        /// resources too and forgets its save date.
        /// </summary>
        public static void ClearParentProjectBaselineBasedOnModel(ClearBaselineModel model, MPPFile file)
        {
            if (!model.ClearBaseline && !model.ClearInterimPlan)
                return;

            file.undoManager.RegisterAction(UndoRedo.ActionType.BaselineClear);
            string category = model.ClearBaseline ? model.BaselineFieldCategory.ToString() : model.InterimFieldCategory.ToString();
            foreach (Task task in GetTasks(file, model.ForEntireProject, model.SelectedTasksIds))
                ClearFields(task, category);

            BaselineFieldsCategory baseline;
            if (model.ForEntireProject && Enum.TryParse(category, out baseline))
            {
                foreach (Resource resource in file.AllResources)
                    if (resource != null && !resource.IsNull)
                        ClearResourceBaseline(resource, baseline);
                file.BaselineLastSaveDate[(int)baseline] = DateTime.MinValue;
            }
        }

        private static List<Task> GetTasks(MPPFile file, bool entireProject, List<int> selectedTasksIds)
        {
            IEnumerable<Task> tasks = entireProject
                ? file.AllTasks.Cast<Task>()
                : (selectedTasksIds ?? new List<int>()).Select(file.GetTaskById);
            return tasks.Where(task => task != null && !task.IsNull).Distinct().ToList();
        }

        private static IEnumerable<Task> Ancestors(Task task)
        {
            for (Task parent = task.ParentTask; parent != null; parent = parent.ParentTask)
                yield return parent;
        }

        private static void SetTaskBaseline(Task task, BaselineFieldsCategory baseline)
        {
            if (baseline == BaselineFieldsCategory.Baseline)
                task.BaselineSet();
            else
                CopyFields(task, InterimCopyFieldsCategory.Start_Finish.ToString(), baseline.ToString());
        }

        /// <summary>
        /// Copies the fields of one category into those of another (Start_Finish stands for the
        /// current schedule): all five between baselines and the schedule, only start and finish
        /// where an interim pair is on either side.
        /// </summary>
        private static void CopyFields(Task task, string from, string into)
        {
            string[] source = FieldNames(from);
            string[] target = FieldNames(into);
            for (int i = 0; i < Math.Min(source.Length, target.Length); i++)
                SetValue(task, target[i], Copy(task.ParentFile, GetValue(task, source[i])));
            if (into == BaselineFieldsCategory.Baseline.ToString())
                RefreshBaseline(task);
        }

        private static void ClearFields(Task task, string category)
        {
            if (category == BaselineFieldsCategory.Baseline.ToString())
            {
                task.BaselineClear();
                return;
            }
            foreach (string field in FieldNames(category))
                SetValue(task, field, Empty(task.ParentFile, GetValue(task, field)));
        }

        /// <summary>
        /// A summary's baseline from its subtasks' baselines: the earliest start, the latest
        /// finish, the working time between them on the summary's calendar, and the summed work
        /// and cost. Subtasks without this baseline take no part.
        /// </summary>
        private static void RollUp(Task summary, BaselineFieldsCategory baseline)
        {
            string name = baseline.ToString();
            List<Task> children = summary.ChildTasks
                .Where(child => !child.IsNull && ((MPPDate)GetValue(child, name + BaselineFieldsNames.Start)).Date != DateTime.MinValue).ToList();
            if (children.Count == 0)
                return;

            MPPFile file = summary.ParentFile;
            DateTime start = children.Min(child => ((MPPDate)GetValue(child, name + BaselineFieldsNames.Start)).Date);
            DateTime finish = children.Max(child => ((MPPDate)GetValue(child, name + BaselineFieldsNames.Finish)).Date);
            SetValue(summary, name + BaselineFieldsNames.Start, new MPPDate(file, start));
            SetValue(summary, name + BaselineFieldsNames.Finish, new MPPDate(file, finish));
            SetValue(summary, name + BaselineFieldsNames.Duration, new MPPDuration(file, start, finish, summary.GetCalendar(), file.Options.Schedule.DurationTypeUnits));
            SetValue(summary, name + BaselineFieldsNames.Work, new MPPWork(file, children.Sum(child => ((MPPWork)GetValue(child, name + BaselineFieldsNames.Work)).Work)));
            SetValue(summary, name + BaselineFieldsNames.Cost, new MPPCost(file, children.Sum(child => ((MPPCost)GetValue(child, name + BaselineFieldsNames.Cost)).Cost)));
            if (baseline == BaselineFieldsCategory.Baseline)
                RefreshBaseline(summary);
        }

        private static void RefreshBaseline(Task task)
        {
            task.SetBaselineTPD();
            task.SetMetrics(false, true);
        }

        private static void SetResourceBaseline(Resource resource, BaselineFieldsCategory baseline)
        {
            if (baseline == BaselineFieldsCategory.Baseline)
            {
                resource.BaselineSet();
                return;
            }
            SetValue(resource, baseline.ToString() + BaselineFieldsNames.Cost, new MPPCost(resource.ParentFile, resource.Cost.Cost));
            SetValue(resource, baseline.ToString() + BaselineFieldsNames.Work, new MPPWork(resource.ParentFile, resource.Work.Work));
        }

        private static void ClearResourceBaseline(Resource resource, BaselineFieldsCategory baseline)
        {
            if (baseline == BaselineFieldsCategory.Baseline)
            {
                resource.BaselineClear();
                return;
            }
            foreach (BaselineFieldsNames name in s_fieldNames.Where(name => name != BaselineFieldsNames.Duration))
            {
                string field = baseline.ToString() + name;
                SetValue(resource, field, Empty(resource.ParentFile, GetValue(resource, field)));
            }
        }

        /// <summary>
        /// The task fields of a category, in the order start, finish, duration, work, cost: a
        /// baseline's five, the schedule's five for Start_Finish, an interim pair's two.
        /// </summary>
        private static string[] FieldNames(string category)
        {
            if (category.StartsWith(BaselineFieldsCategory.Baseline.ToString()))
                return s_fieldNames.Select(name => category + name).ToArray();
            if (category == InterimCopyFieldsCategory.Start_Finish.ToString())
                return s_fieldNames.Select(name => name.ToString()).ToArray();
            return category.Split('_');
        }

        private static object GetValue(object item, string field)
        {
            return item.GetType().GetProperty(field).GetValue(item);
        }

        private static void SetValue(object item, string field, object value)
        {
            item.GetType().GetProperty(field).SetValue(item, value);
        }

        private static object Copy(MPPFile file, object value)
        {
            switch (value)
            {
                case MPPDate date: return new MPPDate(file, date.Date);
                case MPPDuration duration: return new MPPDuration(file, duration);
                case MPPWork work: return new MPPWork(file, work.Work);
                case MPPCost cost: return new MPPCost(file, cost.Cost);
                default: return value;
            }
        }

        private static object Empty(MPPFile file, object value)
        {
            switch (value)
            {
                case MPPDuration _: return new MPPDuration(file, TimeSpan.Zero);
                case MPPWork _: return new MPPWork(file, 0m);
                case MPPCost _: return new MPPCost(file, 0m);
                default: return new MPPDate(file, DateTime.MinValue);
            }
        }
    }
}
