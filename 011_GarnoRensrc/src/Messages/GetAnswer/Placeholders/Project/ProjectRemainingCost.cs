/*
 * Placeholder for ###PROJECT_REMAINING_COST###. GetMppCost returns RemainingCost from the
 * ProjectTask of the MPPFile held by ErixLocalBridge.LocalApp.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectRemainingCost : AbstractCostPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_REMAINING_COST###"; }
      }

      protected override MPPCost GetMppCost()
      {
         return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.RemainingCost;
      }
   }
}
