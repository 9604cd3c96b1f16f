/*
 * Supplies the percent complete of the current file's project-level task for
 * ###PROJECT_PERCENT_COMPLETE###. With no file open, the resulting exception becomes GetAnswer's
 * generic error.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public class ProjectPercentComplete : AbstractPercentCompletePlaceholder
    {
        public override string PlaceholderName => "###PROJECT_PERCENT_COMPLETE###";
        protected override MPPPercent GetMppPercentComplete()
        {
            return ErixLocalBridge.LocalApp.CurrentMppFile.ProjectTask.PercentComplete;
        }
    }
}
