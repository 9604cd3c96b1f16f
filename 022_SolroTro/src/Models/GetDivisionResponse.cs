/*
 * Division reply describing one division by its id, name and folder id, with an array of account
 * and division id pairs for its members.
 */
namespace SolroTro.Models
{
    public class GetDivisionResponse : BaseDivisionResponse
    {
        public class DivisionAssignment
        {
            public int AccountId { get; set; }
            public int DivisionId { get; set; }
        }

        public int DivisionId;
        public string DivisionName;
        public string DivisionFolderId;
        public DivisionAssignment[] DivisionMembers;
    }
}
