/*
 * Campaign reply: whether a campaign exists, its expiry date, type, discount and an expiry flag;
 * HasCampaign defaults to false.
 */
using System;

namespace SolroTro.src.Models
{
    public enum Campaign
    {
        A,
        B,
        C,
        D
    }
    public class CampaignDetailsForTeamResponse
    {
        public bool HasCampaign { get; set; } = false;
        public DateTime CampaignExpirationDate { get; set; }
        public Campaign CampaignType { get; set; }
        public int Discount { get; set; }
        public bool HasCCAlreadyExpired { get; set; }
    }
}
