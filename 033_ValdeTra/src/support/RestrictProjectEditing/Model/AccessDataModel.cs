/*
 * Holds a password and a list of team member emails that together grant access.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.support.RestrictProjectEditing.Model
{
    public class AccessDataModel
    {
        public string Password { get; set; }
        public List<string> TeamMemberEmails { get; set; } = new List<string>();

        public bool IsEmailInList(string email)
        {
            // Matching ignores case, and a null email never matches.
            return email != null && TeamMemberEmails.Any(teamMemberEmail =>
                teamMemberEmail.ToLowerInvariant() == email.ToLowerInvariant());
        }

        /// <summary>
        /// Empty only when the password is null or empty and no emails are listed.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Password) && TeamMemberEmails.Count == 0;
    }
}
