using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using System.Linq;

namespace PrinoZa
{
    public partial class ProjectConsumer : SharepointConsumer
    {
        // Published Tasks (which are a collection with CUD)
        public class ProjectTasks : ClientCollection
        {
            internal List<PublishedTask> Items;

            /// <summary>
            /// Each call replaces Items. Any exception is swallowed, leaving Items holding whatever
            /// was read before the failure, which may be an empty list.
            /// </summary>
            public override void Update(string json)
            {
                // Non Custom Fields
                Items = new List<PublishedTask>();

                try
                {
                    // Expects a reply shaped {"d": {"results": [...]}}.
                    JToken results = JObject.Parse(json)["d"]["results"];
                    // Appends one PublishedTask per array element, in array order.
                    JsonConvert.PopulateObject(results.ToString(), Items, ClientObject.js);

                    // Fill out tasks with empty custom store.
                    foreach (PublishedTask t in Items) { t.Custom = new Dictionary<string, Object>(); }

                    // Custom Fields need to be gotten from the expando objecy
                    // Expando has to be .value'd and does not map directly like Task
                    // OMG? WTF? Again assymmetry as a reviled design?
                    var exp_js = new ExpandoObjectConverter();
                    // The whole reply is parsed a second time, because the Custom_ keys do not map
                    // onto PublishedTask properties.
                    dynamic e = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(json, exp_js);
                    // Pairing by index relies on both passes walking the same results array in the
                    // same order.
                    int i = 0;

                    foreach (dynamic c in e.d.results)
                    {
                        IDictionary<String, Object> j = c;
                        PublishedTask t = Items[i++];

                        // Select only Custom_...
                        foreach (var f in j)
                        {
                            if (f.Key.StartsWith("Custom_"))
                            {
                                // For example, "Custom_abc_def" splits into Custom, abc and def
                                // and is stored as "Custom_def", so the middle segment is dropped.
                                // A key with fewer than three segments throws and ends the update.
                                string[] k = f.Key.Split("_".ToCharArray());
                                // An object-valued field yields the first entry of its results.
                                // Two keys that share the first and third segments make Add throw,
                                // which stops the rest of the update.
                                t.Custom.Add(k[0] + "_" + k[2], f.Value is IDictionary<String, Object> ? ((dynamic)f.Value).results[0] : f.Value);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        // Draft Task is an uncommited Task
        public class DraftTask : ProjectTask
        {
            // Write Only at creation time.
            [JsonIgnore]
            new public Guid Id { get; set; }    // Id here is debypassed through the Clientobject Id
            /// <summary>
            /// Ignored on serialization. The name is meant to travel in the creation information.
            /// </summary>
            [JsonIgnore]
            public string Name { get; set; }    // This is bypassed through the ProjectCreationInformation class
            /// <summary>
            /// The order matters: the creation information must exist before Id is copied from it,
            /// and Id must be set before Endpoint embeds it. The task then lands in ItemsCreate
            /// (via its creation info), Tasks and ItemsUpdate.
            /// </summary>
            public DraftTask(DraftProject _project)
            {
                CreationInformation = new ProjectTaskCreationInformation(_project);
                Id = CreationInformation.Id;
                // For example, Tasks('<36-char id>'), which addresses the same Guid the insert
                // uses.
                Endpoint = "Tasks('" + Id.ToString() + "')";
                _project.Tasks.Add(this);
                _project.ItemsUpdate.Add(this);
            }
        }

        // Published Task is one that has been committed to the database
        // It is read only because of limited operations exposed through the API
        // ProjectTasks is the enumeration that updates and creates published tasks.
        public class PublishedTask : ProjectTask
        {
            public Guid Id { get; set; }
            public string Name { get; set; }

            // Navigation properties - Only the id is normalized
            public PublishedTask Parent { get; set; }

            // Reamining Properties:
            public TimeSpan BaselineWorkTimeSpan { get; set; }
            public string BaselineWork { get; set; }
            public DateTime BaselineStart { get; set; }
            public DateTime BaselineFinish { get; set; }

            public TimeSpan BaselineDurationTimeSpan { get; set; }
            public string BaselineDuration { get; set; }

            public double BaselineCost { get; set; }
            public TimeSpan ActualDurationTimeSpan { get; set; }
            public DateTime Created { get; set; }
            public bool IsCritical { get; set; }
            public DateTime EarliestStart { get; set; }
            public DateTime EarliestFinish { get; set; }
            public TimeSpan FinishSlackTimeSpan { get; set; }
            public TimeSpan FreeSlackTimeSpan { get; set; }
            public DateTime LatestStart { get; set; }
            public DateTime LatestFinish { get; set; }
            public string Notes { get; set; }
            public bool IsOverAllocated { get; set; }
            public string OutlinePosition { get; set; }
            public int PercentWorkComplete { get; set; }
            public bool IsRecurring { get; set; }

            public TimeSpan RegularWorkTimeSpan { get; set; }

            public double RemainingCost { get; set; }
            public TimeSpan RemainingWorkTimeSpan { get; set; }
            
            public bool IsRolledUp { get; set; }
            public DateTime Resume { get; set; }
            public TimeSpan StartSlackTimeSpan { get; set; }
            public DateTime Stop { get; set; }
            public bool IsSummary { get; set; }
            public TimeSpan TotalSlackTimeSpan { get; set; }
            public string WorkBreakdownStructure { get; set; }
        }
    }
}
