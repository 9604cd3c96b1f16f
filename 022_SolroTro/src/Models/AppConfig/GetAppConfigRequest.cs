/*
 * Request model with a single App string.
 */
namespace SolroTro.src.Models.AppConfig
{
    public class GetAppConfigRequest
    {
        public string App { get; set; }
    }
}
