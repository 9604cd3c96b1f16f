using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.ProjectGoals
{
    /// <summary>
    /// The goals of a project, kept in the file's "ProjectGoals" stream as JSON.
    /// </summary>
    public class ProjectGoals
    {
        private readonly MPPFile m_file;

        public List<ProjectGoalModel> ProjectGoalsList { get; private set; } = new List<ProjectGoalModel>();

        public ProjectGoals(MPPFile file)
        {
            m_file = file;
        }

        public void SetProjectGoalsList(List<ProjectGoalModel> goals)
        {
            ProjectGoalsList = goals ?? new List<ProjectGoalModel>();
        }

        /// <summary>
        /// The goals with their task names and statuses brought up to date from the tasks: a
        /// deadline goal is met when its task finishes on or before the date, a cost goal when the
        /// task costs no more than the sum. A goal without a task or value keeps its status.
        /// </summary>
        public ProjectGoals GetViewModel()
        {
            foreach (ProjectGoalModel goal in ProjectGoalsList)
            {
                Task task = m_file != null ? goal.GetTask(m_file) : null;
                if (task == null) continue;
                goal.TaskName = task.Name ?? "";
                if (goal.Criteria == ProjectGoalCriteriaType.Deadline)
                {
                    if (goal.DeadlineCriteriaValue != DateTime.MinValue) goal.Status = task.Finish.Date <= goal.DeadlineCriteriaValue;
                }
                else if (goal.CostCriteriaValue > -1)
                {
                    goal.Status = task.Cost.Cost <= goal.CostCriteriaValue;
                }
            }
            return this;
        }

        public MemoryStream ToMemoryStream()
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ProjectGoalsList)));
        }

        public static ProjectGoals Build(MPPFile file, Stream stream)
        {
            ProjectGoals goals = new ProjectGoals(file);
            using (StreamReader reader = new StreamReader(stream))
            {
                List<ProjectGoalModel> list = JsonConvert.DeserializeObject<List<ProjectGoalModel>>(reader.ReadToEnd());
                goals.SetProjectGoalsList(list);
            }
            return goals;
        }
    }
}
