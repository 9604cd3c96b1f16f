/*
 * Lists tasks for ###LATE_TASKS_LIST###. It keeps the non-null tasks whose Status type is LATE.
 */
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class LateTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###LATE_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // Summary tasks are not filtered here, so a late summary task is listed as well.
         return ( from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude the Project Summary Task
                 where task.UniqueID != 0
                      && !task.IsNull
                      && task.Status.StatusType == MPPStatusTypeEnum.LATE
                 select task).ToArray();
      }
   }
}
