/*
 * Hook kinds and statuses, and an update request that adds a hook type and status, as strings, to
 * the email-and-token base.
 */
using Newtonsoft.Json;

namespace SolroTro.src.Models
{
    public enum AIStatusReportHookType
    {
        Open,
        Save,
        Schedule,
        Manual
    }

    public enum AIStatusReportHookStatus
    {
        Shown,
        Accepted,
        Dismissed
    }

    public class UpdateAIStatusReportHookRequest: AIStatusReportHooksRequest
    {
        public string HookType { get; set; }
        public string HookStatus { get; set; }
    }
}
