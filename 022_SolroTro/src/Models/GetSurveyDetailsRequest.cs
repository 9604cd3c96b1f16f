/*
 * Body that SurveyClient posts as JSON, holding the user's email and token.
 */
namespace SolroTro.src.Models
{
    public sealed class GetSurveyDetailsRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
