namespace PrinoZa.Utils.Authorization
{
    /// <summary>
    /// What the browser hands back from an authorization request: the code, and the verifier and
    /// redirect address the token request must repeat.
    /// </summary>
    public class AuthorizationResponseModel
    {
        public string Code { get; set; }
        public string CodeVerifier { get; set; }
        public string RedirectUri { get; set; }
    }
}
