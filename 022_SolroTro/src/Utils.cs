/*
 * Builds purchase and renewal addresses from static base strings that Initalize switches between
 * beta and live values, and fetches JSON from any address into a chosen type. GetPurchaseUrl
 * chooses buying when there is no subscription or only a trial, and renewing otherwise, then makes
 * a second choice by isProjectPlan.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace SolroTro
{
    public class Utils
    {
        /// <summary>
        /// Until this is called, the field initializers below hold the live values; calling it
        /// again with a different flag overwrites all three for the whole process.
        /// </summary>
        public static void Initalize(bool isBeta = false)
        {
            if (isBeta)
            {
				BaseUrl = "https://www.planning-service.example/upsbeta/";
                PurchaseUrl = "https://www.planning-service.example/purchase/";
                RenewUrl = "https://www.planning-service.example/upsbeta/Purchase/Renew";
            }
            else
            {    
                BaseUrl = src.TgfUrls.Ups("https://www.planning-service.example/ups/");
                PurchaseUrl = "https://www.planning-service.example/purchase/";
                RenewUrl = src.TgfUrls.Ups("https://www.planning-service.example/ups/Purchase/Renew");
            }
        }

        static string BaseUrl = src.TgfUrls.Ups("https://www.planning-service.example/ups/");
        static string PurchaseUrl = "https://www.planning-service.example/purchase";
        static string RenewUrl = src.TgfUrls.Ups("https://www.planning-service.example/ups/Purchase/Renew");
        static string PurchaseViewerPage = "Purchase/PurchaseAdvancedViewer";
        static string RenewViewerPage = "Purchase/RenewAdvancedViewer";

        public static string GetPurchaseUrl(SubscriptionResponse subscription, string email, bool isProjectPlan)
        {
            // A null subscription is treated like a trial, so GetPurchaseUrl(null, ...) always
            // returns a buy address.
            if (subscription == null || subscription.IsTrial)
            {
                return GetBuyPurchaseUrl(email, isProjectPlan);
            }
            else
            {
                return GetRenewPurchaseUrl(email, isProjectPlan);
            }
        }

        private static string GetRenewPurchaseUrl(string email, bool isProjectPlan)
        {
            // The email is appended as given, with null becoming empty: renewing for email x with
            // isProjectPlan false gives BaseUrl, then Purchase/RenewAdvancedViewer, then ?email=x.
            if (isProjectPlan)
                return RenewUrl + "?email=" + (email ?? "");
            else
                return BaseUrl + RenewViewerPage + "?email=" + (email ?? "");
        }

        private static string GetBuyPurchaseUrl(string email, bool isProjectPlan)
        {
            if (isProjectPlan)
            {
                return PurchaseUrl;
            }
            else
            {
                return "https://www.viewer-store.example/purchase/";
            }
        }

        /// <summary>
        /// Reads the JSON the address answers with as a T; the default of T when the call fails.
        /// </summary>
        public static T GetJsonContentOfUrl<T>(string url)
        {
            // Any exception, such as a timeout, a network failure or JSON that does not fit T, is
            // swallowed, and a non-success status also falls through to default(T).
            try
            {
                using (var client = new HttpClient())
                {
                    var response = client.GetAsync(url).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
                    }
                }
            }
            catch (Exception)
            {
            }
            return default(T);
        }
    }
}
