/*
 * Gives names to resource field ids: each constant is the same number as its Column field, so
 * ResourceField.Name and Column.RESOURCE_NAME can be used interchangeably wherever a resource
 * field id is taken, such as Resource.SetField.
 */
namespace ValdeTra.Mpp
{
    /// <summary>
    /// Resource field numbers, by the names the resource information dialog edits.
    /// </summary>
    public static class ResourceField
    {
        /// <summary>
        /// Name, Notes, Type and StandardRate match dedicated cases in Resource.SetFieldValue; Name
        /// also triggers the rename of a merged summary resource.
        /// </summary>
        public const int Name = Column.RESOURCE_NAME;
        public const int Initials = Column.RESOURCE_INITIALS;
        public const int Group = Column.RESOURCE_GROUP;
        public const int StandardRate = Column.RESOURCE_STANDARD_RATE;
        public const int Code = Column.RESOURCE_CODE;
        public const int CostPerUse = Column.RESOURCE_COST_PER_USE;
        public const int Notes = Column.RESOURCE_NOTES;
        public const int EmailAddress = Column.RESOURCE_EMAIL_ADDRESS;
        public const int MaterialLabel = Column.RESOURCE_MATERIAL_LABEL;
        public const int Type = Column.RESOURCE_TYPE;
        public const int Text1 = Column.RESOURCE_TEXT1;
        public const int Accrual = Column.RESOURCE_ACCRUE_AT;
        public const int AvailableFrom = Column.RESOURCE_AVAILABLE_FROM;
        public const int AvailableTo = Column.RESOURCE_AVAILABLE_TO;
        public const int WindowsAccount = Column.RESOURCE_WINDOWS_USER_ACCOUNT;
        public const int BookingType = Column.RESOURCE_BOOKING_TYPE;
        public const int DefaultAssignmentOwner = Column.RESOURCE_DEFAULT_ASSIGNMENT_OWNER;
    }
}
