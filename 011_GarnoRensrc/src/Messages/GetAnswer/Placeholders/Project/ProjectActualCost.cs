/*
 * Placeholder for ###PROJECT_ACTUAL_COST###. GetMppCost returns ActualCost from the ProjectTask of
 * the MPPFile held by ErixLocalBridge.LocalApp.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectActualCost : AbstractCostPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_ACTUAL_COST###"; }
      }

      protected override MPPCost GetMppCost()
      {
         return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.ActualCost;
      }
   }
}
