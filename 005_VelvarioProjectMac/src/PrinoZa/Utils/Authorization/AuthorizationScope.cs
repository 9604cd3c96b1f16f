namespace PrinoZa.Utils.Authorization
{
    /// <summary>
    /// Scopes a sign-in asks the account provider for, sent by their names.
    /// </summary>
    public enum AuthorizationScope
    {
        email
    }
}
