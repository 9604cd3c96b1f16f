/*
 * Identifies one cell by task unique id and field type; the empty constructor leaves both at 0 so
 * the properties can be assigned afterward.
 */
namespace CollaborationService.Shared.Models
{
    public class UniqueIdAndFieldType
    {
        public UniqueIdAndFieldType(int uniqueId, int fieldType)
        {
            this.UniqueId = uniqueId;
            this.FieldType = fieldType;
        }

        public UniqueIdAndFieldType()
        {

        }
        public int UniqueId { set; get; }
        public int FieldType { set; get; }
    }
}
