/*
 * Holds the serializable restriction state for a project: a protection flag, project-level access
 * data and the editable field groups.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValdeTra.support.RestrictProjectEditing.Model
{

    public class ProjectRestrictionModel
    {
        public bool IsProtected { get; set; } = false;
        public AccessDataModel ProjectAccessData { get; set; } = new AccessDataModel();
        public List<FieldGroupModel> AllowEditFieldGroups { get; set; } = new List<FieldGroupModel>();

        /// <summary>
        /// The caches are left out of JSON, so they start empty after loading and fill only as
        /// fields get unlocked.
        /// </summary>
        [JsonIgnore]
        public HashSet<int> AllowedEditTaskFieldsCache { get; set; } = new HashSet<int>();
        [JsonIgnore]
        public HashSet<int> AllowedEditResourceFieldsCache { get; set; } = new HashSet<int>();
    }
}
