/*
 * Describes project resources for a draft project through two model classes and a collection.
 * Building a ProjectResourceCreationInformation gives the resource a fresh Guid, points it at the
 * ProjectResources/Add endpoint, marks it new and appends it to the draft project's ItemsCreate
 * list, so constructing the object is what queues the create request. ProjectResource carries the
 * resource's field values as properties, while its CreationInformation link and Custom dictionary
 * are marked JsonIgnore so Newtonsoft leaves them out of JSON. ProjectResources holds published
 * resources as a ClientCollection.
 */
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
        // Project Resource CreationInformation
        public class ProjectResourceCreationInformation : ClientObject
        {
            /// <summary>
            /// Only Name and Id are set by the constructor, so Account, Email and Notes stay null
            /// unless the caller fills them in after construction.
            /// </summary>
            public string Account { get; set; }
            public string Email { get; set; }
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string Notes { get; set; }

            // Used for Insert - Creates Resource Stub on CSOM Project
            public ProjectResourceCreationInformation(DraftProject _project, string _name)
            {
                // A new Guid is generated on every construction, so two resources with the same
                // name still get separate Ids.
                Id = Guid.NewGuid();
                Name = _name;
                // The endpoint is the collection's Add path rather than one keyed by Id, unlike
                // DraftTask, which targets Tasks('id').
                Endpoint = "ProjectResources/Add";
                IsNew = true;
                // Queuing happens here, inside the constructor, so building this object twice
                // queues two creates; ItemsCreate must not be null, which the DraftProject
                // constructor guarantees by creating the list.
                _project.ItemsCreate.Add(this);
            }
        }


        // Just define the properties that are writable here...
        public class ProjectResource : ClientObject
        {
            // Just create only properties
            [JsonIgnore]
            public ProjectResourceCreationInformation CreationInformation { get; set; }

            // Writable properties (minus some assignment things)
            public bool IsBudgeted { get; set; }
            public bool IsGenericResource { get; set; }
            public bool IsOverAllocated { get; set; }
            public DateTime Modified { get; set; }

            public string Notes { get; set; }
            public double OvertimeCost { get; set; }
            /// <summary>
            /// Work quantities come in pairs, a string form and a TimeSpan form such as
            /// OvertimeWork and OvertimeWorkTimeSpan; they are independent properties and nothing
            /// here keeps one in step with the other.
            /// </summary>
            public string OvertimeWork { get; set; }

            public TimeSpan OvertimeWorkTimeSpan { get; set; }

            public string PeakWork { get; set; }
            public TimeSpan PeakWorkTimeSpan { get; set; }
            
            public int PercentWorkComplete { get; set; }
            public string RegularWork { get; set; }
            public TimeSpan RegularWorkTimeSpan { get; set; }
            
            public double RemainingCost { get; set; }
            public double RemainingOvertimeCost { get; set; }
            public string RemainingOvertimeWork { get; set; }
            public TimeSpan RemainingOvertimeWorkTimeSpan { get; set; }
            public string RemainingWork { get; set; }
            public TimeSpan RemainingWorkTimeSpan { get; set; }
            
            public double ScheduleCostVariance { get; set; }
            public DateTime Start { get; set; }
            
            public string Work { get; set; }

            public TimeSpan WorkTimeSpan { get; set; }

            // All read only properties below:
            // Plus - These really need to be computed...
            public DateTime Finish { get; set; }

            /// <summary>
            /// The fields from here on are listed as read only, yet they have public setters like
            /// the writable ones above, so that marking has no effect in code.
            /// </summary>
            public double ActualCost { get; set; }
            public string ActualCostWorkPerformed { get; set; }

            public TimeSpan ActualCostWorkPerformedTimeSpan { get; set; }

            public double ActualOvertimeCost { get; set; }
            public string ActualOvertimeWork { get; set; }

            public TimeSpan ActualOvertimeWorkTimeSpan { get; set; }

            public string ActualWork { get; set; }

            public TimeSpan ActualWorkTimeSpan { get; set; }

            public DateTime AvailableFrom { get; set; }
            public DateTime AvailableTo { get; set; }
            public string WorkVariance { get; set; }
            public double BaselineCost { get; set; }

            public TimeSpan BaselineWorkTimeSpan { get; set; }

            public double BudetCostWorkPerformed { get; set; }
            public double BudgetedCost { get; set; }
            public double BudgetedCostWorkScheduled { get; set; }
            public string BudgetedWork { get; set; }

            public TimeSpan BudgetedWorkTimeSpan { get; set; }

            public double Cost { get; set; }

            public double CostVariance { get; set; }
            public double CostVarianceAtCompletion { get; set; }
            public DateTime Created { get; set; }
            public double CurrentCostVariance { get; set; }
            public string BaselineWork { get; set; }
            public TimeSpan WorkVarianceTimeSpan { get; set; }

            //==================================================
            // 2013 SP1
            public string Phonetics { get; set; }
            public double MaximumCapacity { get; set; }
            public string MaterialLabel { get; set; }
            public string Initials { get; set; }
            public string Group { get; set; }
            public string Email { get; set; }
            public double CostPerUse { get; set; }
            public string CostCenter { get; set; }
            public string Code { get; set; }
            public bool CanLevel { get; set; }
            public double StandardRate { get; set; }
            public StandardRateFormat StandardRateUnits { get; set; }

            // Custom Fields
            [JsonIgnore]
            public Dictionary<string, Object> Custom;
        }

        public partial class ProjectResources : ClientCollection
        {
            /// <summary>
            /// Unlike ProjectTasks, whose Update rebuilds its Items list, this list is not created
            /// here, so it is null until something assigns it.
            /// </summary>
            internal List<PublishedResource> Items;
        }

    }
}
