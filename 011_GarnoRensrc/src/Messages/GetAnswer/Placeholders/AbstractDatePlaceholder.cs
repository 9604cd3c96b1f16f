/*
 * Fills a placeholder with a date from the project. GetValue passes the subclass's date to
 * GetFormattedDate, and subclasses may override that method to change the default ToString text.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractDatePlaceholder : AbstractPlaceholder
    {
        protected abstract MPPDate GetMppDate();

        public override string GetValue()
        {
            return GetFormattedDate(GetMppDate());
        }

        protected virtual string GetFormattedDate(MPPDate mppDate)
        {
            return mppDate.ToString();
        }
    }
}
