/*
 * Division request giving a division id and an array of member emails.
 */
namespace SolroTro.Models
{
    public class SetMembersRequest : BaseDivisionRequest
    {
        public int DivisionId { get; set; }
        public string[] MemberEmails { get; set; }
    }
}
