/*
 * Trial-started flag alongside the Email and Token it comes with.
 */
namespace SolroTro.src.Models
{
    public class TrialApiResponse
    {
        public bool IsTrialStarted { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
