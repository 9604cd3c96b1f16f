using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Dynamic;

namespace PrinoZa
{
    public partial class ProjectConsumer : SharepointConsumer
    {
        // Task - Things that queue on an enterprise project server
        // Published is read only, because whole-cloth task editing is not supported by the API...
        // Draft Task is Updatable

        // USED AT CREATION TIME TO CREATE EXPLICIT INSERT BODY
        public class ProjectTaskCreationInformation : ClientObject
        {
            /// <summary>
            /// Left as Guid.Empty unless the caller sets it.
            /// </summary>
            public Guid AddAfterId { get; set; }     // CreationInformation only
            public string Duration { get; set; }
            public DateTime Finish { get; set; }
            public Guid Id { get; set; }
            public bool IsManual { get; set; }
            public string Name { get; set; }
            public string Notes { get; set; }
            public Guid ParentId { get; set; }       // New tasks = 00000 for root
            public DateTime Start { get; set; }

            /// <summary>
            /// A new Guid is generated on every call. The object also adds itself to the project's
            /// ItemsCreate, so two calls for the same task queue two inserts.
            /// </summary>
            public ProjectTaskCreationInformation(DraftProject _project)
            {
                Id = Guid.NewGuid();
                Endpoint = "Tasks/Add";
                IsNew = true;
                _project.ItemsCreate.Add(this);
            }
        }

        // Base Project Task
        public class ProjectTask : ClientObject
        {
            // WriteOnly Properties
            [JsonIgnore]
            public ProjectTaskCreationInformation CreationInformation { get; set; }

            // Read/Write
            public double FixedCost { get; set; }
            
            public bool IsActive { get; set; }
            public bool IsEffortDriven { get; set; }
            public bool IsLockedByManager { get; set; }
            public bool IsManual { get; set; }
            public bool IsMarked { get; set; }
            public bool IsMilestone { get; set; }
            public bool LevelingAdjustsAssignments { get; set; }
            public bool LevelingCanSplit { get; set; }

            /// <summary>
            /// The string and TimeSpan forms are separate properties. Nothing here keeps them in
            /// step.
            /// </summary>
            public string LevelingDelay { get; set; }       // Form for Insert/Update
            public TimeSpan LevelingDelayTimeSpan { get; set; }

            public int OutlineLevel { get; set; }
            
            public int PercentComplete { get; set; }
            
            public int PercentPhysicalWorkComplete { get; set; }
            public int Priority { get; set; }

            public string RemainingDuration { get; set; }
            public TimeSpan RemainingDurationTimeSpan { get; set; }
            
            public DateTime Start { get; set; }
            public TaskType TaskType { get; set; }                  // fixed duration | fixed work | fixed units

            public bool UsePercentPhysicalWorkComplete { get; set; }

            // Read-Only - Means For Published Items and Should Be Computed On Publish.
            public DateTime Finish { get; set; }

            /// <summary>
            /// Duration and DurationTimeSpan are likewise independent of each other.
            /// </summary>
            public TimeSpan DurationTimeSpan { get; set; }
            public string Duration { get; set; }

            public DateTime Deadline { get; set; }
            public double ActualCost { get; set; }
            public DateTime ActualFinish { get; set; }
            public DateTime ActualStart { get; set; }

            public string Work { get; set; }    // To/From Strings Here

            public TimeSpan ActualWorkTimeSpan { get; set; }

            public string ActualWork { get; set; }
            
            public Calendar Calendar { get; set; }
            public DateTime Completion { get; set; }
            public DateTime ConstraintStartEnd { get; set; }
            public ConstraintType ConstraintType { get; set; }
            public string Contact { get; set; }
            public double Cost { get; set; }

            public TimeSpan WorkTimeSpan { get; set; }

            // Custom Fields
            [JsonIgnore]
            public Dictionary<string, Object> Custom;
        }
    }
}
