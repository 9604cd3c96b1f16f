/*
 * Placeholder for ###PROJECT_ACTUAL_DURATION###. GetMppDuration returns ActualDuration from the
 * ProjectTask of the MPPFile held by ErixLocalBridge.LocalApp.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectActualDuration : AbstractDurationPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_ACTUAL_DURATION###"; }
      }

      public override MPPDuration GetMppDuration()
      {
         return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.ActualDuration;
      }
   }
}
