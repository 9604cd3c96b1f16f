namespace ValdeTra.Mpp
{
    /// <summary>
    /// The attributes of a custom field, as CustomField.CustomAttribute holds them; DEFAULT is a
    /// field without value list or formula.
    /// </summary>
    public static class CustomFieldAttributeEnum
    {
        public const CustomField.CustomAttributes DEFAULT = CustomField.CustomAttributes.None;
    }
}
