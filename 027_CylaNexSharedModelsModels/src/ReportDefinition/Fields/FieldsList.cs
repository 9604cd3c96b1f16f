using System.Linq;

namespace CylaNex.SharedModels.Models.ReportDefinition.Fields
{
    public class FieldsList : IDataDefinition
    {
        /// <summary>
        /// We are following MSPDI structure for the definition of fields, so this object, for schedule fields would have:
        /// <code><pre>ItemType = 'Task', ObjectType = 'Assignment', 'Link', 'Resource, 'Project' </pre></code>
        /// This also allows us to get the correct list of available custom fields, so the API must return
        /// custom fields based on the item type in this property. by default this property is "None"
        /// </summary>
        public FieldTypes ItemType { get; set; } = FieldTypes.None;

        /// <summary>
        /// Which kind of data we want to retrieve: are these fields? milestone fields? summary 
        /// fields? or maybe custom field? Having an enum here allow us to pinpoint a category of fields.
        /// </summary>
        public FieldCategory Category { get; set; } = FieldCategory.NotSet;

        /// <summary>
        /// List of Field Ids that are to be used as columns in a table, by default no fields are added
        /// </summary>
        public int[] Fields { get; set; } = new int[0];

        public FieldsList()
        {

        }

        /// <summary>
        /// Fields is cloned so the copy's column list is independent. A null Fields on the source
        /// throws.
        /// </summary>
        public FieldsList(FieldsList sourceFieldsList)
        {
            this.ItemType = sourceFieldsList.ItemType;
            this.Category = sourceFieldsList.Category;
            this.Fields = (int[])sourceFieldsList.Fields.Clone();
        }

        public bool HaveTheSameValues(FieldsList other)
        {
            if (this.ItemType != other.ItemType)
            {
                return false;
            }

            if (this.Category != other.Category)
            {
                return false;
            }

            // Order matters: the same ids in a different column order are a difference.
            if (!this.Fields.SequenceEqual(other.Fields))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null Fields array and an empty one give the same hash, although HaveTheSameValues
        /// would throw for null.
        /// </summary>
        public int GetDataDefinitionHashCode()
        {
            var hash = (17 * 23);
            hash = (hash * 23) + ItemType.GetHashCode();
            hash = (hash * 23) + Category.GetHashCode();
            if (Fields != null)
            {
                foreach (var f in Fields)
                {
                    hash = (hash * 23) + f.GetHashCode();
                }
            }
            return hash;
        }
    }
}
