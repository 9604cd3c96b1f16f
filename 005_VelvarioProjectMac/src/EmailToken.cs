/*
 * Holds an email and token pair as two settable strings.
 */
namespace Velvario.ProjectMac
{
    public class EmailToken
    {
        public string Email {get;set;}
        public string Token {get;set;}

        public EmailToken()
        {
        }
    }
}
