/*
 * Account email and token only, without SetMicrosoftStoreIdRequest's store id.
 */
namespace SolroTro.src.Models.MicrosoftStore
{
    public class GetMicrosoftStoreTokenRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
