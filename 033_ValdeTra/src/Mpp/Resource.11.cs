using System;

namespace ValdeTra.Mpp
{
    public partial class Resource
    {
        /// <summary>
        /// Sets a field named by ResourceField from its text, as SetField by field id does.
        /// </summary>
        public bool SetField(ResourceField field, string value, Guid? bulkOperationGuid = null, bool canCalculateProject = true)
        {
            return SetField((int)field, value, bulkOperationGuid, canCalculateProject);
        }
    }
}
