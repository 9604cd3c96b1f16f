/*
 * Fills a placeholder with the ToString text of an amount of work that the subclass supplies.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractWorkPlaceholder : AbstractPlaceholder
    {
        public abstract MPPWork GetMppWork();
        public override string GetValue()
        {
            return GetMppWork().ToString();
        }
    }
}
