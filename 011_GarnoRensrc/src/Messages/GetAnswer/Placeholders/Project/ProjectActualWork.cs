/*
 * Placeholder for ###PROJECT_ACTUAL_WORK###. GetMppWork returns ActualWork from the ProjectTask of
 * the current MPPFile held by ErixLocalBridge.LocalApp.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders.Project
{
   public class ProjectActualWork : AbstractWorkPlaceholder
   {
      public override string PlaceholderName
      {
         get { return "###PROJECT_ACTUAL_WORK###"; }
      }

      public override MPPWork GetMppWork()
      {
         return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.ActualWork;
      }
   }
}
