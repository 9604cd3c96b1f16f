/*
 * Answers the show-project-status intent with a spoken summary of a project's schedule. The
 * project comes from an open document, a recent local, cloud or web file, or the bundled sample.
 * Most of the work happens during name resolution. It picks and opens the project, then stores on
 * ShowProjectStatusModel a short status ending in a question and a fuller status, and offers the
 * short one as the only disambiguation value. A later resolve pass, once
 * NotFirstProposeToGetNormalStatus is set, only finishes resolution. HandleShowProjectStatus just
 * reads the stored flags and texts to choose its response, and the seven field resolvers echo
 * their boolean flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using AppKit;
using CoreFoundation;
using Foundation;
using ValdeTra.Mpp;
using PrinoZa;
using GalraNo;
using Intents;
using static Velvario.ProjectMac.SiriHelper;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
    public class ShowProjectStatusIntentHandler : ShowProjectStatusIntentHandling
    {
        public ShowStatusSiriModel showStatusSiriModel;

        public override void ConfirmShowProjectStatus(ShowProjectStatusIntent intent, Action<ShowProjectStatusIntentResponse> completion)
        {
            // A null intent gets Failure; any other intent is Ready without further checks.
            if (intent == null) {
                completion(new ShowProjectStatusIntentResponse(ShowProjectStatusIntentResponseCode.Failure, null));
                return;
            }

            completion(new ShowProjectStatusIntentResponse(ShowProjectStatusIntentResponseCode.Ready, null));
        }

        /// <summary>
        /// Parses the stream into the file, then sets the default date display from the user's
        /// stored dateFormat preference. Callers rewind the stream to offset 0 first.
        /// </summary>
        private void ProcessMpp(MPPFile file, Stream stream)
        {
            file.Reprocess(stream);
            file.OptionsViewDate = new OptionsViewDate(file.Lang)
            {
                Default = (int)NSUserDefaults.StandardUserDefaults.IntForKey("dateFormat")
            };
        }

        /// <summary>
        /// Fetches a cloud item through the consumer registered under its lower-cased provider name
        /// and parses it. Returns null when neither the token check nor, for a Drive365Consumer,
        /// the viewer check passes, or when a step inside the try throws.
        /// </summary>
        private MPPFile OpenFromCloud(CloudItem cloudItem)
        {
            var cloudConsumer = AppDelegate.clouds[cloudItem.cloudConsumer.ToLowerInvariant()];
            try
            {
                var viewerIsOk = false;
                var tokenIsOk = AppDelegate.clouds[cloudItem.cloudConsumer.ToLowerInvariant()].TokenIsOk();
                if (cloudConsumer is Drive365Consumer)
                {
                    viewerIsOk = ((Drive365Consumer)cloudConsumer).IsViewerOk();
                }

                if (tokenIsOk | viewerIsOk)
                {
                    // We create a cloudFileData to read the content from the cloud
                    var cloudFileData = cloudConsumer.GetDocument(cloudItem);
                    var file = new MPPFile(cloudFileData.cloudItem.Name, 0, AppDelegate.lang, AppDelegate.GetGlobalMPP());
                    // The download is copied into a memory stream and rewound, so parsing gets a
                    // stream starting at offset 0 whatever the source stream supports.
                    var stream = new MemoryStream();
                    cloudFileData.fileStream.CopyTo(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    ProcessMpp(file, stream);
                    stream.Dispose();
                    return file;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same parsing as the other overload, but for data that was already fetched, such as the
        /// HTTP response built in OpenFromRecent. Any exception gives null.
        /// </summary>
        private MPPFile OpenFromCloud(CloudFileData cloudFileData)
        {
            try
            {
                var file = new MPPFile(cloudFileData.cloudItem.Name, 0, AppDelegate.lang, AppDelegate.GetGlobalMPP());
                var stream = new MemoryStream();
                cloudFileData.fileStream.CopyTo(stream);
                stream.Seek(0, SeekOrigin.Begin);
                ProcessMpp(file, stream);
                stream.Dispose();
                return file;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a local file through MyDocument on the main queue and returns the document's
        /// mppFile. The NSError from the read is not inspected, and any exception gives null.
        /// </summary>
        private MPPFile OpenFile(string path)
        {
            MPPFile file;
            try
            {
                file = null;
                // DispatchSync blocks until the block has run, so the assignment to the captured
                // variable is visible when it is returned below.
                DispatchQueue.MainQueue.DispatchSync(() =>
                {
                    var document = new MyDocument();
                    document.ReadFromUrl(new NSUrl(path), "mpp", out NSError error);
                    file = document.mppFile;
                });
                return file;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private MPPFile OpenFromRecent(string url, string name)
        {
            if (new NSUrl(url).IsFileUrl) {
                return OpenFile(url);
            }

            if (url.Contains("mppFile=")) {
                // Adding 8 skips the eight characters of "mppFile=" itself, and LastIndexOf uses
                // the last occurrence.
                url = url.Substring(url.LastIndexOf("mppFile=", StringComparison.Ordinal) + 8);
                url = System.Uri.UnescapeDataString(url);
                foreach (var cloudConsumer in AppDelegate.clouds.Values)
                {
                    if (url.ToLower().StartsWith(cloudConsumer.name.ToLowerInvariant() + "://"))
                    {
                        var cloudItem = cloudConsumer.GetCloudItemFromParam(url);
                        // A supplied display name replaces the one the provider derived from the
                        // parameter.
                        if (name != null)
                        {
                            cloudItem.Name = name;
                        }
                        return OpenFromCloud(cloudItem);
                    }
                }
            }

            // Reached for non-file URLs without mppFile=, or with one whose scheme matches no
            // provider; in that second case the already unescaped inner URL is the one requested.
            try
            {
                var req = System.Net.WebRequest.Create(url) as HttpWebRequest;
                var resp = req.GetResponse() as HttpWebResponse;
                // Only 200 and 202 count as success; other statuses throw and end as null in the
                // catch below.
                if (resp.StatusCode != HttpStatusCode.OK && resp.StatusCode != HttpStatusCode.Accepted)
                {
                    throw new Exception(resp.StatusDescription);
                }

                // The file name is the text after the last slash, for example a/b/plan.mpp gives
                // plan.mpp.
                CloudFileData cloudFileData = new CloudFileData
                {
                    fileStream = resp.GetResponseStream(),
                    cloudItem = new CloudItem
                    {
                        Name = url.Substring(url.LastIndexOf("/", StringComparison.Ordinal) + 1),
                        FullPath = url
                    }
                };
                return OpenFromCloud(cloudFileData);
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Only maps stored flags to a response; the status text was built during name resolution.
        /// The checks run in priority order: a rejected confirmation continues in the app, then a
        /// failed short status reports Failure, then no selected field gives NoSelectedField.
        /// Otherwise the stored normal status is spoken, or Failure is sent if it is empty.
        /// </summary>
        public override void HandleShowProjectStatus(ShowProjectStatusIntent intent, Action<ShowProjectStatusIntentResponse> completion)
        {
            if (ShowProjectStatusModel.RejectConfirmation)
            {
                completion(new ShowProjectStatusIntentResponse(ShowProjectStatusIntentResponseCode.ContinueInApp, null));
            }
            else if (ShowProjectStatusModel.FailWhenGettingSimpleStatus)
            {
                completion(new ShowProjectStatusIntentResponse(ShowProjectStatusIntentResponseCode.Failure, null));
            }
            else if (!new ShowStatusSiriModel(intent).CheckFieldsSelection())
            {
                completion(new ShowProjectStatusIntentResponse(ShowProjectStatusIntentResponseCode.NoSelectedField, null));
            }
            else if(!string.IsNullOrEmpty(ShowProjectStatusModel.NormalProjectStatus))
            {
                completion(ShowProjectStatusIntentResponse.SuccessIntentResponseWithValueStringCombinations(ShowProjectStatusModel.NormalProjectStatus));
            }
            else
            {
                completion(new ShowProjectStatusIntentResponse(ShowProjectStatusIntentResponseCode.Failure, null));
            }

            // Runs after every branch, failures included, so the reset happens once for each
            // handled request.
            ResetAllShortcutFlags(SiriShortcuts.ShowProjectStatus);
        }

        /// <summary>
        /// A missing flag asks the system to get a value from the user; a present NSNumber is cast
        /// to bool and echoed back. The other six field resolvers below follow the same pattern.
        /// </summary>
        public override void ResolveGetCostForShowProjectStatus(ShowProjectStatusIntent intent, Action<INBooleanResolutionResult> completion)
        {
            if (intent.GetCost == null) {
                completion(INBooleanResolutionResult.NeedsValue);
                return;
            }

            completion(INBooleanResolutionResult.GetSuccess((bool)intent.GetCost));
        }

        public override void ResolveGetDurationForShowProjectStatus(ShowProjectStatusIntent intent, Action<INBooleanResolutionResult> completion)
        {
            if (intent.GetDuration == null) {
                completion(INBooleanResolutionResult.NeedsValue);
                return;
            }
            completion(INBooleanResolutionResult.GetSuccess((bool)intent.GetDuration));
        }

        public override void ResolveGetFinishDateForShowProjectStatus(ShowProjectStatusIntent intent, Action<INBooleanResolutionResult> completion)
        {
            if (intent.GetFinishDate == null) {
                completion(INBooleanResolutionResult.NeedsValue);
                return;
            }

            completion(INBooleanResolutionResult.GetSuccess((bool)intent.GetFinishDate));
        }

        public override void ResolveGetPercentCompleteForShowProjectStatus(ShowProjectStatusIntent intent, Action<INBooleanResolutionResult> completion)
        {
            if (intent.GetPercentComplete == null) {
                completion(INBooleanResolutionResult.NeedsValue);
                return;
            }

            completion(INBooleanResolutionResult.GetSuccess((bool)intent.GetPercentComplete));
        }

        public override void ResolveGetRemainingDurationForShowProjectStatus(ShowProjectStatusIntent intent, Action<INBooleanResolutionResult> completion)
        {
            if (intent.GetRemainingDuration == null) {
                completion(INBooleanResolutionResult.NeedsValue);
                return;
            }

            completion(INBooleanResolutionResult.GetSuccess((bool)intent.GetRemainingDuration));
        }

        public override void ResolveGetStartDateForShowProjectStatus(ShowProjectStatusIntent intent, Action<INBooleanResolutionResult> completion)
        {
            if (intent.GetStartDate == null)
            {
                completion(INBooleanResolutionResult.NeedsValue);
                return;
            }

            completion(INBooleanResolutionResult.GetSuccess((bool)intent.GetStartDate));
        }

        public override void ResolveGetWorkForShowProjectStatus(ShowProjectStatusIntent intent, Action<INBooleanResolutionResult> completion)
        {
            if (intent.GetWork == null) {
                completion(INBooleanResolutionResult.NeedsValue);
                return;
            }

            completion(INBooleanResolutionResult.GetSuccess((bool)intent.GetWork));
        }

        /// <summary>
        /// Returns the current document if its project is not empty. Otherwise it returns the
        /// non-empty document with the highest index in the controller's Documents array. It
        /// returns null when the shared controller is not a MyDocumentController or when no
        /// document qualifies.
        /// </summary>
        public MyDocument GetCurrentOrLatestOpenNonEmptyDocument()
        {
            var controller = NSDocumentController.SharedDocumentController as MyDocumentController;
            if (controller != null) {
                var currentDocument = controller.CurrentDocument as MyDocument;
                if (currentDocument != null && !ShowStatusSiriModel.IsEmptyProject(currentDocument.mppFile))
                {
                    return currentDocument;
                }

                var allDocuments = controller.Documents;
                if (allDocuments != null && allDocuments.Length > 0)
                {
                    if (allDocuments.Length == 1)
                    {
                        return !ShowStatusSiriModel.IsEmptyProject((allDocuments[0] as MyDocument).mppFile) ? allDocuments[0] as MyDocument : null;
                    }

                    // Scans from the end of the array, so the highest-index non-empty document
                    // wins.
                    for (int i = allDocuments.Length - 1; i >= 0; i--)
                    {
                        var latestOpenedValidDocument = allDocuments[i] as MyDocument;
                        if (!ShowStatusSiriModel.IsEmptyProject(latestOpenedValidDocument.mppFile))
                        {
                            return latestOpenedValidDocument;
                        }
                    }
                }
            }
            return null;
        }

        public override void ResolveProjectNameForShowProjectStatus(ShowProjectStatusIntent intent,
            Action<INStringResolutionResult> completion)
        {
            // True only when the intent has a non-empty name that matches a recent file.
            ShowProjectStatusModel.UserSetValidProjectNameAsInputInTextField = intent != null && (!string.IsNullOrEmpty(intent.ProjectName) &&
                                                                                                 GetRecentProjectBasedOnFileName(intent.ProjectName, AppDelegate.getRecentFiles()) != null);

            // Full matching against recent files runs when no usable document is open, when the
            // user typed a valid recent name, or when the name parameter is set to be asked each
            // time. Otherwise the open document's status is proposed directly.
            if (GetCurrentOrLatestOpenNonEmptyDocument() == null || ShowProjectStatusModel.UserSetValidProjectNameAsInputInTextField || ShowProjectStatusModel.IsSetProjectNameParamAsAskEachTime)
            {
                ShowProjectStatusModel.RejectConfirmation = false;
                List<Tuple<string, string, string>> recentProjectsList = AppDelegate.getRecentFiles();
                var recentProjectsCount = recentProjectsList.Count;
                if (recentProjectsCount > 0)
                {
                    ShowProjectStatusModel.EmptyRecentList = false;
                    ShowProjectStatusModel.SelectSampleFromDesambiguisationList = intent.ProjectName != null &&
                                                                                  intent.ProjectName.Equals("sample project");
                    ShowProjectStatusModel.SelectedRecentFile = GetRecentProjectBasedOnFileName(intent.ProjectName, recentProjectsList);
                    // A name that matches no recent file is cleared to an empty string, as in the
                    // open handler.
                    intent.ProjectName = ShowProjectStatusModel.SelectedRecentFile == null ? "" : intent.ProjectName;

                    // AlreadyGotSmallStatus also leads here, so a pass after the short status was
                    // proposed goes to the follow-up method instead of offering the list again.
                    if (ShowProjectStatusModel.SelectSampleFromDesambiguisationList ||
                        ShowProjectStatusModel.SelectedRecentFile != null || ShowProjectStatusModel.AlreadyGotSmallStatus)
                    {
                        var fileName = ShowProjectStatusModel.SelectedRecentFile != null
                            ? ShowProjectStatusModel.SelectedRecentFile.Name : "";
                        ResolveProjectStatusShortcutAfterGettingSmallStatus(intent, completion, fileName);
                        return;
                    }

                    // With one recent file the user sees that file and the sample, and the file is
                    // stored as SelectedRecentFile; with several, every recent file is offered.
                    if (recentProjectsCount == 1)
                    {
                        string[] suggestedValues =
                        {
                            GetRecentFilesForSuggestion(recentProjectsList)[0],
                            "sample project"
                        };
                        completion(INStringResolutionResult.GetDisambiguation(suggestedValues));
                        ShowProjectStatusModel.SelectedRecentFile = new RecentProjectModel(recentProjectsList[0]);
                    }
                    else
                    {
                        completion(INStringResolutionResult.GetDisambiguation(
                            GetRecentFilesForSuggestion(recentProjectsList)));
                    }
                }
                else
                {
                    ShowProjectStatusModel.EmptyRecentList = true;
                    // The first pass with an empty recent list computes the sample's statuses in
                    // advance and offers the question as the only value. The next pass sets
                    // RejectConfirmation and returns NotRequired.
                    if (ShowProjectStatusModel.NotFirstProjectNameParameterResolving)
                    {
                        ShowProjectStatusModel.RejectConfirmation = true;
                        completion(INStringResolutionResult.NotRequired);
                        return;
                    }

                    var confirmationMessage =
                        "There was no project open recently. Please go to Project Plan 365 and open your project. We can show the status for the sample project now. Do you want us to show the sample status?";
                    ShowProjectStatusModel.NotFirstProjectNameParameterResolving = true;
                    string[] nonUsedSuggestedValues = { confirmationMessage };
                    intent.ProjectName = confirmationMessage;
                    SetSmallAndNormalProjectStatusForSample(new ShowStatusSiriModel(intent));
                    completion(INStringResolutionResult.GetDisambiguation(nonUsedSuggestedValues));
                }
            }
            else
            {
                ResolveProjectStatusShortcutAfterGettingSmallStatus(intent, completion, "");
            }
        }

        /// <summary>
        /// Works in two passes. The first call opens the project, stores both statuses and offers
        /// the short status as the only disambiguation value. If opening fails, it sets
        /// FailWhenGettingSimpleStatus, which HandleShowProjectStatus answers with Failure. Any
        /// later call sets RejectConfirmation, which HandleShowProjectStatus answers with
        /// ContinueInApp, and resolves with fileName.
        /// </summary>
        public void ResolveProjectStatusShortcutAfterGettingSmallStatus(ShowProjectStatusIntent intent, Action<INStringResolutionResult> completion, string fileName)
        {
            if (ShowProjectStatusModel.NotFirstProposeToGetNormalStatus)
            {
                ShowProjectStatusModel.RejectConfirmation = true;
                completion(INStringResolutionResult.GetSuccess(fileName));
            }
            else
            {
                ShowProjectStatusModel.NotFirstProposeToGetNormalStatus = true;
                if (IsSuccessfullyOpenProjectAndSetStatuses(intent))
                {
                    // The short status is also written into ProjectName, so the intent carries the
                    // text being proposed.
                    intent.ProjectName = ShowProjectStatusModel.SmallProjectStatus;
                    completion(INStringResolutionResult.GetDisambiguation(new[] { ShowProjectStatusModel.SmallProjectStatus }));
                }
                else
                {
                    ShowProjectStatusModel.FailWhenGettingSimpleStatus = true;
                    completion(INStringResolutionResult.GetSuccess(fileName));
                }
            }
        }

        /// <summary>
        /// Chooses the project to summarize, fills both statuses and returns false when nothing can
        /// be opened or RejectConfirmation is set. An open non-empty document is used unless the
        /// user typed a valid recent name. Otherwise an empty recent list or a sample choice uses
        /// the sample, and any other case opens a recent file.
        /// </summary>
        private bool IsSuccessfullyOpenProjectAndSetStatuses(ShowProjectStatusIntent intent)
        {
            var showStatusIntentModel = new ShowStatusSiriModel(intent);
            // Set before any attempt, so even after a failed open, a later resolve pass that finds
            // recent files takes the follow-up path.
            ShowProjectStatusModel.AlreadyGotSmallStatus = true;
            var siriOpenedNonEmptyDocument = GetCurrentOrLatestOpenNonEmptyDocument();

            if (siriOpenedNonEmptyDocument == null ||
                ShowProjectStatusModel.UserSetValidProjectNameAsInputInTextField) {
                if (ShowProjectStatusModel.EmptyRecentList &&
                    !ShowProjectStatusModel.RejectConfirmation) {
                    SetSmallAndNormalProjectStatusForSample(showStatusIntentModel);
                    return true;
                }

                if (!ShowProjectStatusModel.RejectConfirmation)
                {
                    if (ShowProjectStatusModel.SelectSampleFromDesambiguisationList)
                    {
                        SetSmallAndNormalProjectStatusForSample(showStatusIntentModel);
                        return true;
                    }

                    List<Tuple<string, string, string>> recentProjectsList = AppDelegate.getRecentFiles();
                    // With exactly one recent file its name is used whatever was selected; with
                    // several, the name comes from the SelectedRecentFile set during resolution.
                    var projectNameAsRecentProject = (recentProjectsList.Count == 1) ?
                    new RecentProjectModel(recentProjectsList[0]).Name : 
                    ShowProjectStatusModel.SelectedRecentFile.Name;

                    // The name is looked up again, so SelectedRecentFile holds the entry matched
                    // against the current list, or null if none matches.
                    ShowProjectStatusModel.SelectedRecentFile =
                        GetRecentProjectBasedOnFileName(projectNameAsRecentProject, recentProjectsList);
                    
                    if (ShowProjectStatusModel.SelectedRecentFile != null)
                    {
                        var file = OpenFromRecent(ShowProjectStatusModel.SelectedRecentFile.Url,
                            ShowProjectStatusModel.SelectedRecentFile.Name);
                        if (file == null)
                        {
                            return false;
                        }

                        SetSmallAndNormalProjectStatus(file, showStatusIntentModel);
                        return true;
                    }

                    return false;
                }

                return false;
            }

            if (!ShowProjectStatusModel.RejectConfirmation) {
                SetSmallAndNormalProjectStatus(siriOpenedNonEmptyDocument.mppFile, showStatusIntentModel);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the short sentence from the status of the task with unique ID 0. It then stores
        /// that sentence plus a follow-up question as the short status, and the model's custom
        /// message for the file as the normal status.
        /// </summary>
        public void SetSmallAndNormalProjectStatus(ValdeTra.Mpp.MPPFile file, ShowStatusSiriModel showStatusIntentModel)
        {
            var summaryTask = file.getTaskByUniqueID(0);
            var stringOutputBuilder = new StringBuilder();

            // Each status type has its own template, with dates formatted in the project's date
            // format from the model. Types not listed fall to the default, which states the start
            // and finish dates.
            switch (summaryTask.Status.StatusType)
            {
                case MPPStatusTypeEnum.ON_SCHEDULE:
                    stringOutputBuilder.Append("The project is on schedule. The percent complete is " + summaryTask.PercentComplete.ToString()
                                               + " and the finish date is " + summaryTask.Finish.Date.ToString(showStatusIntentModel.GetProjectDateFormat(summaryTask)) + ". ");
                    break;
                case MPPStatusTypeEnum.COMPLETE:
                    stringOutputBuilder.Append("The project is completed" + ". The finish date is " +
                                               summaryTask.Finish.Date.ToString(showStatusIntentModel.GetProjectDateFormat(summaryTask)) + ". ");
                    break;
                case MPPStatusTypeEnum.LATE:
                    stringOutputBuilder.Append("The project is late. ");
                    var mainLateTasks = new List<Task>();
                    var lateTasks = new List<Task>(showStatusIntentModel.GetLateTasks(file));
                    // Late tasks are ordered by start, with ties broken by ID; two tasks starting
                    // together with IDs 7 and 3 list 3 first.
                    lateTasks.Sort((x, y) => x.Start.Equals(y.Start) ? x.ID.CompareTo(y.ID) : DateTime.Compare(x.Start, y.Start));
                    int maximumTasksReturnedCount = 5;
                    // Takes at most five named tasks from the front of the sorted list. Unnamed
                    // tasks are removed without using a slot, so names A, empty, B give picks A
                    // then B.
                    while (maximumTasksReturnedCount > 0)
                    {
                        if (lateTasks.Count <= 0) { break; }
                        var currentTaskFromSorted = lateTasks[0];
                        if (!string.IsNullOrEmpty(currentTaskFromSorted.Name))
                        {
                            mainLateTasks.Add(currentTaskFromSorted);
                            maximumTasksReturnedCount -= 1;
                        }
                        lateTasks.Remove(currentTaskFromSorted);
                    }

                    var mainLateTasksCount = mainLateTasks.Count;
                    if (mainLateTasksCount > 0)
                    {
                        // The heading is singular or plural. Each name goes on its own line
                        // followed by a comma, and the last one by a period; picks A and B give
                        // "are:", then "A," and "B.".
                        stringOutputBuilder.Append("The main late task" + (mainLateTasksCount == 1 ? " is:\n" : "s are:\n"));
                        // The loop above adds at most five tasks, so this cap always equals the
                        // count.
                        var taskListSize = mainLateTasksCount < 5
                            ? mainLateTasksCount : 5;
                        for (int i = 0; i < taskListSize; i++)
                        {
                            stringOutputBuilder.Append(mainLateTasks[i].Name + (i == taskListSize - 1 ? "." : ",") + "\n");
                        }
                    }
                    break;
                case MPPStatusTypeEnum.FUTURE_TASK:
                    stringOutputBuilder.Append("The project has not yet started. The start date is " + 
                                               summaryTask.Start.Date.ToString(showStatusIntentModel.GetProjectDateFormat(summaryTask)) + ". ");
                    break;
                default:
                    stringOutputBuilder.Append(
                        "The project start date is " + summaryTask.Start.Date.ToString(
                            showStatusIntentModel.GetProjectDateFormat(summaryTask)) + " and finish date is " + summaryTask.Finish.Date.ToString(
                            showStatusIntentModel.GetProjectDateFormat(summaryTask)) + ". ");
                    break;
            }
            // The follow-up question is appended in every branch, so the short status always ends
            // with it.
            ShowProjectStatusModel.SmallProjectStatus = stringOutputBuilder.Append("Do you want to know more about this project?").ToString();
            ShowProjectStatusModel.NormalProjectStatus = showStatusIntentModel.CustomResponseMessage(file);
        }

        /// <summary>
        /// Loads the bundled sample.mpp from the app path, imports it, and passes DateTime.Now to
        /// MoveProject. It then sets the status date to the header's start date before summarizing
        /// with the same method as real projects.
        /// </summary>
        public void SetSmallAndNormalProjectStatusForSample(ShowStatusSiriModel showStatusIntentModel)
        {
            var document = new MyDocument();
            document.ReadFromUrl(new NSUrl(System.Uri.EscapeUriString("file://" + MPPFile.AppPath + "InitResources/sample.mpp")), "mpp", out NSError error);
            var file = document.mppFile;
            file.Import(true);
            file.MoveProject(DateTime.Now, true);
            file.ProjectHeader.DateStatus = file.ProjectHeader.StartDate;

            SetSmallAndNormalProjectStatus(file, showStatusIntentModel);
        }
    }
}
