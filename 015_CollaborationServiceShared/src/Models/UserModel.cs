/*
 * Holds a user's display name, integer color and numeric id.
 */
namespace CollaborationService.Shared.Models
{
    public class UserModel
    {
        public string Name { set; get; }
        public int Color { set; get; }
        public int Id { set; get; }
    }
}
