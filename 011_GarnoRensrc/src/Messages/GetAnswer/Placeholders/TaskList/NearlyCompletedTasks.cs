/*
 * Lists tasks for ###NEARLYCOMPLETED_TASKS_LIST###. It keeps the non-null tasks that are at least
 * 80 percent complete but not yet IsCompleted.
 */
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class NearlyCompletedTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###NEARLYCOMPLETED_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // For example, a task at 80 or 95 percent is listed, a task at 79 percent is not, and any
         // task reporting IsCompleted is excluded.
         return (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude the Project Summary Task
                 where task.UniqueID != 0
                      && !task.IsNull
                      && task.PercentComplete.Percent >= 80
                      && task.PercentComplete.IsCompleted == false
                 select task).ToArray();
      }
   }
}
