/*
 * Request body naming a team by integer id, with an app secret.
 */
namespace SolroTro.Models
{
    public class MigrateRequest
    {
        public int TeamId { get; set; }
        public string AppSecret { get; set; }
    }
}
