/*
 * Deserialized reply of the subscription details call, carrying plan, organization, team and
 * billing fields. Two counts are computed from the team list and the purchased quantity on every
 * read. Divisions starts as an empty array, so it is only null if the JSON sets it to null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolroTro
{
    public class SubscriptionResponse
    {
        public string SubscriptionType { get; set; }
        public string SubscriptionStatus { get; set; }
        public bool IsTrial { get; set; } = false;
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
        public int? OrganizationId { get; set; }
        public bool IsInAnOrganization { get; set; }
        public string OrganizationName { get; set; }
        public string Drive365OrganizationFolderId { get; set; }
        public bool IsOrgEditor { get; set; }
        public string Role { get; set; }
        public bool? BussinesTrialWhilePurchased { get; set; }
        public string FromStore { get; set; }
        public int IdUser { get; set; }
        public string TransactionId { get; set; }
        public List<TeamMember> TeamMembers { get; set; }
        public bool IsTeamOwner { get; set; }
        public string TeamType { get; set; }
        public AccountDetails AccountDetails { get; set; }

        /// <summary>
        /// Team Max.
        /// </summary>
        [JsonProperty(PropertyName = "QtyPmo")]
        public int QtyPurchased { get; set; }
        /// <summary>
        /// Team assigned.
        /// </summary>
        public int QtyAssigned
        {
            get
            {
                if (TeamMembers == null) { return 0; }
                // Counts members whose Role equals Editor exactly, case-sensitive. A null list
                // counts 0, and members with the Read Only role are not counted.
                return TeamMembers.Count(t => t.Role == "Editor");
            }
        }
        /// <summary>
        /// Team variance
        /// </summary>
        public int QtyAvailable
        {
            get
            {
                var r = QtyPurchased - QtyAssigned;
                // Clamped at zero: QtyPmo 5 with 3 editors gives 2, while QtyPmo 2 with 3 editors
                // gives 0 rather than -1.
                return r <= 0 ? 0 : r;
            }
        }

        public bool IsAdmin { get; set; }
        public bool IsAutoRenewEnabled { get; set; }
        public bool IsStripePaymentMethod { get; set; }
        public bool HasBillingProfile { get; set; }
        public bool IsInAutoRenewableTrial { get; set; }
        public bool IsTrialNotStarted { get; set; }
        public bool CreditCardRequired { get; set; }
        public DivisionInformation[] Divisions { get; set; } = new DivisionInformation[] { };

        public class TeamMember
        {
            public TeamMember()
            {
            }
            /// <summary>
            /// Role defaults to Read Only, so a member built through this constructor without a
            /// role doesn't add to QtyAssigned.
            /// </summary>
            public TeamMember(string name, string email, string role = "Read Only")
            {
                this.Name = name;
                this.Email = email;
                this.Role = role;
            }
            public string Name { get; set; }
            public string Email { get; set; }
            public string Role { get; set; }
        }
    }
}
