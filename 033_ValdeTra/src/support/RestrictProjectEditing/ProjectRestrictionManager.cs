/*
 * Decides which task and resource fields a user may edit in a protected project, and stores these
 * rules with the project. Field groups grant edit rights by password or by a listed email. Granted
 * groups are copied into per-type caches, so later checks on their fields answer without
 * rescanning the groups. UnprotectProject clears both caches. The model round-trips through
 * ToMemoryStream and Build as compressed JSON, and the caches are not saved.
 */
using System.IO;
using System.Linq;
using ValdeTra.support.Compressor;
using ValdeTra.support.RestrictProjectEditing.Model;
using Newtonsoft.Json;
using ClassType = ValdeTra.Mpp.ClassType;
using MPPFile = ValdeTra.Mpp.MPPFile;

namespace ValdeTra.support.RestrictProjectEditing
{
    public class ProjectRestrictionManager
    {
        private readonly MPPFile _mppFile;
        private ProjectRestrictionModel _model = new ProjectRestrictionModel();

        public ProjectRestrictionManager(MPPFile mppFile)
        {
            _mppFile = mppFile;
        }
        /// <summary>
        /// True when there is anything worth saving, even on an unprotected project that still has
        /// groups or access data.
        /// </summary>
        public bool HasData => _model.AllowEditFieldGroups.Count > 0 || _model.IsProtected || !_model.ProjectAccessData.IsEmpty;

        /// <summary>
        /// Only the protection flag counts here; field groups on their own do not make a
        /// restriction.
        /// </summary>
        public bool AreAnyRestriction => _model.IsProtected;

        public void ProtectProject(AccessDataModel accessDataModel)
        {
            // Stores the given access data object itself rather than copying its values, so later
            // changes to the caller's object show through.
            _model.ProjectAccessData = accessDataModel;
            _model.IsProtected = true;

        }

        public System.Collections.Generic.List<FieldGroupModel> AllowEditFieldGroups { get => _model.AllowEditFieldGroups; set => _model.AllowEditFieldGroups = value; }

        public AccessDataModel ProjectAccessData => _model.ProjectAccessData;

        public void ClearCache()
        {
            _model.AllowedEditTaskFieldsCache.Clear();
            _model.AllowedEditResourceFieldsCache.Clear();
        }

        public bool UnprotectProject(string password, string email = null)
        {
            // Either a listed email or the matching password unlocks the project. The password is
            // then cleared while the email list stays, and the caches are emptied.
            if (_model.ProjectAccessData.IsEmailInList(email) || _model.ProjectAccessData.Password == password)
            {
                _model.IsProtected = false;
                _model.ProjectAccessData.Password = null;
                ClearCache();
                return true;
            }
            return false;
        }

        public bool CanUnprotectProject(string email)
        {
            return _model.ProjectAccessData.IsEmailInList(email);
        }

        private void AddFieldsInTaskAllowedCache(System.Collections.Generic.List<int> fieldList)
        {
            foreach (var fieldId in fieldList)
            {
                _model.AllowedEditTaskFieldsCache.Add(fieldId);
            }
        }

        private void AddFieldsInResourceAllowedCache(System.Collections.Generic.List<int> fieldList)
        {
            foreach (var fieldId in fieldList)
            {
                _model.AllowedEditResourceFieldsCache.Add(fieldId);
            }
        }

        /// <summary>
        /// Only task groups listing this field are tried. The first one whose password matches adds
        /// its whole field list to the task cache, so the other fields in that group become
        /// editable too.
        /// </summary>
        public bool UnlockTaskField(int fieldId, string password)
        {
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.TASK))
            {
                if (fieldGroup.FieldList.Contains(fieldId))
                {
                    if (fieldGroup.AccessDataModel.Password == password)
                    {
                        AddFieldsInTaskAllowedCache(fieldGroup.FieldList);
                        return true;
                    }
                }

            }

            return false;
        }

        public System.Collections.Generic.List<int> GetAllowedTaskFields()
        {
            var fieldList = new System.Collections.Generic.List<int>();
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.TASK))
            {
                // Union drops duplicates, so a field listed by two groups appears once.
                fieldList = fieldList.Union(fieldGroup.FieldList).ToList();
            }
            return fieldList;
        }

        /// <summary>
        /// Works like UnlockTaskField but uses the resource groups and the resource cache.
        /// </summary>
        public bool UnlockResourceField(int fieldId, string password)
        {
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.RESOURCE))
            {
                if (fieldGroup.FieldList.Contains(fieldId))
                {
                    if (fieldGroup.AccessDataModel.Password == password)
                    {
                        AddFieldsInResourceAllowedCache(fieldGroup.FieldList);
                        return true;
                    }
                }

            }

            return false;
        }

        public System.Collections.Generic.List<int> GetAllowedResourceFields()
        {
            var fieldList = new System.Collections.Generic.List<int>();
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.RESOURCE))
            {
                fieldList = fieldList.Union(fieldGroup.FieldList).ToList();
            }
            return fieldList;
        }

        private bool IsTeamMemberAssignedToTask(string email, int taskUniqueId)
        {
            var task = _mppFile.getTaskByUniqueID(taskUniqueId);
            if (task == null) return false;
            if (email == null) return false;
            // Compares the email, ignoring case, with the email of each assigned resource;
            // assignments without a resource or an email never match.
            return task.ResourceAssignments.Cast<Mpp.ResourceAssignment>().Any(ra => ra.Resource?.EmailAddress?.ToLowerInvariant() == email.ToLowerInvariant());
        }

        /// <summary>
        /// Returns Allowed on a cache hit or when any task group listing the field includes the
        /// email. Returns Forbidden when groups list the field but none admits the user, and
        /// Undefined when no group lists it.
        /// </summary>
        public AccessType GetAccessTypeForTaskField(string email, int fieldId, int taskUniqueId)
        {
            var foundField = false;
            var fieldAllow = false;
            if (_model.AllowedEditTaskFieldsCache.Contains(fieldId))
            {
                fieldAllow = true;
            }
            else
            {
                foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(fieldGroup => fieldGroup.FieldList.Contains(fieldId) && fieldGroup.Type == ClassType.TASK))
                {
                    foundField = true;
                    if (fieldGroup.AccessDataModel.IsEmailInList(email))
                    {
                        // Unrestricted groups are cached. Assignment-limited groups are not,
                        // because the answer depends on the task being asked about: the same field
                        // may be allowed on one task and forbidden on another.
                        if (!fieldGroup.EditOnlyAssignedTask)
                        {
                            AddFieldsInTaskAllowedCache(fieldGroup.FieldList);
                            fieldAllow = true;
                        }
                        else
                        {
                            if (IsTeamMemberAssignedToTask(email, taskUniqueId))
                            {
                                fieldAllow = true;
                            }
                        }
                    }
                }
            }
            return fieldAllow ? AccessType.Allowed : foundField ? AccessType.Forbidden : AccessType.Undefined;
        }


        /// <summary>
        /// Gives the same three-way result as for task fields but without the assignment check, so
        /// every group that grants access is cached.
        /// </summary>
        public AccessType GetAccessTypeForResourceField(string email, int fieldId)
        {
            var foundField = false;
            var fieldAllow = false;
            if (_model.AllowedEditResourceFieldsCache.Contains(fieldId))
            {
                fieldAllow = true;
            }
            else
            {
                foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(fieldGroup => fieldGroup.FieldList.Contains(fieldId) && fieldGroup.Type == ClassType.RESOURCE))
                {
                    foundField = true;
                    if (fieldGroup.AccessDataModel.IsEmailInList(email))
                    {
                        AddFieldsInResourceAllowedCache(fieldGroup.FieldList);
                        fieldAllow = true;
                    }
                }
            }
            return fieldAllow ? AccessType.Allowed : foundField ? AccessType.Forbidden : AccessType.Undefined;
        }

        public MemoryStream ToMemoryStream()
        {
            // TypeNameHandling.Auto writes type names only where a value's runtime type differs
            // from its declared type; the JSON text is then compressed.
            var jsonModel = JsonConvert.SerializeObject(_model, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            });
            return new MemoryStream(StringCompressor.CompressString(jsonModel));
        }

        public static ProjectRestrictionManager Build(MPPFile mppfile, System.IO.Stream stream)
        {
            var str = StringCompressor.DecompressString(ReadFully(stream));
            // Loading ignores type names and marks every deserialization error as handled, so a
            // bad member is skipped instead of failing the load.
            var model = JsonConvert.DeserializeObject<ProjectRestrictionModel>(str, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                Error = (sender, args) => { args.ErrorContext.Handled = true; }
            });
            return new ProjectRestrictionManager(mppfile) { _model = model };
        }
        private static byte[] ReadFully(System.IO.Stream input)
        {
            // The buffer is sized from Length, so the stream must support Length; it is read in
            // one call from the stream's current position.
            var buffer = new byte[input.Length];
            input.Read(buffer, 0, (int)input.Length);
            return buffer;
        }
    }
}
