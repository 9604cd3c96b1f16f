/*
 * Limits how often each campaign is shown by keeping a show count and a start date per campaign in
 * the user defaults. ShouldShowCampaign checks these and may reset them, and RegisterCampaignShown
 * increments the count.
 */
using Foundation;
using System;
using SolroTro.src.Models;

namespace Velvario.ProjectMac
{
	public static class CampaignsUtils
	{
		private const int MaxShowCount = 3;
		private static readonly TimeSpan ResetAfter = TimeSpan.FromDays(180); // reset 6 months later


		public static bool ShouldShowCampaign(Campaign campaign)
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			string countKey = $"campaignShowCount_{campaign}";
			string startDateKey = $"campaignStartDate_{campaign}";

			// A count key that was never set reads as 0.
			int count = (int)defaults.IntForKey(countKey);
			string storedStartStr = defaults.StringForKey(startDateKey);
			DateTime campaignStart;

			// No start date saved yet, or it's expired
			if (!DateTime.TryParse(storedStartStr, out campaignStart) || (DateTime.Now - campaignStart) > ResetAfter)
			{
				// Reset
				defaults.SetInt(0, countKey);
				defaults.SetString(DateTime.Now.ToString("o"), startDateKey); // ISO 8601
				defaults.Synchronize();
				return true;
			}

			// With MaxShowCount at 3, counts 0 to 2 allow the campaign and 3 or more block it. The
			// block lasts until the stored start date is older than ResetAfter.
			return count < MaxShowCount;
		}

		public static void RegisterCampaignShown(Campaign campaign)
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			string countKey = $"campaignShowCount_{campaign}";
			string startDateKey = $"campaignStartDate_{campaign}";

			int count = (int)defaults.IntForKey(countKey);

			// An existing start date is kept, so the reset window is measured from the first
			// recorded showing.
			if (string.IsNullOrWhiteSpace(defaults.StringForKey(startDateKey)))
			{
				defaults.SetString(DateTime.Now.ToString("o"), startDateKey); // ISO 8601
			}

			defaults.SetInt(count + 1, countKey);
			defaults.Synchronize();
			AppDelegate.ShouldRegisterCampaignBarShown = false;
		}
	}
}
