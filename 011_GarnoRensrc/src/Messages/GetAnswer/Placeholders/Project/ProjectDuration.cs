/*
 * Placeholder for ###PROJECT_DURATION###. GetMppDuration returns the Duration of the ProjectTask
 * in the MPPFile held by ErixLocalBridge.LocalApp.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectDuration : AbstractDurationPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_DURATION###"; }
      }

      public override MPPDuration GetMppDuration()
      {
         return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.Duration;
      }
   }
}
