/*
 * Survey answers returned for a user, together with string constants that FirstAction may hold.
 */
using System;

namespace SolroTro.src.Models
{
    public static class SurveyFirstActions
    {
        public const string New = "New";
        public const string Open = "Open";
        public const string Close = "Close";
    }

    public sealed class GetSurveyDetailsResponse
    {
        public bool IsEmpty { get; set; } = false;

        public string Industry { get; set; }
        public string PMTools { get; set; }
        public string ProjectType { get; set; }
        public string Experience { get; set; }
        public DateTime Date { get; set; }
        public string FirstAction { get; set; }

        /// <summary>
        /// A single static instance flagged IsEmpty and shared by all callers; its setters are
        /// public, so a change to it is seen everywhere.
        /// </summary>
        public static readonly GetSurveyDetailsResponse EmptyResponse = new GetSurveyDetailsResponse() { IsEmpty = true };
    }
}
