/*
 * Fills a placeholder with the ToString text of a percent-complete value that the subclass
 * chooses.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractPercentCompletePlaceholder : AbstractPlaceholder
    {
        protected abstract MPPPercent GetMppPercentComplete();
        public override string GetValue()
        {
            return GetMppPercentComplete().ToString();
        }
    }
}
