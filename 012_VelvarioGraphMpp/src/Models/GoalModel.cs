/*
 * Converts a project goal into a display record, pairing the goal's stored criterion with live
 * cost and date figures from its task in the file. A goal has either a cost or a deadline
 * criterion, and the helpers branch on it. The over-budget and late checks find the goal's task
 * first through GetTask and then by unique ID, and return false when neither finds it.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectGoals;

namespace Velvario.Graph.Mpp.Models;

public class GoalModel
{
    public string GoalName { get; set; }
    public string TaskName { get; set; }
    public string Criterion { get; set; }
    public string Value { get; set; }
    public string CostValue { get; set; }
    public string DeadlineValue { get; set; }
    public bool Completed { get; set; }
    public bool Late { get; set; }
    public bool OverBudget { get; set; }
    public bool OnBudget { get; set; }
    public bool CostCriterion { get; set; }
    public string Status { get; set; }

    public static GoalModel FromMpp(MPPFile mppFile,ProjectGoalModel mppProjectGoal)
    {
        // Computed once and used for both OverBudget and its negation OnBudget, so the two are
        // always opposites.
        var overBudget  = IsOverBudgetStatus(mppFile, mppProjectGoal);

        // Value is the raw criterion number; CostValue and DeadlineValue are formatted text,
        // filled only for the matching criterion and left empty otherwise.
        var goalModel = new GoalModel
        {
            GoalName = ProjectModel.GetCorrectItemName( mppProjectGoal.GoalName),
            TaskName = mppProjectGoal.TaskName,
            Criterion = mppProjectGoal.CriteriaAsString(mppFile.Lang),
            Value = mppProjectGoal.Criteria == ProjectGoalCriteriaType.Cost ? mppProjectGoal.CostCriteriaValue.ToString() : mppProjectGoal.DeadlineCriteriaValue.ToString(),
            Completed = mppProjectGoal.Status,
            OverBudget = overBudget,
            OnBudget = !overBudget,
            Late = IsLateStatus(mppFile, mppProjectGoal),
            CostCriterion = mppProjectGoal.Criteria == ProjectGoalCriteriaType.Cost,
            CostValue = GetCostCriterionValue(mppFile, mppProjectGoal),
            DeadlineValue = GetDeadlineCriterionValue(mppFile, mppProjectGoal),
            Status = mppProjectGoal.Status ? "succes" : "failed",
        };
        return goalModel;
    }

    public static string GetCostCriterionValue(MPPFile file, ProjectGoalModel goal)
    {
        if (goal.Criteria == ProjectGoalCriteriaType.Cost)
        {
            var mppCost = new MPPCost(file, goal.CostCriteriaValue);
            return mppCost.Cost.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
        }

        return "";
    }
    
    public static string GetDeadlineCriterionValue(MPPFile file, ProjectGoalModel goal)
    {
        if (goal.Criteria == ProjectGoalCriteriaType.Deadline)
        {
            var mppDate = new MPPDate(file, goal.DeadlineCriteriaValue);
            return mppDate.ToString(file.OptionsViewDate.Default);
        }

        return "";
    }

    public static bool IsOverBudgetStatus(MPPFile file, ProjectGoalModel goal)
    {
        var task = goal.GetTask(file);
        if (task == null)
        {
            task = file.getTaskByUniqueID(goal.TaskUniqueId);
            if (task == null)
            {
                return false;
            }
        }
        decimal maxCost = 0;
        if (goal.Criteria == ProjectGoalCriteriaType.Cost)
        {
            maxCost = goal.CostCriteriaValue;
        }
        else
        {
            // Deadline goals carry no cost limit, so the limit is read from the custom field named
            // by the file's task status method; the cast assumes that field holds an MPPCost.
            var customFieldCost =
                (MPPCost)MPPFields.GetTaskPropertyValue(
                    file.ProjectTaskStatusMethod.MaxCostCustomFieldId, task);
            maxCost = customFieldCost.Cost;
        }

        // A limit of zero or less means no limit; with a limit of 1000 and a task cost of 1200,
        // the goal is over budget.
        if (maxCost > 0)
        {
            return task.Cost.Cost > maxCost;
        }
        else
            return false;
    }

    public static bool IsLateStatus(MPPFile file, ProjectGoalModel goal)
    {
        var task = goal.GetTask(file);
        if (task == null)
        {
            task = file.getTaskByUniqueID(goal.TaskUniqueId);
            if (task == null)
            {
                return false;
            }
        }
        // Late only when a deadline is set and falls before the task's finish, e.g. a deadline on
        // the 10th with a finish on the 12th.
        return ((task.Deadline.Date != DateTime.MinValue) && (task.Deadline.Date != DateTime.MinValue) && (task.Deadline.Ticks < task.Finish.Ticks));
    }
}
