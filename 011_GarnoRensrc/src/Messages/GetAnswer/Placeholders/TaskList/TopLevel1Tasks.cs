/*
 * Lists tasks for ###TOP_LEVEL1_TASKS_LIST###. It keeps the non-null tasks at OutlineLevel 1.
 */
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class TopLevel1Tasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###TOP_LEVEL1_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // Summary tasks at level 1 are kept, because only UniqueID 0 and null tasks are filtered
         // out.
         return (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude the Project Summary Task
                 where task.UniqueID != 0
                      && !task.IsNull
                      && task.OutlineLevel == 1
                 select task).ToArray();
      }
   }
}
