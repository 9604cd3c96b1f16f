/*
 * Checks subscriptions and opens projects for the application delegate. Offline subscription
 * records are encrypted strings kept under one user-defaults key. Each one is decrypted and split
 * into an id and an expiry in Unix milliseconds, and a record that fails its check is removed. The
 * UPS checks combine a license check with UPSHelper state, can show an expiry alert, and refresh
 * the lock icons of every open document on the main thread. Most open paths build a MyDocument,
 * make its window controllers, register it, read data while a mode flag is set, then show the
 * first window. Menu helpers hide items or set lock images for a subscription mode.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Foundation;
using AppKit;
using CoreGraphics;
using ValdeTra.src.support;
using PrinoZa;
using ValdeTra.src.support.Theming;
using System.IO;
using System.Security.Cryptography;
using Exceptionless;
using Exceptionless;
using ValdeTra.Mpp;
using CoreFoundation;
using Velvario.UI.ContextMenu;
using ValdeTra.src.support.Tracking;
using Velvario.WebViewCommunication;
using CollaborationService.Shared;
using System.Threading.Tasks;
using SolroTro;
using Exceptionless;
using JalveZo;
using Newtonsoft.Json;
using System.Timers;
using system = System.IO;
using ValdeTra.src.schedule.MultipleBaselines;

namespace Velvario.ProjectMac
{
	public partial class AppDelegate : NSApplicationDelegate
	{
		/// <summary>
		/// Decodes the Base64 text and runs the bytes through a Rijndael decryptor built from the
		/// class's key and vector. The output is read as UTF-8, so the input must be text that
		/// Encrypt produced with the same key and vector.
		/// </summary>
		public static string Decrypt(string encrypted)
		{
			return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(encrypted), new RijndaelManaged().CreateDecryptor(key, vector)));
		}

		/// <summary>
		/// Writes the whole buffer through the transform into a memory stream and returns the
		/// resulting bytes.
		/// </summary>
		private static byte[] Transform(byte[] buffer, ICryptoTransform transform)
		{
			var stream = new MemoryStream();
			// Disposing the CryptoStream flushes the final block, so ToArray has to run after this
			// using block or the last padded block would be missing.
			using (var cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
			{
				cs.Write(buffer, 0, buffer.Length);
			}
			return stream.ToArray();
		}

        /// <summary>
        /// The decrypted record is "id expiry flag" separated by spaces, the layout the Fake
        /// methods write. For example, a record written at 12:00 UTC by FakeViewerPlusFor10Min
        /// holds the millisecond count for 12:10, so it passes at 12:05 and fails at 12:11.
        /// </summary>
        private bool checkOfflineSubscriptionViewerPlus()
        {
            // With no stored record there is nothing to clear, so this returns false without
            // touching storage.
            var mppPlus = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
            if (mppPlus == null)
                return false;
            mppPlus = Decrypt(mppPlus);
            string[] arrStr = mppPlus.Split(' ');
            bool result;
            // A record whose id belongs to another tier also counts as invalid here, and is
            // removed below like an expired one.
            if (arrStr[0] != mppPlusId)
                result = false;
            else
            {
                // validate the validaty of the purchase
                DateTime d3 = DateTime.UtcNow;
                // Milliseconds since the Unix epoch in UTC, the same unit and base the Fake
                // methods use when they write the expiry.
                double millis = (d3 - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                // The second field must parse as a whole number of milliseconds. Valid means the
                // stored expiry is still in the future.
                result = long.Parse(arrStr[1]) > millis;
            }
            if (!result)
            {
                // Removing the key and synchronizing at once means later checks in this run, and
                // later launches, start from "no subscription".
                NSUserDefaults.StandardUserDefaults.RemoveObject("mpp+");
                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
            return result;
        }

        private bool checkOfflineSubscriptionEditor()
        {
            var stored = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
            if (stored == null)
                return false;
            string[] parts = Decrypt(stored).Split(' ');
            // Same check as the viewer one, written as one expression. The && short-circuits, so
            // the expiry is parsed only when the id matches editorId.
            bool valid = parts[0] == editorId
                && long.Parse(parts[1]) > (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            if (!valid)
            {
                NSUserDefaults.StandardUserDefaults.RemoveObject("mpp+");
                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
            return valid;
        }

        private bool checkOfflineSubscriptionBusiness()
        {
            var stored = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
            if (stored == null)
                return false;
            string[] parts = Decrypt(stored).Split(' ');
            // Identical to the editor check except that the id must equal businessId.
            bool valid = parts[0] == businessId
                && long.Parse(parts[1]) > (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            if (!valid)
            {
                NSUserDefaults.StandardUserDefaults.RemoveObject("mpp+");
                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
            return valid;
        }

        /// <summary>
        /// A valid local license returns true at once and skips both the alert and the lock-icon
        /// refresh.
        /// </summary>
        public bool EditorSubscriptionValidUPS(bool noRefresh = false)
        {
            if (license.IsValid())
            {
                return true;
            }

            // The alert is allowed only when the stored response is an HPU plan, or a PMO plan
            // with the EDITOR role, and SubscriptionValidate is still set.
            bool visualFeedbackThatSubscriptionIsExpired = (UPSHelper.Instance.SubscriptionResponse != null && (UPSHelper.Instance.SubscriptionResponse.SubscriptionType == UPSConstants.SubscriptionSKU.HPU || (UPSHelper.Instance.SubscriptionResponse?.SubscriptionType == UPSConstants.SubscriptionSKU.PMO && UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() == "EDITOR"))) ? UPSHelper.Instance.SubscriptionValidate : false;
            // we call those check methods seperately - so we can show expired dialog only once
            var ret = UPSHelper.Instance.IsEditorSubscriptionValid() ||
                (UPSHelper.Instance.IsTeamSubscriptionValid() && UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() == "EDITOR");

            // Clearing SubscriptionValidate before showing the alert stops later calls from
            // showing it again until something sets the flag once more.
            if (!ret && visualFeedbackThatSubscriptionIsExpired)
            {
                UPSHelper.Instance.SubscriptionValidate = false;
                // The alert is queued to the main thread because AppKit windows must be run there,
                // whichever thread called this method.
                InvokeOnMainThread(new Action(() =>
                {
                    new NSAlert()
                    {
                        MessageText = string.Format(lang.ValueForKey("kUPS_YourSubscriptionExpired"), UPSHelper.Instance.GetSubscriptionName())
                    }.RunModal();
                }));
            }

            // Pass noRefresh when many checks run together. Otherwise every open document redraws
            // its lock icons with the result.
            if (!noRefresh)
            {
                InvokeOnMainThread(new Action(() =>
                {
                    UPSHelper.Instance.RefreshUI();
                    // Every open document is cast to MyDocument, so the document controller is
                    // expected to hold only that type.
                    foreach (MyDocument doc in NSDocumentController.SharedDocumentController.Documents)
                    {
                        doc.RefreshMppPlusLockIcons(ret);
                    }
                }));
            }

            return ret;
        }
        /// <summary>
        /// Always returns true regardless of noRefresh. The real editor check is
        /// EditorSubscriptionValidUPS.
        /// </summary>
        public bool EditorSubscriptionValid(bool noRefresh = false)
		{
			// UPS Free LM for now:
			return true;
		}

        /// <summary>
        /// The viewer counterpart of the editor check, without the license short-circuit. The alert
        /// may show for PVU plans, or for PMO plans whose role is anything but EDITOR.
        /// </summary>
        public bool MppPlusSubscriptionValidUPS(bool noRefresh = false)
        {
            bool visualFeedbackThatSubscriptionIsExpired = (UPSHelper.Instance.SubscriptionResponse != null && (UPSHelper.Instance.SubscriptionResponse.SubscriptionType == UPSConstants.SubscriptionSKU.PVU || (UPSHelper.Instance.SubscriptionResponse?.SubscriptionType == UPSConstants.SubscriptionSKU.PMO && UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() != "EDITOR"))) ? UPSHelper.Instance.SubscriptionValidate : false;
            // we call those check methods seperately - so we can show expired dialog only once
            var ret = UPSHelper.Instance.IsAdvViewerSubscriptionValid() ||
                (UPSHelper.Instance.SubscriptionResponse?.SubscriptionType == UPSConstants.SubscriptionSKU.PMO && UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() != "EDITOR");

            if (!ret && visualFeedbackThatSubscriptionIsExpired)
            {
                UPSHelper.Instance.SubscriptionValidate = false;
                InvokeOnMainThread(new Action(() =>
                {
                    new NSAlert()
                    {
                        MessageText = string.Format(lang.ValueForKey("kUPS_YourSubscriptionExpired"), UPSHelper.Instance.GetSubscriptionName())
                    }.RunModal();
                }));
            }

            if (!noRefresh)
            {
                InvokeOnMainThread(new Action(() =>
                {
                    UPSHelper.Instance.RefreshUI();
                    foreach (MyDocument doc in NSDocumentController.SharedDocumentController.Documents)
                    {
                        doc.RefreshMppPlusLockIcons(ret);
                    }
                }));
            }

            return ret;
        }

        /// <summary>
        /// Returns true for any argument, so every caller of this method treats the viewer
        /// subscription as active.
        /// </summary>
        public bool MppPlusSubscriptionValid(bool noRefresh = false)
        {
            // UPS Free LM for now:
            return true;
        }

        /// <summary>
        /// Returns true for any argument. The UPS variant below holds the real business check.
        /// </summary>
        public bool BusinessSubscriptionValid(bool noRefresh = false)
		{
			// UPS Free LM for now:
			return true;
		}

        public bool BusinessSubscriptionValidUPS(bool noRefresh = false)
        {
            if (license.IsValid())
            {
                return true;
            }

            // Unlike the editor and viewer variants, this flag does not read SubscriptionValidate.
            // It depends only on a PMO response and a role other than "Read Only".
            bool visualFeedbackThatSubscriptionIsExpired = (UPSHelper.Instance.SubscriptionResponse != null && UPSHelper.Instance.SubscriptionResponse.SubscriptionType == UPSConstants.SubscriptionSKU.PMO && UPSHelper.Instance.GetRole() != "Read Only");
            // Either an active business plan or a valid team subscription is enough.
            var ret = UPSHelper.Instance.IsActiveBusinessPlan() || UPSHelper.Instance.IsTeamSubscriptionValid();

            if (!ret && visualFeedbackThatSubscriptionIsExpired)
            {
                UPSHelper.Instance.SubscriptionValidate = false;
                InvokeOnMainThread(new Action(() =>
                {
                    new NSAlert()
                    {
                        MessageText = string.Format(lang.ValueForKey("kUPS_YourSubscriptionExpired"), UPSHelper.Instance.GetSubscriptionName())
                    }.RunModal();
                }));
            }

            if (!noRefresh)
            {
                InvokeOnMainThread(new Action(() =>
                {
                    UPSHelper.Instance.RefreshUI();
                    foreach (MyDocument doc in NSDocumentController.SharedDocumentController.Documents)
                    {
                        // Same refresh as the other two checks, but passes false as the second
                        // argument of RefreshMppPlusLockIcons.
                        doc.RefreshMppPlusLockIcons(ret, false);
                    }
                }));
            }

            return ret;
        }
        /// <summary>
        /// A functionality marked OnStandardViewer is always on. Any other entry falls back to
        /// MppPlusSubscriptionValid, which currently returns true. The dictionary indexer throws
        /// for a func with no entry.
        /// </summary>
        public static bool IsFuncActiveOnViewer(MppPlusUtils.ToggleableFunctionalities func, bool noRefresh = false) { 
            return MppPlusUtils.mppPlusFunctionalities[func] == MppPlusUtils.FunctionalityStatus.OnStandardViewer ||
                (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(noRefresh);
        }

        /// <summary>
        /// Enterprise builds skip every check. Only the not-started-trial branch returns. The
        /// expired-trial and expired-subscription branches show their dialog and then carry on to
        /// the print menu action.
        /// </summary>
        public void Print()
        {
            if (!Enterprise)
            {
                if (!IsLicenseCompleteEditorPurchaseValid())
                {
                    if (UPSHelper.Instance.IsTrialNotStarted())
                    {
                        AppDelegate.Instance.ShowOptionsForStartTrialDialog(PrintEventType);
                        return;
                    }
                    else if (UPSHelper.Instance.IsTrialExpired())
                    {
                        AppDelegate.Instance.ShowTrialOverDialog();
                    }
                    else if (UPSHelper.Instance.IsSubscriptionExpired())
                    {
                        AppDelegate.Instance.ShowSubscriptionExpiredDialog();
                    }
                }
            }
            
            PerformActionOnMenuItem(printMenuItem);
        }

        public void CloseDocument()
        {
            PerformActionOnMenuItem(closeMenuItem);
        }

        public void OpenFromComputer()
        {
            PerformActionOnMenuItem(openBtn);
        }

        /// <summary>
        /// The flag is set only around the synchronous menu action, so the document controller sees
        /// it during this open and not during later ones.
        /// </summary>
        public void OpenNewFromExisting()
        {
            (NSDocumentController.SharedDocumentController as MyDocumentController).OpenNewFromExisting = true;
            PerformActionOnMenuItem(openBtn);
            (NSDocumentController.SharedDocumentController as MyDocumentController).OpenNewFromExisting = false;
        }

        /// <summary>
        /// Fires the item's action through its own menu, the same path a user click takes. The item
        /// must be attached to a menu.
        /// </summary>
        private void PerformActionOnMenuItem(NSMenuItem menuItem)
        {
            menuItem.Menu.PerformActionForItem(menuItem.Menu.IndexOf(menuItem));
        }

        public void OpenExistingProjectSurvey()
        {
            // BeginInvokeOnMainThread queues the open and returns without waiting for it.
            BeginInvokeOnMainThread(new Action(() =>
            {
                (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputer();
            }));
        }

        /// <summary>
        /// The loading alert gets one hidden button so that it shows no buttons. The finally block
        /// ends the sheet and disposes the alert on success, on a null template and on an
        /// exception.
        /// </summary>
        public void NewFromOrganizationTemplate()
        {
            NSAlert loadingDialog = new NSAlert();
            try
            {
                loadingDialog.MessageText = "Project Plan 365";
                loadingDialog.InformativeText = lang.ValueForKey("kFile_LoadingMsg");
                loadingDialog.AddButton("");
                loadingDialog.Buttons[0].Hidden = true;
                loadingDialog.AlertStyle = NSAlertStyle.Informational;

                loadingDialog.Window.LayoutIfNeeded();
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.btn_newFromOrganizationTemplate);
                // The callback passed in puts the loading alert up as a sheet on the key window,
                // from the main thread, when GetOrganizationTemplate invokes it.
                CloudItem cloudTemplateItem = GetOrganizationTemplate(() =>
                {
                    var palette = Theme.ProjectLight;
                    loadingDialog.InvokeOnMainThread(new Action(() => { NSApplication.SharedApplication.BeginSheet(loadingDialog.Window, NSApplication.SharedApplication.KeyWindow); }));
                });

                if (cloudTemplateItem != null)
                {
                    MyDocument newDoc = new MyDocument();
                    newDoc.MakeWindowControllers();
                    NSError error = null;
                    // The new document's location is a cloud item of consumer "url", marked as a
                    // template. Its path is the fetched item's Name, and its name comes from the
                    // standard global template.
                    newDoc.fileLocation = new CloudItem { FullPath = cloudTemplateItem.Name, Name = Velvario.GlobalTemplate.Standard.Template.projectName, cloudConsumer = "url", isTemplate = true };
                    NSDocumentController.SharedDocumentController.AddDocument(newDoc);
                    // The flag is set only while the stream is read, so the reading code can tell
                    // that this document comes from an organization template.
                    OpenFromOrganizationTemplateFlag = true;
                    newDoc.ReadFromData(NSData.FromStream(cloudTemplateItem.stream), "mpp", out error);
                    OpenFromOrganizationTemplateFlag = false;
                    // The status date is reset to the project start date after the template is
                    // loaded.
                    newDoc.mppFile.ProjectHeader.DateStatus = newDoc.mppFile.ProjectHeader.StartDate;
                    newDoc.WindowControllers[0].ShowWindow(this);
                }
            }
            catch (Exception ex)
            {
                new NSAlert { MessageText = ex.Message }.RunModal();
            }
            finally
            {
                if (loadingDialog != null)
                {
                    NSApplication.SharedApplication.EndSheet(loadingDialog.Window);
                    loadingDialog.Dispose();
                }
            }
        }

        /// <summary>
        /// Same loading-sheet pattern as NewFromOrganizationTemplate, but the fetched item is
        /// handed to OpenFromCloud instead of being read into a new document here.
        /// </summary>
        public void OpenOrganizationTemplate()
        {
            NSAlert loadingDialog = new NSAlert();
            try
            {
                loadingDialog.MessageText = "Project Plan 365";
                loadingDialog.InformativeText = lang.ValueForKey("kFile_LoadingMsg");
                loadingDialog.AddButton("");
                loadingDialog.Buttons[0].Hidden = true;
                loadingDialog.AlertStyle = NSAlertStyle.Informational;

                loadingDialog.Window.LayoutIfNeeded();
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.btn_organizationTemplate);
                CloudItem cloudTemplateItem = (NSApplication.SharedApplication.Delegate as AppDelegate).GetOrganizationTemplate(() =>
                {
                    var palette = Theme.ProjectLight;
                    loadingDialog.InvokeOnMainThread(new Action(() => { NSApplication.SharedApplication.BeginSheet(loadingDialog.Window, NSApplication.SharedApplication.KeyWindow); }));
                });

                if (cloudTemplateItem != null)
                {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud(cloudTemplateItem);
                }
            }
            catch (Exception ex)
            {
                new NSAlert { MessageText = ex.Message }.RunModal();
            }
            finally
            {
                if (loadingDialog != null)
                {
                    NSApplication.SharedApplication.EndSheet(loadingDialog.Window);
                    loadingDialog.Dispose();
                }
            }
        }

        public void OpenNewMpp()
        {
            PerformActionOnMenuItem(blankProjectMenuItem);
        }

        public void OpenSampleMpp()
        {
            // The app path is escaped so that spaces or other characters in it still form a valid
            // file URL.
            NSUrl sampleUrl = new NSUrl(Uri.EscapeUriString(@"file://" + MPPFile.AppPath + "InitResources/sample.mpp"));
            MyDocument newDoc = new MyDocument();
            newDoc.MakeWindowControllers();
            NSError error = null;
            NSDocumentController.SharedDocumentController.AddDocument(newDoc);
            // As with the template paths, the flag is raised only for the duration of the read.
            OpenFromSampleFlag = true;
            newDoc.ReadFromUrl(sampleUrl, "mpp", out error);
            OpenFromSampleFlag = false;
            // The sample is shifted to start today and its status date is set to that start. A
            // baseline is then saved for the whole project, so the sample begins with a baseline
            // that matches its moved dates.
            newDoc.mppFile.MoveProject(DateTime.Now.Date, true);
            newDoc.mppFile.ProjectHeader.DateStatus = newDoc.mppFile.ProjectHeader.StartDate;
            BaselineHandler.SetParentProjectBaselineBasedOnModel(new SetBaselineModel() { SetBaseline = true, BaselineFieldCategory = BaselineFieldsCategory.Baseline, ForEntireProject = true }, newDoc.mppFile);
            newDoc.WindowControllers[0].ShowWindow(this);
        }

        /// <summary>
        /// fileName is given without the extension. For example, "Marketing" opens
        /// Templates/Marketing.mpp under the app path.
        /// </summary>
        public void OpenTemplateMpp(string fileName)
        {
            NSUrl sampleUrl = new NSUrl(Uri.EscapeUriString(@"file://" + MPPFile.AppPath + @"Templates/" + fileName + ".mpp"));
            MyDocument newDoc = new MyDocument();
            newDoc.MakeWindowControllers();
            NSError error = null;
            NSDocumentController.SharedDocumentController.AddDocument(newDoc);
            OpenFromTemplateFlag = true;
            newDoc.ReadFromUrl(sampleUrl, "mpp", out error);
            OpenFromTemplateFlag = false;
            newDoc.WindowControllers[0].ShowWindow(this);
        }
        public void OpenUnsavedProject()
        {
            // The recovery copy lives at a fixed name in the container directory. Without it the
            // user only gets an informational message.
            if (File.Exists(GlobalMac.ContainerDirectory + "/Recovery.mpp"))
            {
                NSUrl sampleUrl = new NSUrl(Uri.EscapeUriString("file://" + GlobalMac.ContainerDirectory + "/Recovery.mpp"));
                MyDocument newDoc = new MyDocument();
                newDoc.MakeWindowControllers();
                NSError error = null;
                NSDocumentController.SharedDocumentController.AddDocument(newDoc);
                newDoc.ReadFromUrl(sampleUrl, "mpp", out error);
                newDoc.WindowControllers[0].ShowWindow(this);
            }
            else
            {
                ErrorHandler.ShowMessage(lang.ValueForKey("kAutosave_Open_Message"), NSAlertStyle.Informational);
            }
        }

        public void OpenFromUrl()
        {
            if (!MacUtils.isInternetAvailable())
            {
                new NSAlert { MessageText = $"You need internet connection for this option" }.RunModal();
                return;
            }
            NSAlert alert = new NSAlert();
            alert.MessageText = MyDocument.GetRibbonText("kFile_OpenUrl");
            alert.AddButton(MyDocument.GetRibbonText("kOK"));
            alert.AddButton(MyDocument.GetRibbonText("kCancel"));
            // The accessory text field is as wide as the alert's content and comes with a sample
            // URL already filled in.
            alert.AccessoryView = new NSTextField(new CGRect(0, 0, alert.Window.ContentView.Bounds.Width, 24));
            (alert.AccessoryView as NSTextField).StringValue = "https://www.vendor.example/samplempp/projectoffice.mpp";

            // First is the OK button because it was added first. The entered text is trimmed
            // before it is opened.
            if (alert.RunModal() == (int)NSAlertButtonReturn.First)
            {
                OpenFromUrlFlag = true;
                OpenFromUrl((alert.AccessoryView as NSTextField).StringValue.Trim());
                OpenFromUrlFlag = false;
            }
        }
        
        /// <summary>
        /// A link carrying an "mppFile=" parameter is treated as a cloud reference. Anything else,
        /// including a reference that matches no cloud consumer, goes on to the plain URL handling
        /// below.
        /// </summary>
        public void OpenFromUrl(string urlString, bool fromRecent = false, string subprojectPath = null)
        {
            if (urlString.Contains("mppFile="))
            {
                if (!MacUtils.isInternetAvailable())
                {
                    new NSAlert { MessageText = $"You need internet connection for this option" }.RunModal();
                    return;
                }
                urlString = urlString.Substring(urlString.LastIndexOf("mppFile=") + 8);
                urlString = Uri.UnescapeDataString(urlString);

                foreach (var consumer in clouds)
                {
                    if (urlString.ToLower().StartsWith(consumer.Value.name.ToLower() + "://"))
                    {
                        OpenFromRecent = fromRecent;

                        try
                        {
                            OpenFromCloud(consumer.Value.GetCloudItemFromParam(urlString));
                        }
                        catch (Exception ex)
                        {
                            ErrorHandler.ShowError("AppDelegate", "OpenFromUrl", ex);
                        }

                        // OpenFromRecent is cleared after the cloud open whether it succeeded or
                        // threw, and the method returns without trying the plain URL path.
                        OpenFromRecent = false;
                        return;
                    }
                }
            }
            try
            {
                NSUrl sampleUrl = new NSUrl(urlString);
                OpenFromRecent = fromRecent;
                // File URLs go through the shared document controller. Other URLs are read
                // straight into a new document.
                if (sampleUrl.IsFileUrl)
                {
                    NSError error = null;
                    NSDocumentController.SharedDocumentController.OpenDocument(sampleUrl, true, out error);
                    if (error != null)
                        new NSAlert { MessageText = error.LocalizedDescription }.RunModal();
                    else if(subprojectPath != null)
					{
                        // The last document in the controller's list is taken to be the one just
                        // opened, and it receives the subproject path.
                        MyDocument mdoc = (MyDocument)NSDocumentController.SharedDocumentController.Documents[NSDocumentController.SharedDocumentController.Documents.Length - 1];
                        if (mdoc != null)
						{
                            mdoc.SubprojectPath = subprojectPath;
                        }
                    }
                }
                else
                {
                    MyDocument newDoc = new MyDocument();
                    newDoc.MakeWindowControllers();
                    NSError error = null;
                    string type = "mpp";
                    // A URL ending in .xml, checked case-insensitively, is read as "public.xml".
                    // Everything else is read as "mpp".
                    if (sampleUrl.AbsoluteString.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        type = "public.xml";
                    // Unlike the other open paths, the document is registered only after a
                    // successful read, so a failed read leaves nothing in the document list.
                    if (newDoc.ReadFromUrl(sampleUrl, type, out error))
                    {
                        NSDocumentController.SharedDocumentController.AddDocument(newDoc);
                        newDoc.WindowControllers[0].ShowWindow(this);
                    }
                    else
                        new NSAlert { MessageText = error.LocalizedDescription }.RunModal();
                }
                OpenFromRecent = false;
            }
			catch (Exception e1)
			{
				// OpenFromRecent is cleared on the exception path too, so a failed open does not
				// leave later opens marked as coming from the recent list.
				OpenFromRecent = false;
				new NSAlert { MessageText = e1.Message }.RunModal();
			}
		}

		/// <summary>
		/// Clears the offline record, the receipt and the stored UPS JSON. Storage is synchronized
		/// before UPSHelper reloads, so the reload sees the cleared values, and then all three
		/// modes are switched off.
		/// </summary>
		public void DeleteSubscriptions()
		{
			NSUserDefaults.StandardUserDefaults.RemoveObject("mpp+");
			NSUserDefaults.StandardUserDefaults.RemoveObject("latest_receipt");
            NSUserDefaults.StandardUserDefaults.RemoveObject("editor_subscription");

            NSUserDefaults.StandardUserDefaults.RemoveObject("UPS_EmailToken_JSON");
            NSUserDefaults.StandardUserDefaults.RemoveObject("UPS_SubscriptionResponse_JSON");
            NSUserDefaults.StandardUserDefaults.RemoveObject("UPS_GlobalSettings_JSON");

            NSUserDefaults.StandardUserDefaults.Synchronize();
            UPSHelper.Instance.RefreshInformationFromStorage();
            NSUserDefaults.StandardUserDefaults.Synchronize();

            HPPMode = false;
			ProjectIsEditable = false;
			BusinessSubscriptionMode = false;
			// MppPlusSubscriptionValid currently returns true here without any other effect.
			MppPlusSubscriptionValid(false);
		}

		public static void FakeViewerPlusFor10Min()
		{
			// Produces "id expiry false", which is the layout the offline checks split. For
			// example, called at 12:00:00 UTC it stores the epoch-millisecond value for 12:10:00
			// UTC.
			string millis = String.Format("{2} {0} {1}", (long)(DateTime.UtcNow.AddMinutes(10) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds, "false", mppPlusId);

			NSUserDefaults.StandardUserDefaults.SetString(Encrypt(millis), "mpp+");

			// The receipt key is removed alongside the new record.
			NSUserDefaults.StandardUserDefaults.RemoveObject("latest_receipt");
			NSUserDefaults.StandardUserDefaults.Synchronize();

			new NSAlert { MessageText = $"Your FAKE Advanced-View Only subscription has been registered successfully - it will expire in 10 minutes" }.RunModal();

			HPPMode = false;
			ProjectIsEditable = false;

			EnableMppPlus();
		}

		/// <summary>
		/// Same record layout as the viewer version, with editorId. It also switches on editing
		/// modes, asks for a restart and closes the purchase window.
		/// </summary>
		public static void FakeEditorPlusFor10Min()
		{
			string millis = String.Format("{2} {0} {1}", (long)(DateTime.UtcNow.AddMinutes(10) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds, "false",editorId);

			NSUserDefaults.StandardUserDefaults.SetString(Encrypt(millis), "mpp+");

			NSUserDefaults.StandardUserDefaults.RemoveObject("latest_receipt");
			NSUserDefaults.StandardUserDefaults.Synchronize();

			new NSAlert { MessageText = $"Your FAKE Standard Editor subscription has been registered successfully - it will expire in 10 minutes" }.RunModal();

			HPPMode = true;
			ProjectIsEditable = true;
            new NSAlert { MessageText = lang.ValueForKey("kSubscription_MAC_RestartTheApp") }.RunModal();
            EnableMppPlus();
            PurchaseEditorSubscriptionWindow.Instance.Close();
		}

		/// <summary>
		/// Writes a businessId record, switches on all three modes, then enables the extra features
		/// and closes the purchase window like the editor version.
		/// </summary>
		public static void FakeBusinessFor10Min()
		{
			string millis = String.Format("{2} {0} {1}", (long)(DateTime.UtcNow.AddMinutes(10) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds, "false", businessId);

			NSUserDefaults.StandardUserDefaults.SetString(Encrypt(millis), "mpp+");

			NSUserDefaults.StandardUserDefaults.RemoveObject("latest_receipt");
			NSUserDefaults.StandardUserDefaults.Synchronize();

			new NSAlert { MessageText = $"Your FAKE Business subscription has been registered successfully - it will expire in 10 minutes" }.RunModal();

			HPPMode = true;
			ProjectIsEditable = true;
			BusinessSubscriptionMode = true;


			EnableMppPlus();
            PurchaseEditorSubscriptionWindow.Instance.Close();
		}

        /// <summary>
        /// The chosen cloud is passed as the first argument and null as the second. When nothing
        /// was chosen the action is skipped.
        /// </summary>
        public void ChooseOneDriveAccount(Action<string, string> doActionForCloud)
        {
            ChooseOneDriveAccountDialog diag = new ChooseOneDriveAccountDialog();
            diag.showDialog();

            // Before Ventura the choice is read right after showDialog. On Ventura or later it is
            // read in a block queued on the main queue, so it runs on a later pass of the run
            // loop.
            if (!IsVenturaOrHigher)
            {
                if (diag.chosenCloud != null)
                {
                    doActionForCloud(diag.chosenCloud, null);
                }
            }
            else
            {
                DispatchQueue.MainQueue.DispatchAsync(delegate
                {
                    InvokeOnMainThread(new Action(() =>
                    {
                        if (diag.chosenCloud != null)
                        {
                            doActionForCloud(diag.chosenCloud, null);
                        }
                    }));
                });
            }
        }

		public NSMenuItem OpenUnsavedProjectMenuItem { get => openUnsavedProjectMenuItem; }
		public NSMenuItem SaveMenuItem { get => saveMenuItem; }

		/// <summary>
		/// The same image, or null to clear it, goes on the New, Save and Save As items.
		/// </summary>
		public void SetMenuNewSaveSaveAsImage(NSImage image)
        {
			newMenuItem.Image = image;
			saveMenuItem.Image = image;
			saveAsToMenuItem.Image = image;
        }

        /// <summary>
        /// Both viewer modes hide the editing items, and plain Viewer also hides New and the save
        /// items. Nothing is unhidden here, so switching back to an editing mode needs another
        /// path.
        /// </summary>
        public void HideEditableMenuItems(SubscriptionMode subscriptionMode)
		{
			if (subscriptionMode == SubscriptionMode.ViewerPlus || subscriptionMode == SubscriptionMode.Viewer)
			{
				importFromMenuItem.Hidden = true;
				cutMenuItem.Hidden = true;
				pasteMenuItem.Hidden = true;
				outdentMenuItem.Hidden = true;
				fillMenuItem.Hidden = true;
				fillDownMenuItem.Hidden = true;
				fillUpMenuItem.Hidden = true;
				indentMenuItem.Hidden = true;
				deleteMenuItem.Hidden = true;
				insertMenuItem.Hidden = true;
				undoMenuItem.Hidden = true;
				redoMenuItem.Hidden = true;
				assignResourcesMenuItem.Hidden = true;
				linkTasksMenuItem.Hidden = true;
				unlinkTaskMenuItem.Hidden = true;
				openFromDrive365MenuItem.Hidden = true;
				saveDrive365MenuItem.Hidden = true; 
				replaceMenuItem.Hidden = true;
				riskReportMenuItem.Hidden = true;
			}

			if (subscriptionMode == SubscriptionMode.Viewer)
			{
				newMenuItem.Hidden = true;
				saveMenuItem.Hidden = true;
				saveAsToMenuItem.Hidden = true;
				saveToRecentMenuItem.Hidden = true;
			}
		}

		public void SetLockForMenuItems(NSImage image, SubscriptionMode subscriptionMode)
		{
			// New and the save items change only when an image is given or the mode is Viewer or
			// Editor. A null image in ViewerPlus leaves their icons as they are.
			if (image != null || subscriptionMode == SubscriptionMode.Viewer || subscriptionMode == SubscriptionMode.Editor)
            {
                SetMenuNewSaveSaveAsImage(image);
            }

            // Every item below takes the given image unconditionally, so passing null clears all
            // of these locks.
            cutMenuItem.Image = image;
            copyMenuItem.Image = image;
            pasteMenuItem.Image = image;
            replaceMenuItem.Image = image;
            outdentMenuItem.Image = image;
            indentMenuItem.Image = image;
            fillDownMenuItem.Image = image;
            fillUpMenuItem.Image = image;
            deleteMenuItem.Image = image;
            insertMenuItem.Image = image;
            undoMenuItem.Image = image;
            redoMenuItem.Image = image;
            assignResourcesMenuItem.Image = image;
            linkTasksMenuItem.Image = image;
            unlinkTaskMenuItem.Image = image;
            projectInfoMenuItem.Image = image;
            exportToMenuItem.Image = image;
            importFromMenuItem.Image = image;
            assignmentsReportMenuItem.Image = image;
            workloadReportMenuItem.Image = image;
            costsReportMenuItem.Image = image;
            currentActivitiesReportMenuItem.Image = image;
            customReportMenuItem.Image = image;

            overviewReportMenuItem.Image = image;
            dashboardMenuItem.Image = image;
            compareMenuItem.Image = image;
            shareMenuItem.Image = image;
            infoMenuItem.Image = image;
            optionsFileMenuItem.Image = image;
            riskReportMenuItem.Image = image;
            userActivityMenuItem.Image = image;

            visualReportsMenuItem.Image = image;

            insertColumnMenuItem.Image = image;
            hideColumnMenuItem.Image = image;
            sortMenuItem.Image = image;
            filterMenuItem.Image = image;
            tableMenuItem.Image = image;
            optionsMenuItem.Image = image;

            pageSetupMenuItem.Image = image;
		}

		public void SetLockForTGFMenuItems(NSImage image)
		{
			// Save, export and share show the lock only when the license is not in EDIT mode and
			// no UPS user is logged in. Otherwise the lock is cleared.
			if (LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn())
			{
				saveMenuItem.Image = image;
				saveAsToMenuItem.Image = image;
				exportToMenuItem.Image = image;
				shareMenuItem.Image = image;
			}
			else
			{
				saveMenuItem.Image = null;
				saveAsToMenuItem.Image = null;
				exportToMenuItem.Image = null;
				shareMenuItem.Image = null;
			}
			
			// A share submenu with exactly three items loses its first two, leaving one. At any
			// other count nothing is removed, so repeated calls do not strip more items.
			if (shareMenuItem.Submenu.Items.Count() == 3)
			{
				shareMenuItem.Submenu.RemoveItemAt(0);
				shareMenuItem.Submenu.RemoveItemAt(0);
			}

			// The risk and visual report items are locked unless business mode is on or UPSHelper
			// reports an active business plan.
			if (!BusinessSubscriptionMode && !UPSHelper.Instance.IsActiveBusinessPlan())
			{
				riskReportMenuItem.Image = image;
				visualReportsMenuItem.Image = image;
			}
			else
			{
				riskReportMenuItem.Image = null;
				visualReportsMenuItem.Image = null;
			}
		}

		/// <summary>
		/// A null file, or any exception while reading tasks, counts as empty. Tasks with UniqueID
		/// 0 are ignored, so a file holding only that task is also empty.
		/// </summary>
		public static bool IsEmptyProject(MPPFile file)
        {
            try
            {
                if (file == null)
                    return true;

                var hasTask = file.GetAllTasks().Cast<ValdeTra.Mpp.Task>().Where(task => task.UniqueID != 0).ToArray().Length > 0;
                return !hasTask;
            }
            catch (Exception)
            {
                return true;
            }
        }

		public void SetSelectViewMenuNoFileOpen()
		{
			// Hides the second top-level menu of the main menu.
			mainMenu.ItemAt(1).Hidden = true;
		}

		public void SetChangeviewControllerViewTitle(string title)
		{
			// The title changes only while that menu exists and is visible, so a hidden menu keeps
			// its old title.
			if (mainMenu.ItemAt(1) != null && !mainMenu.ItemAt(1).Hidden)
			{
				mainMenu.ItemAt(1).Title = title;
			}
		}
	}


}
