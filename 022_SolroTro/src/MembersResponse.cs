/*
 * Reply of the member calls: a list of name and email pairs, plus MessageKey and MessageParam
 * strings.
 */
using System.Collections.Generic;

namespace SolroTro
{
    public class MembersResponse
    {
        public List<MemberModel> MembersList { get; set; }
        public string MessageKey { get; set; }
        public string MessageParam { get; set; }
        public class MemberModel
        {
            public string Name { get; set; }
            public string Email { get; set; }
        }
    }
}
