/*
 * Reply with a success flag and an error string.
 */
namespace SolroTro.Models
{
    public class SettingsSetResponse
    {
        public string Error { get; set; }
        public bool Success { get; set; }
    }
}
