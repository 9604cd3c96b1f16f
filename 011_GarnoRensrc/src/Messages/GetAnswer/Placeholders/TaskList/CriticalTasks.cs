/*
 * Lists tasks for ###CRITICAL_TASKS_LIST###. It keeps the non-null, non-summary tasks whose
 * Critical flag is true.
 */
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class CriticalTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###CRITICAL_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // The result is unsorted and keeps the order in which GetAllTasks yields tasks.
         return (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude Summary and Project Summary Tasks
                 where task.UniqueID != 0
                      && !task.IsNull
                      && !task.Summary.Bool
                      && task.Critical.Bool
                 select task).ToArray();
      }
   }
}
