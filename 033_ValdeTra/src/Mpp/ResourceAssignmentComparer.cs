/*
 * Orders resource assignments by ascending ResourceID, casting both arguments first.
 */
namespace ValdeTra.Mpp
{
    class ResourceAssignmentComparer : System.Collections.Generic.IComparer<object>
    {
        public int Compare(object x, object y) {
            return ((ResourceAssignment)x).ResourceID.CompareTo(((ResourceAssignment)y).ResourceID);
        }
    }

}
