/*
 * A single authorization scope, email, named in lower case.
 */
namespace PrinoZa.Utils.Authorization
{
    public enum AuthorizationScope
    {
        email
    }
}
