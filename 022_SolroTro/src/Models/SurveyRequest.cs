/*
 * Email and Token pair plus a FirstAction string; no logic.
 */
namespace SolroTro.src.Models
{
    public class SurveyRequest
    {
        public string Email {get; set;}
        public string Token {get; set;}
        public string FirstAction {get; set;}
    }
}
