namespace PrinoZa.TokenSecurity
{
    /// <summary>
    /// Where a host keeps the cloud tokens between sessions, each under its CloudTokensEnum name.
    /// </summary>
    public interface IStorageSecurity
    {
        string GetToken(string key);
        void SetToken(string key, string value);
    }
}
