namespace SolroTro.src.Errors
{
    /// <summary>
    /// Error body of the account service. When IsLangKey is set, Message is a language key and
    /// ErrorDetails are the values formatted into its text.
    /// </summary>
    public class UpsApiErrorResponse
    {
        public string Message { get; set; }
        public bool IsLangKey { get; set; }
        public string[] ErrorDetails { get; set; }
    }
}
