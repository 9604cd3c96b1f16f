/*
 * Fills a placeholder with a cost from the project: the subclass picks the cost, and its ToString
 * text replaces the placeholder.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractCostPlaceholder : AbstractPlaceholder
    {
        protected abstract MPPCost GetMppCost();
        public override string GetValue()
        {
            return GetMppCost().ToString();
        }
    }
}
