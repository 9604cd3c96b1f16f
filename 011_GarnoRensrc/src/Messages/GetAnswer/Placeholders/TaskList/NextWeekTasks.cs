/*
 * Lists tasks for ###NEXTWEEK_TASKS_LIST###. GetNextWeekDates computes a Sunday-to-Saturday window
 * from the local clock. GetTasks then keeps the non-null tasks whose Finish date falls inside that
 * window.
 */
using System;
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class NextWeekTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###NEXTWEEK_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         DateTime nwSun, nwSat;
         var currentMppFile = ErixLocalBridge.LocalApp.CurrentMppFile;
         GetNextWeekDates(out nwSun, out nwSat);
         // Both bounds are inclusive, and summary tasks are not filtered out.
         return (from task in currentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude the Project Summary Task
                 where task.UniqueID != 0
                      && !task.IsNull
                      && (task.Finish.Date >= nwSun && task.Finish.Date <= nwSat)
                 select task).ToArray();
      }

      private static void GetNextWeekDates(out DateTime sunday, out DateTime saturday)
      {
         var now = DateTime.Now.Date;
         int daysToAdd = 0 - (int)DateTime.Now.DayOfWeek; // On Sunday (0) we will add 0 and on Wednesday (3) we will add -3
         // Negative offsets wrap forward a week. On Wednesday, -3 becomes 4, which is the coming
         // Sunday. On Sunday the offset stays 0, so the window starts today.
         if (daysToAdd < 0)
         {
            daysToAdd += 7;
         }
         sunday = now.AddDays(daysToAdd);
         // The window ends one second before the following Sunday. For a window starting Sunday at
         // 00:00, that is Saturday at 23:59:59.
         saturday = sunday.AddDays(7).AddSeconds(-1);
      }
   }
}
