/*
 * Handles the open-project intent by matching the requested name against the recent-files list,
 * confirming without checks, and then handing the actual opening to the app delegate. The three
 * overrides pass state through flags on OpenProjectModel, read through the type name. Resolution
 * sets the empty-list, sample-choice, selected-file and first-pass flags, and HandleOpenProject
 * reads them to choose the file. The Intents framework calls resolve, then confirm, then handle,
 * so handling relies on resolution having run first.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using GalraNo;
using Intents;
using Newtonsoft.Json;
using static Velvario.ProjectMac.SiriHelper;

namespace Velvario.ProjectMac
{
    public class OpenProjectIntentHandler : OpenProjectIntentHandling
    {
        public override void ConfirmOpenProject(OpenProjectIntent intent, Action<OpenProjectIntentResponse> completion)
        {
            // Confirmation inspects nothing and always reports Ready.
            completion(new OpenProjectIntentResponse(OpenProjectIntentResponseCode.Ready, null));
        }

        public override void HandleOpenProject(OpenProjectIntent intent, Action<OpenProjectIntentResponse> completion)
        {
            OpenProjectModel.OpenProjectShortcutCall = true;
            var recentProjectsList = AppDelegate.getRecentFiles();
            // A recent file is re-selected only when the user neither picked the sample nor had an
            // empty recent list; with exactly one recent file, its name wins over the intent's
            // name.
            if (!OpenProjectModel.SelectSampleFromDesambiguisationList && !OpenProjectModel.EmptyRecentList) {
                var recentProjectName = recentProjectsList.Count == 1 ? new RecentProjectModel(recentProjectsList[0]).Name : intent.ProjectName;
                OpenProjectModel.SelectedRecentFile = GetRecentProjectBasedOnFileName(recentProjectName,
                    AppDelegate.getRecentFiles());
            }
            (NSApplication.SharedApplication.Delegate as AppDelegate).OpenProjectUsingSiriShortcut();
            // ContinueInApp is sent after the delegate call, because the opening itself happens in
            // the app.
            completion(new OpenProjectIntentResponse(OpenProjectIntentResponseCode.ContinueInApp, null));
        }

        public override void ResolveProjectNameForOpenProject(OpenProjectIntent intent, Action<INStringResolutionResult> completion)
        {
            OpenProjectModel.RejectConfirmation = false;
            List<Tuple<string, string, string>> recentProjectsList = AppDelegate.getRecentFiles();
            var recentProjectsCount = recentProjectsList.Count;
            if (recentProjectsCount > 0) {
                OpenProjectModel.EmptyRecentList = false;
                // The sample is detected by an exact, case-sensitive match on the literal "sample
                // project".
                OpenProjectModel.SelectSampleFromDesambiguisationList = intent.ProjectName != null &&
                                                                        intent.ProjectName.Equals("sample project");

                OpenProjectModel.SelectedRecentFile = GetRecentProjectBasedOnFileName(intent.ProjectName, recentProjectsList);
                // A name that matches no recent file is cleared to an empty string.
                intent.ProjectName = OpenProjectModel.SelectedRecentFile == null ? "" : intent.ProjectName;
                if (OpenProjectModel.SelectSampleFromDesambiguisationList || OpenProjectModel.SelectedRecentFile != null) {
                    completion(INStringResolutionResult.GetSuccess(OpenProjectModel.SelectedRecentFile != null ? OpenProjectModel.SelectedRecentFile.Name : ""));
                    return;
                }

                // With one recent file the choices are that file and the sample; with several,
                // every recent file is offered.
                if (recentProjectsCount == 1) {
                    string[] suggestedValues =
                    {
                        GetRecentFilesForSuggestion(recentProjectsList)[0],
                        "sample project"
                    };
                    completion(INStringResolutionResult.GetDisambiguation(suggestedValues));
                    ShowProjectStatusModel.SelectedRecentFile = new RecentProjectModel(recentProjectsList[0]);
                } else {
                    completion(INStringResolutionResult.GetDisambiguation(
                        GetRecentFilesForSuggestion(recentProjectsList)));
                }
                return;
            }
            OpenProjectModel.EmptyRecentList = true;
            // The first pass with no recent files asks whether to open the sample. A later pass
            // reaches this branch, sets RejectConfirmation and returns NotRequired.
            if (OpenProjectModel.NotFirstProjectNameParameterResolving) {
                OpenProjectModel.RejectConfirmation = true;
                completion(INStringResolutionResult.NotRequired);
                return;
            }

            OpenProjectModel.NotFirstProjectNameParameterResolving = true;
            var confirmationMessage =
                "There was no project open recently. Please go to Project Plan 365 and open your project. We can open a sample project now. Do you want us to open the sample?";
            string[] nonUsedSuggestedValues = {confirmationMessage};
            intent.ProjectName = confirmationMessage;
            completion(INStringResolutionResult.GetDisambiguation(nonUsedSuggestedValues));
        }
    }
}
