using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

// Nuget
// Newtonsoft.Json
namespace PrinoZa
{
    public partial class ProjectConsumer : SharepointConsumer
    {
        // This has to be the junk to get ‘.value’ for an expando thing.
        public abstract partial class ClientCollection
        {
            /// <summary>
            /// The property name must match the reply's "__deferred" key for Json.NET to fill it by
            /// name.
            /// </summary>
            public Deferred __deferred { get; set; }  // this ia not java io
        }

        // Types
        public class Metadata
        {
            public string id { get; set; }
            public string uri { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// Holds only the uri given under a "__deferred" key, not the collection's contents.
        /// </summary>
        public class Deferred
        {
            public string uri { get; set; }
        }

        // JOBS
        public class QueueJob : ClientObject
        {
            public Guid Id { get; set; }
            public JobState JobState { get; set; }
            public QueueMsgType MessageType { get; set; }
            public int PercentComplete { get; set; }
            public TimeSpan WaitTime { get; set; }

            /// <summary>
            /// Each job has its own settings, and they leave out null-valued members.
            /// </summary>
            JsonSerializerSettings js = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };

            /// <summary>
            /// True only while nothing has set Id, so the job is still Guid.Empty.
            /// </summary>
            internal bool IsEmpty { get { return Id == Guid.Empty; } }

            /// <summary>
            /// Building a job can block the calling thread for up to a second while the reply is
            /// parsed.
            /// </summary>
            public QueueJob(string json) { UpdateJob(json); }

            // Updates job including waiting up to one second between polls
            public void UpdateJob(string json)
            {
                // Set before parsing, so an empty reply, or one that throws before InitFromJson
                // runs, leaves the job at 100 percent.
                PercentComplete = 100;      // we have a valid job, delete it when we exit

                if (json != string.Empty)
                {
                    try
                    {
                        // Expects the reply as {"d": {...}}. Replies whose first property under
                        // "d" is named GetById are skipped.
                        JToken d = JObject.Parse(json)["d"];

                        // We don't want to update if we get the GetMessage marker message
                        //   this is just transparent noise in the results
                        if (((JProperty)d.First).Name != "GetById")
                        {
                            InitFromJson(d.ToString());
                            // Wait() blocks synchronously for a full second whenever the parsed
                            // job reports less than 100.
                            if (PercentComplete < 100) { Task.Delay(1000).Wait(); }
                        }
                    }
                    catch   // just eat the exception and run through until it gets deleted
                    { }
                }
            }
        }

        // CALENDAR - Similar to resource...
        public class Calendar : ClientObject
        {
            // RW
            public DateTime Created { get; set; }
            public Guid Id { get; set; }
            public bool IsStandardCalendar { get; set; }
            public DateTime Modified { get; set; }
            public string Name { get; set; }
        }

        public class ProjectCreationInformation : ClientObject
        {
            public Guid EnterpriseProjectTypeId { get; set; }
            public Guid Id { get; set; }
            public DateTime Start { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }

            public ProjectCreationInformation(Guid pid, string name, DateTime start)
            {
                Id = pid;
                // Every creation request carries this same fixed type id. Only Id, Name and Start
                // come from the caller.
                EnterpriseProjectTypeId = Guid.Parse("09fa52b4-059b-4527-926e-99f9be96437a");
                Name = name;
                // The description is fixed for every project created here.
                Description = "Created with Project Plan 365";
                Start = start;
                IsNew = true;
            }
        }

        public class Project : ClientObject
        {
            // Write-Only items only serve to carry what will be highly denormalized fields to create a new Project.
            // This... This is what we would have to publish in order to get the publish 'Endpoint' to work...

            [JsonIgnore]
            public ProjectCreationInformation CreationInformation { get; set; }

            /// <summary>
            /// Both Id and CreationInformation are left out of the JSON body.
            /// </summary>
            [JsonIgnore]
            public Guid Id { get; set; }

            // R
            public DateTime CreatedDate { get; set; }
            public DateTime LastSavedDate { get; set; }
            public bool IsCheckedOut { get; set; }
            public DateTime LastPublishedDate { get; set; }
            public string ProjectSiteUrl { get; set; }
            public ProjectType ProjectType { get; set; }
            public Guid TaskListId { get; set; }

            // RW Queryable
            // R
            public DateTime CheckedOutDate { get; set; }
            public string CheckOutDescription { get; set; }
            public Guid CheckOutId { get; set; }
            public string Description { get; set; }
            public DateTime StartDate { get; set; }     // Computed, but need the Add and I think for UPDATE
            public string Name { get; set; }
            public Calendar Calendar { get; set; }
            public DateTime StatusDate { get; set; }
            public short WeekStartDay { get; set; }
            public short FiscalYearStartMonth { get; set; }
            public DateTime DefaultStartTime { get; set; }
            public DateTime DefaultFinishTime { get; set; }
            public int MinutesPerDay { get; set; }
            public int MinutesPerWeek { get; set; }
            public double DefaultStandardRate { get; set; }
            public WorkFormat DefaultWorkFormat { get; set; }
            public bool SplitInProgress { get; set; }
            public string CurrencyCode { get; set; }
            public int CurrencyDigits { get; set; }
            public CurrencySymbolPosition CurrencyPosition { get; set; }
            public string CurrencySymbol { get; set; }
            public DateTime FinishDate { get; set; }
            public bool IsEnterpriseProject { get; set; }
            public bool NewTasksAreManual { get; set; }
            public bool ScheduledFromStart { get; set; }
            public bool ShowEstimatedDurations { get; set; }
            public short DaysPerMonth { get; set; }
            public TaskType DefaultTaskType { get; set; }
        }


        // Published Project - A project that already exists published to Project Online
        public class PublishedProject : Project
        {
            /// <summary>
            /// Json.NET skips internal members by default, so ObjectID never appears in a
            /// serialized project.
            /// </summary>
            internal string ObjectID;     // The working id of the open JSOM project

            public ProjectTasks Tasks { get; set; }
            public ProjectLinks TaskLinks { get; set; }
            public ProjectResources ProjectResources { get; set; }
            public ProjectAssignments Assignments { get; set; }

            // Navigation Properties
            public PublishedTask ProjectSummaryTask { get; set; }
            public Guid SummaryTaskId { get; set; }
            internal DraftProject Draft { get; set; }

            // Collections
            internal List<ClientObject> Items;


            public PublishedProject(Guid pid, string name)
            {
                // An empty pid gets a fresh Guid. Any other value is kept as given.
                Id = pid == Guid.Empty ? Guid.NewGuid() : pid;
                // Only an empty string is replaced, and null is kept. The default name is
                // "Project_" followed by the 36-character hyphenated Id.
                Name = name == string.Empty ? "Project_" + Id.ToString() : name;
            }

            /// <summary>
            /// Only this constructor sets Endpoint, IsRead and Items. The two-argument one leaves
            /// Items null.
            /// </summary>
            public PublishedProject(Guid pid)
            {
                Id = pid;
                // The Guid goes between single quotes in its default hyphenated form, as in
                // Projects('<36-char id>').
                Endpoint = "Projects('" + Id.ToString() + "')";
                IsRead = true;
                Items = new List<ClientObject>();
            }
        }


        // DRAFT PROJECT - An unsaged project plan:
        // Has an ID, this is its place holder in the database when it is published.
        // Has navigation properties for all collections, to get to updatable (but only queryable prior to save as draft) collections.
        public class DraftProject : Project
        {
            internal string ObjectID;   // The working ObjectID of the open JSOM project
            /// <summary>
            /// These lists are internal, so serializing a DraftProject sends only the public
            /// Project fields.
            /// </summary>
            internal List<DraftTask> Tasks { get; set; }
            internal List<DraftLink> TaskLinks { get; set; }
            internal List<DraftResource> ProjectResources { get; set; }
            internal List<DraftAssignment> Assignments { get; set; }  // Empty - Added at a later time, period.

            internal Dictionary<int, DraftTask> TaskLookup;
            internal Dictionary<int, DraftResource> ResourceLookup;

            /// <summary>
            /// Creation-information objects register themselves in ItemsCreate, and DraftTasks
            /// register in ItemsUpdate.
            /// </summary>
            internal List<ClientObject> ItemsCreate;
            internal List<ClientObject> ItemsUpdate;

            /// <summary>
            /// Unlike PublishedProject, an empty pid is kept here as is. The same pid also becomes
            /// the creation Id.
            /// </summary>
            public DraftProject(Guid pid, string name, DateTime start)
            {
                Id = pid;
                CreationInformation = new ProjectCreationInformation(pid, name, start);
                // Every collection is created non-null here, so DraftTask and the
                // creation-information constructors can append without checks.
                Tasks = new List<DraftTask>();
                TaskLinks = new List<DraftLink>();
                ProjectResources = new List<DraftResource>();
                Assignments = new List<DraftAssignment>();
                TaskLookup = new Dictionary<int, DraftTask>();
                ResourceLookup = new Dictionary<int, DraftResource>();
                ItemsCreate = new List<ClientObject>();
                ItemsUpdate = new List<ClientObject>();
            }

        }
    }
}
