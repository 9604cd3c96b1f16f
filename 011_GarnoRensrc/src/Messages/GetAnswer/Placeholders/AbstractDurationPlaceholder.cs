/*
 * Fills a placeholder with a duration the subclass supplies, rendered with the duration's own
 * ToString.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractDurationPlaceholder : AbstractPlaceholder
    {
        public abstract MPPDuration GetMppDuration();
        public override string GetValue()
        {
            return GetMppDuration().ToString();
        }
    }
}
