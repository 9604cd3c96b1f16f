/*
 * Lists tasks for ###HIGHRISK_TASKS_LIST###. GetTasks first requires risk management to be set up,
 * then stores the third default risk level in m_HighRiskLevel. Next it filters the tasks through
 * IsHighRiskTask, which reads that field. The field must therefore be set before the query runs,
 * and ToArray runs the query inside GetTasks.
 */
using System.Collections.Generic;
using System.Linq;

using ValdeTra.Mpp;

using GarnoRen.src.Exceptions;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class HighRiskTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###HIGHRISK_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         var currentMppFile = ErixLocalBridge.LocalApp.CurrentMppFile;

         // Throws when risk management is disabled or RiskFieldId is -1, so the list is never
         // built without a risk field.
         if (currentMppFile.RiskManagement.Enabled == false || currentMppFile.RiskManagement.RiskFieldId == -1)
         {
            throw new RiskManagementRequiredException();
         }

         IList<string> levels = currentMppFile.RiskManagement.GetDefaultRiskLevels();

         // Index 2 means the third entry of the default levels list.
         m_HighRiskLevel = levels[2];

         return
             (from task in currentMppFile.GetAllTasks().Cast<Task>()
              where task.UniqueID != 0
                   && !task.IsNull
                   && IsHighRiskTask(task)
              select task).ToArray();
      }

      private bool IsHighRiskTask(Task task)
      {
         // Reads the task's value in the field whose id is RiskFieldId.
         object risk = MPPFields.GetTaskPropertyValue(task.ParentFile.RiskManagement.RiskFieldId, task);

         string riskString = risk as string;
         
         // A value that is not a string, or is empty, never counts as high risk.
         if (string.IsNullOrEmpty(riskString))
         {
            return false;
         }

         return riskString == m_HighRiskLevel;
      }

      /// <summary>
      /// Holds the level that GetTasks sets and IsHighRiskTask compares against.
      /// </summary>
      private string m_HighRiskLevel = string.Empty;
   }
}
