/*
 * Request body for the member calls; InsertList reuses the member model from MembersResponse.
 */
using System.Collections.Generic;

namespace SolroTro
{
    public class MembersRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public List<MembersResponse.MemberModel> InsertList { get; set; }
    }
}
