namespace ValdeTra.Mpp
{
    /// <summary>
    /// Represents the data from one item in the poolList table
    /// </summary>
    public class PoolResource
    {
        /// <summary>
        /// The resource name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Resource email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// If the resource data is currently selected and to be added to the file
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        public PoolResource()
        {

        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name">The resource name</param>
        /// <param name="email">The resource email</param>
        /// <param name="selected">if the resource data is to be added to the project</param>
        public PoolResource(string name, string email, bool selected = true)
        {
            // Null or whitespace input becomes an empty string, and other input is trimmed, so the
            // properties are not null after this constructor.
            Name = string.IsNullOrWhiteSpace(name) ? string.Empty : name.Trim();
            Email = string.IsNullOrWhiteSpace(email) ? string.Empty : email.Trim();
            Selected = selected;
        }
    }
}
