namespace PrinoZa
{
    /// <summary>
    /// A user that has some say in a cloud file.
    /// </summary>
    public class CloudFileCollaborator
    {
        public enum Role
        {
            Owner,
            Editor,
            Viewer
        }

        public string Id;
        public string Email;
        public string DisplayName;
        /// <summary>
        /// Defaults to Owner, the first enum member, unless set explicitly.
        /// </summary>
        public Role AccessRole;

        public bool IsNew;
    }
}
