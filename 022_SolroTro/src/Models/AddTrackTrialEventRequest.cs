/*
 * Plain data holder with public string fields for one trial-tracking event.
 */
namespace SolroTro.src.Models
{
    public class AddTrackTrialEventRequest
    {
        public string Guid;
        public string RefApp;
        public string EventType;
        public string EventTriggerType;
    }
}
