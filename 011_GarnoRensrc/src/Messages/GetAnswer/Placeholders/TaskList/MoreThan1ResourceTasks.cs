/*
 * Lists tasks for ###MORETHAN1RES_TASKS_LIST###. It keeps the non-null, non-summary tasks that
 * name more than one resource.
 */
using System;
using System.Linq;

using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class MoreThan1ResourceTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###MORETHAN1RES_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // The test is strictly more than one. A task with two resource names qualifies, while a
         // task with one does not.
         return (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                 // Exclude Summary and Project Summary Tasks
                 where task.UniqueID != 0
                      && !task.IsNull
                      && !task.Summary.Bool
                      && task.ResourceNames.Count() > 1
                 select task).ToArray();
      }
   }
}
