/*
 * Holds one saved report for JSON exchange with Newtonsoft.Json. Each JsonProperty fixes the
 * camel-case name that is written and read, so C# properties can be renamed without changing the
 * JSON, but changing an attribute's text changes the data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Velvario.Views.AiStatusReport.Models
{
    /// <summary>
    /// A report kept with the project, under the names the page uses for it.
    /// </summary>
    public class AiSavedReport
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// Dates stay strings, so nothing parses or checks them on serialization.
        /// </summary>
        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [JsonProperty("lastModifiedAt")]
        public string LastModifiedAt { get; set; }

        /// <summary>
        /// These six fields match the options of AiReportRequest.
        /// </summary>
        [JsonProperty("period")]
        public string Period { get; set; }

        [JsonProperty("customFrom")]
        public string CustomFrom { get; set; }

        [JsonProperty("customTo")]
        public string CustomTo { get; set; }

        [JsonProperty("sections")]
        public List<string> Sections { get; set; }

        [JsonProperty("length")]
        public string Length { get; set; }

        [JsonProperty("additionalInstructions")]
        public string AdditionalInstructions { get; set; }

        [JsonProperty("owner")]
        public string Owner { get; set; }
    }
}
