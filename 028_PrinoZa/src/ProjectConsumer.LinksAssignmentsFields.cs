/*
 * Maps JSON responses into typed lists of resources, links, assignments, custom fields and lookup
 * tables, and defines draft objects that register themselves with a DraftProject for later create
 * or update calls. Each collection's Update parses the "d.results" array of a response into a
 * fresh Items list; resources also copy their "Custom_" fields into a per-item dictionary. Each
 * draft constructor builds a creation-information object with a new Guid, which queues itself in
 * the project's ItemsCreate list. The draft then adds itself to the project's collection and, for
 * resources and assignments, to ItemsUpdate. CSOM turns the custom-field values of draft tasks and
 * resources into one client query request that checks the project out, sets each value and
 * publishes it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Xml.Serialization;

namespace PrinoZa
{
    public partial class ProjectConsumer : SharepointConsumer
    {
        public partial class ProjectResources : ClientCollection
        {
            /// <summary>
            /// Parses the same response twice: once into typed PublishedResource objects, once as a
            /// dynamic tree so the loosely named "Custom_" fields can be read. Any parse or mapping
            /// error is caught and ends the method, so Items keeps whatever was filled before the
            /// error.
            /// </summary>
            public override void Update(String json)
            {
                // Replaced on every call, so results from an earlier response never mix with the
                // new ones.
                Items = new List<PublishedResource>();

                try
                {
                    var results = JObject.Parse(json)["d"]["results"];
                    // Appends one PublishedResource per element of the results array, using the
                    // shared serializer settings in ClientObject.js.
                    JsonConvert.PopulateObject(results.ToString(), Items, ClientObject.js);

                    var converter = new ExpandoObjectConverter();
                    dynamic expando = JsonConvert.DeserializeObject<ExpandoObject>(json, converter);

                    // Walks the same results array a second time; the counter i pairs each dynamic
                    // entry with the typed item at the same position, which relies on both parses
                    // keeping the array order.
                    var resources = expando.d.results;
                    var i = 0;

                    foreach (var resource in resources){
                        var entry = (IDictionary<string, Object>)resource;
                        var item = Items[i++];
                        // Each resource gets its own dictionary, even if the response holds no
                        // custom fields for it.
                        item.Custom = new Dictionary<String, Object>();

                        foreach (var field in entry)
                        {
                            if (field.Key.StartsWith("Custom_"))
                            {
                                // For a key such as "Custom_A_B" the parts are "Custom", "A" and
                                // "B", and the stored key becomes "Custom_B"; a key with fewer
                                // than two underscores makes parts[2] throw, which the outer catch
                                // absorbs.
                                var parts = field.Key.Split("_".ToCharArray());
                                // A value that is itself an object is taken to hold a "results"
                                // array, and only its first element is kept; any other value is
                                // stored as it is. Two fields reducing to the same key make Add
                                // throw.
                                item.Custom.Add(parts[0] + "_" + parts[2], (field.Value is IDictionary<string,Object>) ? ((dynamic)field.Value).results[0] : field.Value);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// A resource created locally: its Id and Name come from the creation information and are
        /// left out of the JSON sent for updates.
        /// </summary>
        public class DraftResource : ProjectResource
        {
            [Newtonsoft.Json.JsonIgnore]
            public Guid Id { get; set; }
            [Newtonsoft.Json.JsonIgnore]
            public String Name { get; set; }

            public DraftResource(DraftProject _project, String _name)
            {
                // The creation-information constructor shown further down this file queues itself
                // in the project's ItemsCreate, so building a draft both plans its creation and,
                // through ItemsUpdate, a later update at its own endpoint.
                CreationInformation = new ProjectResourceCreationInformation(_project, _name);
                Id = CreationInformation.Id;
                Name = CreationInformation.Name;
                // The endpoint embeds the client-generated Id, so later update calls address the
                // same resource the create call produced.
                Endpoint = "ProjectResources('" + Id.ToString() + "')";
                _project.ProjectResources.Add(this);
                _project.ItemsUpdate.Add(this);
            }
        }

        public class PublishedResource : ProjectResource
        {
            public Guid Id { get; set; }
            public String Name { get; set; }
        }



        /// <summary>
        /// Request body for creating a link between two tasks. The constructor generates the link's
        /// Guid, sets IsNew and queues the object in ItemsCreate, so constructing it is enough to
        /// schedule the create call.
        /// </summary>
        public class ProjectLinkCreationInformation : ClientObject
        {
            public Guid Id { get; set; }
            public DependencyType DependencyType { get; set; }
            public Guid EndId { get; set; }
            public Guid StartId { get; set; }

            public ProjectLinkCreationInformation(DraftProject _project, Guid _startId, Guid _endId, DependencyType _type)
            {
                Id = Guid.NewGuid();
                StartId = _startId;
                EndId = _endId;
                DependencyType = _type;
                Endpoint = "TaskLinks/Add";
                IsNew = true;
                _project.ItemsCreate.Add(this);
            }
        }


        /// <summary>
        /// Id and CreationInformation are excluded from serialization, so only DependencyType and
        /// the subclass task references go into the JSON.
        /// </summary>
        public class ProjectLink : ClientObject
        {
            [Newtonsoft.Json.JsonIgnore]
            public ProjectLinkCreationInformation CreationInformation { get; set; }
            [Newtonsoft.Json.JsonIgnore]
            public Guid Id { get; set; }

            public DependencyType DependencyType { get; set; }
        }

        public class DraftLink : ProjectLink
        {

            public DraftTask End { get; set; }
            public DraftTask Start { get; set; }

            /// <summary>
            /// The int type is cast to DependencyType without a range check, so any integer is
            /// accepted.
            /// </summary>
            public DraftLink(DraftProject _project, DraftTask _start, DraftTask _end, int _type)
            {
				// The link is built from the Ids of both draft tasks, so those tasks need their
				// Ids set before this constructor runs.
				CreationInformation = new ProjectLinkCreationInformation(_project, _start.Id, _end.Id, (DependencyType)_type);
                Id = CreationInformation.Id;
                DependencyType = CreationInformation.DependencyType;
                Start = _start;
                End = _end;
                Endpoint = "TaskLinks('" + Id.ToString() + "')"; 
                // Registered only in the project's TaskLinks; unlike resources and assignments it
                // is not added to ItemsUpdate.
                _project.TaskLinks.Add(this);
            }
        }

        public class PublishedLink : ProjectLink
        {

            public PublishedTask End { get; set; }
            public PublishedTask Start { get; set; }

        }



        public class ProjectLinks : ClientCollection
        {
            internal List<PublishedLink> Items;

            /// <summary>
            /// Same pattern as the other collections: a fresh list filled from "d.results", with a
            /// failed parse leaving it empty or partly filled.
            /// </summary>
            public override void Update(String json)
            {
                Items = new List<PublishedLink>();

                try
                {
                    var results = JObject.Parse(json)["d"]["results"];
                    JsonConvert.PopulateObject(results.ToString(), Items, ClientObject.js);
                }
                catch { }
            }
        }



        /// <summary>
        /// Request body for creating an assignment of a resource to a task. The constructor sets
        /// only Id, TaskId and ResourceId, so Start, Finish and Notes stay at their defaults unless
        /// set afterwards.
        /// </summary>
        public class ProjectAssignmentCreationInformation : ClientObject
        {
            public DateTime Finish { get; set; }
            public Guid Id { get; set; }
            public string Notes { get; set; }
            public Guid ResourceId { get; set; }
            public DateTime Start { get; set; }
            public Guid TaskId { get; set; }

            public ProjectAssignmentCreationInformation(DraftProject _project, Guid _taskId, Guid _resourceId)
            {
                Id = Guid.NewGuid();
                TaskId = _taskId;
                ResourceId = _resourceId;
                Endpoint = "Assignments/Add";
                IsNew = true;
                _project.ItemsCreate.Add(this);
            }

        }



        /// <summary>
        /// Duration-like values appear in two forms, as a string and as a TimeSpan counterpart,
        /// each mapped from its own JSON property.
        /// </summary>
        public class ProjectAssignment : ClientObject
        {
            [Newtonsoft.Json.JsonIgnore]
            public ProjectAssignmentCreationInformation CreationInformation { get; set; }
            public bool IsOverAllocated { get; set; }
            public bool IsPublished { get; set; }
            public bool IsResponsePending { get; set; }
            public bool IsUpdateNeeded { get; set; }
            public String LevelingDelay { get; set; }
            public TimeSpan LevelingDelayTimeSpan { get; set; }
            public DateTime Modified { get; set; }
            public bool IsConfirmed { get; set; }
            public double OvertimeCost { get; set; }
            public double RemainingOvertimeCost { get; set; }
            public DateTime Resume { get; set; }
            public double ScheduleCostVariance { get; set; }
            public DateTime Start { get; set; }
            public string StartVariance { get; set; }
            public TimeSpan StartVarianceTimeSpan { get; set; }
            public DateTime Stop { get; set; }
            public double RemainingCost { get; set; }
            public String WorkVariance { get; set; }
            public String FinishVariance { get; set; }
            public double ActualCostWorkPerformed { get; set; }
            public double ActualOvertimeCost { get; set; }
            public double BaselineCost { get; set; }
            public double BaselineCostPerUse { get; set; }
            public DateTime BaselineFinish { get; set; }
            public DateTime BaselineStart { get; set; }
            public TimeSpan FinishVarianceTimeSpan { get; set; }
            public String BaselineWork { get; set; }
            public double BudgetedCostWorkPerformed { get; set; }
            public double BudgetedCostWorkScheduled { get; set; }
            public double CostVariance { get; set; }
            public double CostVarianceAtCompletion { get; set; }
            public DateTime Created { get; set; }
            public double CurrentCostVariance { get; set; }
            public TimeSpan BaselineWorkTimeSpan { get; set; }
            public TimeSpan WorkVarianceTimeSpan { get; set; }
            public bool IsWorkResource { get; set; }
            public string Notes { get; set; }
            public int PercentWorkComplete { get; set; }
            public String RegularWork { get; set; }
            public TimeSpan RegularWorkTimeSpan { get; set; }
            public String RemainingWork { get; set; }
            public TimeSpan RemainingWorkTimeSpan { get; set; }
            public double ResourceCapacity { get; set; }
            public DateTime Finish { get; set; }
            public double ActualCost { get; set; }
            public DateTime ActualFinish { get; set; }
            public String Work { get; set; }
            public DateTime ActualStart { get; set; }
            public TimeSpan ActualWorkTimeSpan { get; set; }
            public double Cost { get; set; }
            public String ActualWork { get; set; }
            public TimeSpan WorkTimeSpan { get; set; }
        }


        public class ProjectAssignments : ClientCollection
        {
            internal List<PublishedAssignment> Items;

            public override void Update(String json)
            {
                Items = new List<PublishedAssignment>();

                try
                {
                    var results = JObject.Parse(json)["d"]["results"];
                    JsonConvert.PopulateObject(results.ToString(), Items, ClientObject.js);
                }
                catch { }
            }
        }


        /// <summary>
        /// Resource and Task are kept for local use and excluded from the JSON, since the creation
        /// information already carries their Ids.
        /// </summary>
        public class DraftAssignment : ProjectAssignment
        {
            [Newtonsoft.Json.JsonIgnore]
            public Guid Id { get; set; }
            [Newtonsoft.Json.JsonIgnore]
            public DraftResource Resource {get; set;}
            [Newtonsoft.Json.JsonIgnore]
            public DraftTask Task { get; set; }

            public DraftAssignment(DraftProject _project, DraftTask _task, DraftResource _res)
            {
                // Both the task and the resource must already have Ids, since they are copied into
                // the creation request here.
                CreationInformation = new ProjectAssignmentCreationInformation(_project, _task.Id, _res.Id);
                Id = CreationInformation.Id;
                Task = _task;
                Resource = _res;
                Endpoint = "Assignments('" + Id.ToString() + "')";
                _project.Assignments.Add(this);
                _project.ItemsUpdate.Add(this);
            }

        }

        public class PublishedAssignment : ProjectAssignment
        {
            public Guid Id { get; set; }
            public PublishedResource Resource { get; set; }
            public PublishedTask Task { get; set; }
        }



        public class ProjectCustomField : ClientObject
        {
            /// <summary>
            /// A public field rather than a property, ignored by the JSON serializer.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public int fieldId;

            public ProjectLookupTable LookupTable { get; set; }
            public ProjectEntityType EntityType { get; set; }
            public CustomFieldType FieldType { get; set; }
            public CustomFieldRollupType RollupType { get; set; }
            public string Name { get; set; }
            public Guid LookupDefaultValue { get; set; }
            public bool LookupAllowMultiSelect { get; set; }
            public bool IsWorkflowControlled { get; set; }
            public bool IsRequired { get; set; }
            public bool IsMultilineText { get; set; }
            public bool RollsDownToAssignments { get; set; }
            public bool IsEditableInVisibility { get; set; }
            public Guid Id { get; set; }
            public string Formula { get; set; }
            public string Description { get; set; }
            public Guid AppAlternateId { get; set; }
            public string InternalName { get; set; }
        }


        /// <summary>
        /// Fills Items from "d.results"; on any error the list stays empty or partly filled.
        /// </summary>
        public class ProjectCustomFields : ClientCollection
        {
            internal List<ProjectCustomField> Items;

            public override void Update(String json)
            {
                Items = new List<ProjectCustomField>();

                try
                {
                    var results = JObject.Parse(json)["d"]["results"];
                    JsonConvert.PopulateObject(results.ToString(), Items, ClientObject.js);
                }
                catch { }
            }
        }



        public class ProjectEntityType : ClientObject
        {
            public string Name { get; set; }
            public Guid ID { get; set; }
        }



        public class ProjectLookupTable : ClientObject
        {
            public Guid AppAlternateId { get; set; }
            public ProjectLookupEntries Entries { get; set; }
            public CustomFieldType FieldType { get; set; }
            public Guid Id { get; set; }
            public string Name { get; set; }
            public LookupTableSortOrder SortOrder { get; set; }
        }


        /// <summary>
        /// Fills Items from "d.results"; on any error the list stays empty or partly filled.
        /// </summary>
        public class ProjectLookupTables : ClientCollection
        {
            internal List<ProjectLookupTable> Items;

            public override void Update(String json)
            {
                Items = new List<ProjectLookupTable>();

                try
                {
                    var results = JObject.Parse(json)["d"]["results"];
                    JsonConvert.PopulateObject(results.ToString(), Items, ClientObject.js);
                }
                catch { }
            }
        }



        public class ProjectLookupEntry : ClientObject
        {
            public Guid AppAlternateId { get; set; }
            public string Description { get; set; }
            public string FullValue { get; set; }
            public Guid Id { get; set; }
            public string InternalName { get; set; }
            public decimal SortIndex { get; set; }
        }

        /// <summary>
        /// Fills Items from "d.results"; on any error the list stays empty or partly filled.
        /// </summary>
        public class ProjectLookupEntries : ClientCollection
        {
            internal List<ProjectLookupEntry> Items;

            public override void Update(String json)
            {
                Items = new List<ProjectLookupEntry>();

                try
                {
                    var results = JObject.Parse(json)["d"]["results"];
                    JsonConvert.PopulateObject(results.ToString(), Items, ClientObject.js);
                }
                catch { }
            }
        }

        public partial class CSOM
        {
            /// <summary>
            /// Stays null when the project has no custom values to send, which GetRequest reports
            /// as an empty string.
            /// </summary>
            private Request request;

            public CSOM(DraftProject project)
            {
                Init(project);
            }

            public String GetRequest()
            {
                if (request == null) { return String.Empty; }

                return request.ToString();
            }

            /// <summary>
            /// Builds the whole request in one pass, in a fixed order: context objects, the project
            /// by Guid, CheckOut, the custom values on the checked-out draft's tasks and resources,
            /// then Publish. The values are set on paths under the CheckOut result, so that call
            /// has to come before them.
            /// </summary>
            private void Init(DraftProject projectData)
            {
                // Only items with at least one custom value take part; with none at all no request
                // is built.
                var tasks = projectData.Tasks.Where(t => t.Custom != null && t.Custom.Count > 0).ToList();
                var resources = projectData.ProjectResources.Where(r => r.Custom != null && r.Custom.Count > 0).ToList();

                if (tasks.Count == 0 && resources.Count == 0) { return; }

                // Construct request body
                request = new Request();

                var project = request.AddConstructor(new Guid("{3A609E5F-E2A1-497C-87A2-E5E8A781C096}")); // Project Context
                var web = request.AddConstructor(new Guid("{F256F605-BB33-4D62-B206-72A06A765075}"), new Parameter { ObjectPathId=project.Id.ToString() });
                var projects = request.AddProperty(project, "Projects"); // Projects
                // The project is located by its Guid under the Projects property of the context
                // object.
                var projectInstance = GetByGuid(projects, projectData.Id);
                var checkoutResult = request.AddMethod(projectInstance, "CheckOut");
                request.AddObjectIdentityQuery(checkoutResult.Id);
                request.AddObjectIdentityQuery(projectInstance.Id);

                if (tasks.Count > 0){
                    // The task list is read from the checked-out draft, not from the published
                    // project instance.
                    var taskList = request.AddProperty(checkoutResult, "Tasks");

                    foreach (var draftTask in tasks){
                        var task = GetByGuid(taskList, draftTask.Id);
                        AddCustomParams(task, draftTask.Custom);
                    }
                }

                if (resources.Count > 0){
                    var resourceList = request.AddProperty(checkoutResult, "ProjectResources");

                    foreach (var draftResource in resources){
                        var resource = GetByGuid(resourceList, draftResource.Id);
                        AddCustomParams(resource, draftResource.Custom);
                    }
                }

                // Publish is called with a single Boolean parameter set to true, after all
                // SetCustomFieldValue calls so that the published draft contains them.
                var publishParam = new Parameter{ Type="Boolean", Text="true" };
                request.AddMethod(checkoutResult, "Publish", publishParam);
                request.AddObjectIdentityQuery(checkoutResult.Id);
            }

            /// <summary>
            /// Adds one SetCustomFieldValue call per dictionary entry on the given task or
            /// resource, each with two parameters: the field key and its value.
            /// </summary>
            private void AddCustomParams(Element parent, Dictionary<String, object> custom)
            {
                var setCustomParams = new List<Parameter>();

                foreach (var pair in custom)
                {
                    setCustomParams.Clear();
                    AddCustomParameter(setCustomParams, pair);
                    request.AddMethod(parent.Id, "SetCustomFieldValue", setCustomParams);
                }
            }

            private void AddCustomParameter(List<Parameter> parameters, KeyValuePair<String, object> pair)
            {
                var nameParam = new Parameter { Type = "String", Text = pair.Key };
                parameters.Add(nameParam);

                var param = GetCustomParameter(pair.Value);
                parameters.Add(param);
            }

            private Element GetByGuid(Element parent, Guid guid)
            {
                // The Guid is written in the text form produced by Request.GetText and passed as
                // the single argument of GetByGuid.
                var param = new Parameter { Type = "Guid", Text = Request.GetText(guid) };
                return request.AddMethod(parent, "GetByGuid", param);
            }

            /// <summary>
            /// Turns a custom value into a call parameter. A string becomes a String parameter. A
            /// string array becomes an Array whose single element is its first entry, and an empty
            /// array throws. Any other type returns a parameter with neither Type nor Text set.
            /// </summary>
            private Parameter GetCustomParameter(object value)
            {
                var param = new Parameter();

                // Text only supported currently.
                if (value is String) { 
                    param.Type = "String";
                    param.Text = value.ToString();
                }

                if (value is String[]) {
                    param.Type = "Array";
                    param.Object = new Object { Type = "String", Text= ((String[])value)[0] };
                }

                return param;
            }

            /// <summary>
            /// Base for request parts that carry a numeric Id, written as an XML attribute so other
            /// parts can refer to it.
            /// </summary>
            public class Element
            {
                [XmlAttribute(AttributeName = "Id")]
                public int Id { get; set; }
            }

            /// <summary>
            /// Serialized as an ObjectPath element in the client query namespace. ObjectPathId
            /// names the Id of another element in the same request.
            /// </summary>
            [XmlRoot(Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009", ElementName = "ObjectPath")]
            public class ObjectPath : Element
            {
                [XmlAttribute(AttributeName = "ObjectPathId")]
                public int ObjectPathId { get; set; }
            }
        }
    }
}
