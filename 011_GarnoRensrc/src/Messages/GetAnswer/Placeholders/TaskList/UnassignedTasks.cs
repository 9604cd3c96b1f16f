/*
 * Lists tasks for ###UNASSIGNED_TASKS_LIST###. It keeps the non-null, non-summary tasks that are
 * flagged Unassigned and whose Work is 0.
 */
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class UnassignedTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###UNASSIGNED_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // Both conditions must hold, so an unassigned task that carries non-zero Work is not
         // listed.
         return (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude Summary and Project Summary Tasks
                 where task.UniqueID != 0
                      && !task.IsNull
                      && !task.Summary.Bool
                      && task.Unassigned
                      && task.Work.Work == 0
                 select task).ToArray();
      }
   }
}
