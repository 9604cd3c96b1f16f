/*
 * Lists tasks for ###HIGHESTCOST_TASKS_LIST###. It keeps the non-null, non-summary tasks that have
 * a Cost and puts the most expensive first. Each entry is formatted as cost, then the name.
 */
using System.Linq;
using System.Net;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class HighestCostTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###HIGHESTCOST_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // Tasks with a null Cost are removed before ordering, so Cost.Cost is never read on null.
         return
             (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
             // Exclude Summary and Project Summary Tasks
              where task.UniqueID != 0
                   && !task.IsNull
                   && !task.Summary.Bool
                   && task.Cost != null
              orderby task.Cost.Cost descending
              select task).ToArray();
      }

      protected override string GetFormattedTask(Task task)
      {
         // The whole "cost - name" string is HTML-encoded, including the cost text.
         return WebUtility.HtmlEncode(string.Format("{0} - {1}", task.Cost, task.Name));
      }
   }
}
