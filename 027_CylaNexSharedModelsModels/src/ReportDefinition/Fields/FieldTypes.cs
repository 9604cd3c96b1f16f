/*
 * Enumerations for report fields by type and by category; each has a member set to -1 for none or
 * not set.
 */
namespace CylaNex.SharedModels.Models.ReportDefinition.Fields
{
    public enum FieldTypes
    {
        Task,
        Resource,
        Goal,
        Date,
        /// <summary>
        /// The explicit -1 keeps this value apart from the other members, which are numbered from
        /// 0.
        /// </summary>
        None = -1,
    }

    public enum FieldCategory
	{
		Time,
		EmailAddress,
		Id,
		Initials,
		Name,
		Phonetics,
		ResourceNames,
		UniqueId,
		UserLogonAccount,
		Custom,
		Work,
		Data,
		Miscellaneous,
		Instructural,
		Settings,
		SummaryTasks,
		ResourceFields,
		Earned_Value_Tables,
		Task,
		Predefined,
		NotSet = -1,
	}
}
