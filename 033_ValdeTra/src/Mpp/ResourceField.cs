namespace ValdeTra.Mpp
{
    /// <summary>
    /// Resource field numbers, by the names the resource information dialog edits.
    /// </summary>
    public static class ResourceField
    {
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
    }
}
