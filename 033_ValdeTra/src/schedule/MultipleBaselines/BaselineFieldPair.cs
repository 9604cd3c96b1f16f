namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// Represents Baseline{Baselne_num}Field category and an index 
    /// (helps to unify access in Multiple Baselines schedule algorithm)
    /// </summary>
    public class BaselineFieldPair
    {
        /// <summary>
        /// Together the two properties identify one field of one baseline.
        /// </summary>
        public BaselineFieldsCategory Baseline { get; set; }

        public BaselineFieldsNames FieldName { get; set; }

        /// <summary>
        /// Stores both values as given, with no validation.
        /// </summary>
        public BaselineFieldPair(BaselineFieldsCategory baseline, BaselineFieldsNames fieldName) { Baseline = baseline; FieldName = fieldName; }
    }
}
