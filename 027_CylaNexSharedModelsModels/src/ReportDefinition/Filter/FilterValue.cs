namespace CylaNex.SharedModels.Models.ReportDefinition.Filter
{
    /// <summary>
    /// FilterValue is a helper class used in the report configuration process.
    /// Instances of this class get created when the client FilterValues property
    /// is not null. The default value is null and of no use, but when using configurable parameters
    /// in the client for reports, this becomes useful as it tells the report processor which values are requested
    /// and which of those not.
    /// This class, isntances of it and the FilterValues property must be deleted from the report_definition when saving,
    /// as it is only useful in the configuration and execution processes, but not in the saved report definition
    /// </summary>
    public class FilterValue : IDataDefinition
    {
        /// <summary>
        /// FilterRowIndex indicates the position in the filter array that the Filter condition 
        /// this instance applies to. For example, if the filter is <code>field>0</code> (greater than zero, assuming field is a numeric Id (agreed upon as a number in this particular example)
        /// in this filter the value is 0 (zero) and because the rule has no array, the index is zero, so we store filterRowIndex = 0; value=new value to use.
        /// It is actually redundant as some rule types allow for recreating the value on the fly based on the mathematical operator, but in this case not so
        ///a value like < 0 (lower than zero) is not the same as >= 0, but we might want to put different values, like  < 0 and >= 2, for example, ie
        ///in this case the < operator matches the filter rule with index 0, same thing with the >= (the second filter rule) and store the index 1.
        ///This is the first true use of this class<code>FilterRowIndex</code>, otherwise, when it has been other rule types (such as between) we can use ValueIndex instead
        /// will all take into account that we want index 0 for value1, index 1 for value2, and so one, ie: <code>{between 10 and 20}FilterRowIndex=0, ValueIndex = 1, value=20</code> and the previous element corresponding to the value 10 would have
        /// <code>{between 10 and 20}FilterRowIndex=0, ValueIndex = 0, value=10</code>
        /// </summary>
        public int FilterRowIndex { get; set; }

        /// <summary>
        /// ValueIndex indicates the position of the value within the filter condition 
        /// this instance applies to, ie: <code>{between 10 and 20}FilterRowIndex=0, ValueIndex = 1, value=20</code> and the previous element corresponding to the value 10 would have
        /// <code>{between 10 and 20}FilterRowIndex=0, ValueIndex = 0, value=10</code>
        /// </summary>
        public int ValueIndex { get; set; }

        /// <summary>
        /// Value of the placeholder, which must be understood by the API to be used in the filter.
        /// If the placeholder is for dates, the filter processor has to be able to cast it to a date.
        /// If the placeholder is a string the filter processor has to be able to handle it as such, as
        /// well as for boolean, etc etc. The idea is that type of value must not be ambiguous
        /// </summary>
        public object Value { get; set; }

        public FilterValue()
        {

        }
        /// <summary>
        /// Value is an object, so it is copied by reference. A mutable value stays shared between
        /// copies.
        /// </summary>
        public FilterValue(FilterValue filterValue)
        {
            CopyFrom(filterValue);
        }

        public void CopyFrom(FilterValue sourceFilterValue)
        {
            this.FilterRowIndex = sourceFilterValue.FilterRowIndex;
            this.ValueIndex = sourceFilterValue.ValueIndex;
            this.Value = sourceFilterValue.Value;
        }

        public bool HaveTheSameValues(FilterValue other)
        {
            if (this.FilterRowIndex != other.FilterRowIndex)
            {
                return false;
            }

            if (this.ValueIndex != other.ValueIndex)
            {
                return false;
            }

            // Uses static object.Equals so that null values are handled. Boxed values of different
            // types, such as int 0 and long 0, compare unequal.
            if (!Equals(this.Value, other.Value))
            {
                return false;
            }

            return true;
        }

        public int GetDataDefinitionHashCode()
        {
            int hash = (17 * 23) + this.FilterRowIndex.GetHashCode();
            hash = (hash * 23) + this.ValueIndex.GetHashCode();
            // The hash depends on the Value type's own GetHashCode. A mutable reference-type value
            // without value-based hashing hashes by identity, so two equal copies may hash
            // differently.
            hash = (hash * 23) + (this.Value != null ? this.Value.GetHashCode() : 0);
            return hash;
        }

        /// <summary>
        /// A null array returns 0, but an empty one returns 391, so the two can be told apart. Null
        /// entries throw.
        /// </summary>
        public static int GetDataDefinitionHashCodeOfArray(FilterValue[] filterValues)
        {
            if (filterValues == null)
            {
                return 0;
            }

            var hash = (17 * 23);
            foreach (FilterValue filterValue in filterValues)
            {
                hash = (hash * 23) + filterValue.GetDataDefinitionHashCode();
            }

            return hash;
        }
    }
}
