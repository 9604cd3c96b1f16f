/*
 * Data holder for a division: id, name, folder id and member list. Members starts empty rather
 * than null, and ToString returns Name.
 */
namespace SolroTro
{
    public class DivisionInformation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FolderId { get; set; }
        public DivisionMemberInfo[] Members { get; set; } = new DivisionMemberInfo[] { };

        public class DivisionMemberInfo
        {
            public string Name { get; set; }
            public string Email { get; set; }
        }
        public override string ToString()
        {
            return this.Name;
        }
    }
}
