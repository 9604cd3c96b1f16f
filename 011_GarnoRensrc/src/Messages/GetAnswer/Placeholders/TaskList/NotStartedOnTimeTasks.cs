/*
 * Lists tasks for ###NOTSTARTEDONTIME_TASKS_LIST###. It keeps the non-null, non-summary tasks that
 * have no progress and whose Start is already at or before the current time.
 */
using System;
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class NotStartedOnTimeTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###NOTSTARTEDONTIME_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         return (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude Summary and Project Summary Tasks
                 where task.UniqueID != 0
                       && !task.IsNull
                       && !task.Summary.Bool
                       && IsNotStartedOnTimeTask(task)
                 select task).ToArray();
      }

      private static bool IsNotStartedOnTimeTask(Task task)
      {
         // Any progress disqualifies a task, even 1 percent.
         if (task.PercentComplete.Percent != 0)
         {
            return false;
         }

         // Start is compared with the full current time, so a task starting later today is not
         // listed yet.
         return task.Start.Date <= DateTime.Now;
      }
   }
}
