/*
 * Account email and token, the same shape as BusinessTrialRequest.
 */
namespace SolroTro.Models
{
    public class StartBusinessTrialFromStandardTrialRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
