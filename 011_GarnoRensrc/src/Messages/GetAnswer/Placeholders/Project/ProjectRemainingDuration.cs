/*
 * Placeholder for ###PROJECT_REMAINING_DURATION###. GetMppDuration returns RemainingDuration from
 * the ProjectTask of the MPPFile held by ErixLocalBridge.LocalApp.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectRemainingDuration : AbstractDurationPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_REMAINING_DURATION###"; }
      }

      public override MPPDuration GetMppDuration()
      {
         return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.RemainingDuration;
      }
   }
}
