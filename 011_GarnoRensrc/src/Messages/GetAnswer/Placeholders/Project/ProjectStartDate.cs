/*
 * Placeholder for ###PROJECT_START_DATE###. GetMppDate takes the ProjectHeader start date and
 * wraps it in a new MPPDate that is bound to the current file.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectStartDate : AbstractDatePlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_START_DATE###"; }
      }

      protected override MPPDate GetMppDate()
      {
         var currentMppFile = ErixLocalBridge.LocalApp.CurrentMppFile;
         return new MPPDate(currentMppFile, currentMppFile.ProjectHeader.StartDate);
      }
   }
}
