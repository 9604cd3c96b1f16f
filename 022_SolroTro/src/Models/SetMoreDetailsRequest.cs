/*
 * Account email and token with business name, business size and project-management experience, all
 * free strings.
 */
namespace SolroTro.Models
{
    public class SetMoreDetailsRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string BusinessName { get; set; }
        public string BusinessSize { get; set; }
        public string ProjectManagementExp { get; set; }
    }
}
