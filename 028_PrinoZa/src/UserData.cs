/*
 * Holds an account's id, name and email, as returned by GetUser.
 */
namespace PrinoZa
{
    public class UserData
    {
        public string Id;
        public string Name;
        public string email;
    }
}
