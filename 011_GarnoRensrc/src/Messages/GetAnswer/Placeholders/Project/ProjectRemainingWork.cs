/*
 * Placeholder for ###PROJECT_REMAINING_WORK###. GetMppWork returns RemainingWork from the
 * ProjectTask of the current MPPFile held by ErixLocalBridge.LocalApp.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectRemainingWork : AbstractWorkPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_REMAINING_WORK###"; }
      }

      public override MPPWork GetMppWork()
      {
         return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.RemainingWork;
      }
   }
}
