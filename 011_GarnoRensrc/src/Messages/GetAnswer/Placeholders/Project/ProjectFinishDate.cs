/*
 * Placeholder for ###PROJECT_FINISH_DATE###. GetMppDate wraps the ProjectHeader finish date in a
 * new MPPDate that is bound to the current file.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectFinishDate : AbstractDatePlaceholder
   {
      public override string PlaceholderName => "###PROJECT_FINISH_DATE###";

      protected override MPPDate GetMppDate()
      {
         var currentMppFile = ErixLocalBridge.LocalApp.CurrentMppFile;
         return new MPPDate(currentMppFile, currentMppFile.ProjectHeader.FinishDate);
      }
   }
}
