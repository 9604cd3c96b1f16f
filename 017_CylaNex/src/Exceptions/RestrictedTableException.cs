using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.src.Exceptions
{
    /// <summary>
    /// Exception which is thrown when the visual element is a table and the extraction
    /// restrictions are violated.
    /// </summary>
    public class RestrictedTableException : RestrictedVisualElementException
    {
        /// <summary>
        /// The same instance as the base VisualElement, typed as a table so handlers can read its
        /// table properties without a cast.
        /// </summary>
        public TableVisualElement TableVisualElement { get; }

        public RestrictedTableException(TableVisualElement table) : base(table)
        {
            TableVisualElement = table;
        }
    }
}
