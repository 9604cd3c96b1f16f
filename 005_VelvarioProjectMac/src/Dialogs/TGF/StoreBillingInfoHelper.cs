/*
 * Supplies the shared data and text builders for the store dialogs. Public static fields hold the
 * prices, currency and trial length, which feed the injected scripts and the HTML placeholders.
 * HTML pages and images are read as embedded resources from the assembly that defines
 * UPSLocalDialogs. EmbedImagesAsBase64 turns known image paths into data URIs, so the pages need
 * no image files beside them. The script builders return JavaScript that, once the page's DOM has
 * loaded, sets GlobalValues fields and wires element clicks to named WebKit message handlers.
 */
using Velvario.Graph.Mpp;
using VelvarioUPS_LocalDialogs;
using StoreKit;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public static class StoreBillingInfoHelper
    {
        /// <summary>
        /// Public and writable. GetBillingInfoSetupScript writes these values into the page script,
        /// using a '.' decimal point.
        /// </summary>
        public static double MonthlyBusinessPrice = 16.19;
        public static double MonthlyStandardPrice = 9.99;
        public static double YearlyStandardPrice = 119.88;
        public static double YearlyBusinessPrice = 194.28;
        public static string Currency = "US$";
        /// <summary>
        /// With no product, or no introductory price, it returns TrialDuration. Otherwise it
        /// converts the introductory period to days with fixed lengths of 7 per week, 30 per month
        /// and 365 per year. For example, 2 weeks gives 14 and 1 month gives 30. Any other unit
        /// also falls back to TrialDuration. The result is only returned and is not stored.
        /// </summary>
        public static int ComputeTrialDays(SKProduct product)
        {
            if (product == null)
            {
                return TrialDuration;
            }

            if (product?.IntroductoryPrice is null)
            {
                return TrialDuration;
            }

            SKProductDiscount intro = product.IntroductoryPrice;
            int units = (int)intro.SubscriptionPeriod.NumberOfUnits;
            SKProductPeriodUnit unit = intro.SubscriptionPeriod.Unit;

            switch (unit)
            {
                case SKProductPeriodUnit.Day:
                    return units;
                case SKProductPeriodUnit.Week:
                    return units * 7;
                case SKProductPeriodUnit.Month:
                    return units * 30;
                case SKProductPeriodUnit.Year:
                    return units * 365;
            }
            return TrialDuration;
        }

        /// <summary>
        /// Read by the dialog's placeholders, LoadBillingInfoView and the trial end date in
        /// GetBillingInfoSetupScript.
        /// </summary>
        public static int TrialDuration = 14;


        /// <summary>
        /// Loads the yearly billing page, inlines its images, then fills {trial-days} and
        /// {currency}. For example, {trial-days} becomes 14 and {currency} becomes US$.
        /// </summary>
        public static string LoadBillingInfoView()
        {
            return EmbedImagesAsBase64(ReadHtmlFromVelvarioLocalDialogs(("StoreEnforcement.StoreBillingInfoYearly.html")))
                    .Replace("{trial-days}", TrialDuration.ToString())
                    .Replace("{currency}", Currency.ToString());
        }

        /// <summary>
        /// The image name is appended to a fixed resource prefix. The whole resource is copied into
        /// memory and returned as one base64 string.
        /// </summary>
        public static string ImageToBase64(string imagePath)
        {
            using (var stream = _assembly.GetManifestResourceStream("VelvarioUPS_LocalDialogs.LocalDialogs.StoreEnforcement.Images." + imagePath))
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return Convert.ToBase64String(ms.ToArray()); // base64 string
            }
        }

        /// <summary>
        /// Assembly that contains the local dialog resources. Both ImageToBase64 and
        /// ReadHtmlFromVelvarioLocalDialogs read from it.
        /// </summary>
        private static readonly Assembly _assembly = typeof(UPSLocalDialogs).GetTypeInfo().Assembly;

        /// <summary>
        /// Only exact src="Images/&lt;name&gt;" attributes for the four listed files are rewritten.
        /// For example, green_checkmark.png becomes src="data:image/png;base64,…". Any other image
        /// reference is left unchanged.
        /// </summary>
        public static string EmbedImagesAsBase64(string htmlContent)
        {
            var images = new[] { "drop-menu.png", "green_checkmark.png", "pp365Logo.png", "pv365Logo.png" };

            foreach (var img in images)
            {
                var base64 = ImageToBase64(img);
                //extract the extension of the image
                var extension = Path.GetExtension(img).TrimStart('.').ToLower();
                var dataSrc = $"data:image/{extension};base64,{base64}";
                htmlContent = htmlContent.Replace($"src=\"Images/{img}\"", $"src=\"{dataSrc}\"");
            }

            return htmlContent;
        }

        /// <summary>
        /// The file name is appended to a fixed resource prefix, and the whole resource is read as
        /// text.
        /// </summary>
        public static string ReadHtmlFromVelvarioLocalDialogs(string file)
        {
            string htmlContent = null;
            using (Stream stream = typeof(UPSLocalDialogs).GetTypeInfo().Assembly
                .GetManifestResourceStream("VelvarioUPS_LocalDialogs.LocalDialogs." + file))
            {
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    htmlContent = streamReader.ReadToEnd();
                }
            }
            return htmlContent;
        }

        /// <summary>
        /// bool.ToString() gives "True" or "False", so ToLower makes a valid JavaScript literal.
        /// The start button posts true and the learn-more button posts false on buttonClickEvent. A
        /// button id that is missing from the page is skipped.
        /// </summary>
        public static string GetStartToManageProjectDialogScript(bool isUpgradeToBusinessDialog, bool isExpiredDialog, bool showStep)
        {
            return $@"
                document.addEventListener('DOMContentLoaded', function () {{
                    GlobalValues.IsUpgradeToBusinessDialog = {isUpgradeToBusinessDialog.ToString().ToLower()};
                    GlobalValues.IsExpiredDialog = {isExpiredDialog.ToString().ToLower()};
                    GlobalValues.ShowStep = {showStep.ToString().ToLower()};

                    var startBuyButton = document.getElementById('start-buy-button-id');
                    if (startBuyButton) {{
                        startBuyButton.addEventListener('click', function () {{
                            window.webkit.messageHandlers.buttonClickEvent.postMessage(true);
                        }});
                    }}

                    var learnMoreButton = document.getElementById('learn-more-button-id');
                    if (learnMoreButton) {{
                        learnMoreButton.addEventListener('click', function () {{
                            window.webkit.messageHandlers.buttonClickEvent.postMessage(false);
                        }});
                    }}
                }});
            ";
        }

        /// <summary>
        /// The trial end date is today plus TrialDuration days, written as month/day/year without
        /// leading zeros in the invariant culture. Prices use the invariant culture, so 16.19 never
        /// becomes 16,19 on a comma-decimal system. A click on the standard option posts false and
        /// a click on the business option posts true on optionSelected.
        /// </summary>
        public static string GetBillingInfoSetupScript(bool isBusinessSelected, bool isUpgradeToBusinessDialog = false, bool isExpiredDialog = false)
        {
            var trialEndDate = DateTime.Now.AddDays(TrialDuration);
            var trialEndDateLabel = trialEndDate.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
            return $@"
                document.addEventListener('DOMContentLoaded', function () {{
                    GlobalValues.BusinessPrice = {MonthlyBusinessPrice.ToString(CultureInfo.InvariantCulture)};
                    GlobalValues.StandardPrice = {MonthlyStandardPrice.ToString(CultureInfo.InvariantCulture)};
                    GlobalValues.YearlyStandardPrice = {YearlyStandardPrice.ToString(CultureInfo.InvariantCulture)};
                    GlobalValues.YearlyBusinessPrice = {YearlyBusinessPrice.ToString(CultureInfo.InvariantCulture)};
                    GlobalValues.TrialEndDate = '{trialEndDateLabel}';
                    GlobalValues.IsBusinessSelected = {isBusinessSelected.ToString().ToLower()};
                    GlobalValues.IsUpgradeToBusinessDialog = {isUpgradeToBusinessDialog.ToString().ToLower()};      
                    GlobalValues.IsExpiredDialog = {isExpiredDialog.ToString().ToLower()};
                    GlobalValues.IsProjectViewer = {AppDelegate.IsProjectViewer.ToString().ToLower()};
                    GlobalValues.IsMacos = true;

                    var stdElement = document.getElementById('standart-option-id');
                    if (stdElement) {{
                        stdElement.addEventListener('click', function () {{
                            window.webkit.messageHandlers.optionSelected.postMessage(false);
                        }});
                    }}

                    var bsnElement = document.getElementById('business-option-id');
                    if (bsnElement) {{
                        bsnElement.addEventListener('click', function () {{
                            window.webkit.messageHandlers.optionSelected.postMessage(true);
                        }});
                    }}
                }});
            ";
        }
    }
}
