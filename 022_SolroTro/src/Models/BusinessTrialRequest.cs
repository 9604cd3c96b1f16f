/*
 * Account email and token, as two settable string properties.
 */
namespace SolroTro.Models
{
    public class BusinessTrialRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
