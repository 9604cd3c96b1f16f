/*
 * Names a set of task or resource field ids that share one access rule. The rule has its own
 * password and emails and can be limited to tasks the user is assigned to.
 */
using System.Collections.Generic;
using ClassType = ValdeTra.Mpp.ClassType;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace ValdeTra.support.RestrictProjectEditing.Model
{
    public class FieldGroupModel
    {
        public string GroupName { get; set; }

        /// <summary>
        /// The type is written to JSON as its enum name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ClassType Type { get; set; }
        public List<int> FieldList { get; set; } = new List<int>();
        public AccessDataModel AccessDataModel { get; set; } = new AccessDataModel();

        public bool EditOnlyAssignedTask { get; set; } = false;
    }
}
