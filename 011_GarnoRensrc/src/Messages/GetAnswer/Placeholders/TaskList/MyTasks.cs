/*
 * Lists tasks for ###MY_TASKS_LIST###. It keeps the tasks that have an assignment whose resource
 * email matches UpsEmail from ErixLocalBridge.LocalApp. Instead of returning an empty list, it
 * throws when the user is not signed in or when no task matches.
 */
using System;
using System.Linq;

using ValdeTra.Mpp;

using GarnoRen.src.Exceptions;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.TaskList
{
   public class MyTasks : AbstractTaskList
   {
      public override string PlaceholderName
      {
         get { return "###MY_TASKS_LIST###"; }
      }

      protected override Task[] GetTasks()
      {
         // Check if is logged in to the app
         if (!ErixLocalBridge.LocalApp.IsSignedIn || String.IsNullOrEmpty(ErixLocalBridge.LocalApp.UpsEmail))
         {
            throw new NotSignedInException();
         }

         // A task qualifies when any of its ResourceAssignments passes HasEmail against UpsEmail.
         var resultTask = (from task in ErixLocalBridge.LocalApp.CurrentMppFile.GetAllTasks().Cast<Task>()
                           // Exclude the Project Summary Task
                           where task.UniqueID != 0
                                && !task.IsNull
                                && (from ResourceAssignment ra in task.ResourceAssignments
                                    where HasEmail(ra.Resource, ErixLocalBridge.LocalApp.UpsEmail)
                                    select ra).Any()
                           select task).ToArray();

         // An empty result is reported as NoTasksFoundForEmailException, which carries the email
         // used.
         if (resultTask.Count() == 0)
         {
            throw new NoTasksFoundForEmailException(ErixLocalBridge.LocalApp.UpsEmail);
         }

         return resultTask;
      }

      private static bool HasEmail(Resource resource, string email)
      {
         // A null resource or an empty EmailAddress yields false, so assignments without a
         // resource are skipped.
         if(string.IsNullOrEmpty(resource?.EmailAddress))
         {
            return false;
         }

         return resource.EmailAddress.Equals(email, StringComparison.CurrentCultureIgnoreCase);
      }
   }
}
