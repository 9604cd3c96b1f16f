/*
 * Account email and token, plus a MicrosoftStoreId string, all settable.
 */
namespace SolroTro.src.Models.MicrosoftStore
{
    public class SetMicrosoftStoreIdRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string MicrosoftStoreId { get; set; }
    }
}
