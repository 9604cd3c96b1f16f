/*
 * Builds ready-made intent objects for the two shortcuts. The status intent turns on every field
 * flag, and the open intent carries only a name; both start with an empty project name and a
 * suggested phrase looked up by key from the app's language table.
 */
using AppKit;
using CoreFoundation;
using Foundation;
using GalraNo;
using Intents;
using Newtonsoft.Json;
using static Velvario.ProjectMac.SiriHelper;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
    public class ArtificialShortcutsDefinition : INIntent
    {
        /// <summary>
        /// Being expression-bodied, each read of this property returns a new intent, so changes
        /// made to one never reach the next caller.
        /// </summary>
        public static ShowProjectStatusIntent Status =>
            new ShowProjectStatusIntent()
            {
                GetDuration = new NSNumber(true),
                GetFinishDate = new NSNumber(true),
                GetRemainingDuration = new NSNumber(true),
                GetStartDate = new NSNumber(true),
                GetPercentComplete = new NSNumber(true),
                GetCost = new NSNumber(true),
                GetWork = new NSNumber(true),
                ProjectName = "",
                SuggestedInvocationPhrase = AppDelegate.lang.ValueForKey("kShowStatusShortcutButton")
            };

        public static OpenProjectIntent Open =>
            new OpenProjectIntent()
            {
                ProjectName = "",
                SuggestedInvocationPhrase = AppDelegate.lang.ValueForKey("kOpenProjectShortcutButton")
            };
    }
}
