namespace CylaNex.SharedModels.Models.ReportDefinition.Sort
{
    public class SortCriterion : IDataDefinition
    {
        /// <summary>
        /// Field Id of the field being used for sorting.
        /// Field Ids correspond to Schedule fields in MS Project
        /// or to the custom field ID (which is a number too!)
        /// </summary>
        public int FieldId { get; set; }
        /// <summary>
        /// Direction of the Sort. This indicatest the order in which the array must be
        /// sorted ie by ascending order from 0 to 100, or by descending order from 100 to 0 and so on.
        /// In the case of Strings, the sorting would be alphabetically ascending from A to Z
        /// or descending from Z to A, ie.
        /// </summary>
        public SortDirections Direction { get; set; }

        public SortCriterion()
        {

        }

        /// <summary>
        /// Both members are value types, so this is a full copy.
        /// </summary>
        public SortCriterion(SortCriterion sourceSortCriterion)
        {
            this.FieldId = sourceSortCriterion.FieldId;
            this.Direction = sourceSortCriterion.Direction;
        }

        public bool HaveTheSameValues(SortCriterion other)
        {
            if (this.FieldId != other.FieldId)
            {
                return false;
            }

            if (this.Direction != other.Direction)
            {
                return false;
            }

            return true;
        }

        public int GetDataDefinitionHashCode()
        {
            int hash = (17 * 23) + this.FieldId.GetHashCode();
            hash = (hash * 23) + this.Direction.GetHashCode();
            return hash;
        }

        /// <summary>
        /// The order of the criteria changes the hash. A null array or null entry throws; callers
        /// check the array for null before calling.
        /// </summary>
        public static int GetDataDefinitionHashCodeForArray(SortCriterion[] array)
        {
            // An empty array gives 17*23 = 391.
            int hash = (17 * 23);
            foreach (SortCriterion criteria in array)
            {
                hash = (hash * 23) + criteria.GetDataDefinitionHashCode();
            }
            return hash;
        }
    }
}
