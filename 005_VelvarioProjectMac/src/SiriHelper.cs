/*
 * Holds shared static state for the Siri shortcut flows: one flag model for opening a project and
 * one for showing its status, each replaced whole by ResetAllShortcutFlags.
 * GetRecentFilesForSuggestion turns up to five recent entries into speakable names and records the
 * autosaved ones in a private dictionary. GetRecentProjectBasedOnFileName matches a spoken name
 * against that dictionary first and then against the recent list. So autosaved files can only be
 * matched after a suggestion call has filled the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValdeTra;

namespace Velvario.ProjectMac
{
	public static class SiriHelper
	{
        public static OpenProjectModelClass OpenProjectModel { get; set; } = new OpenProjectModelClass();
        public static ShowProjectStatusModelClass ShowProjectStatusModel { get; set; } = new ShowProjectStatusModelClass();

        /// <summary>
        /// Any value other than OpenProject resets the status model.
        /// </summary>
        public static void ResetAllShortcutFlags(SiriShortcuts shortcutType)
        {
            if(shortcutType.Equals(SiriShortcuts.OpenProject))
            {
                OpenProjectModel = new OpenProjectModelClass();
            } else
            {
                ShowProjectStatusModel = new ShowProjectStatusModelClass();
            }
        }

        /// <summary>
        /// Names are compared after GetOnlyName and lower-casing on both sides. The first match
        /// wins. Null or empty input, or no match, returns null.
        /// </summary>
        public static RecentProjectModel GetRecentProjectBasedOnFileName(string fileName, List<Tuple<string, string, string>> recent)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            foreach (var tuple in dictOfFilesFromAutosave)
            {
                if(GetOnlyName(fileName).ToLowerInvariant().Equals(tuple.Value.ToLowerInvariant()))
                {
                    return new RecentProjectModel(tuple.Key);
                }
            }
            foreach (var r in recent)
            {
                if(GetOnlyName(fileName).ToLowerInvariant().Equals(GetOnlyName(r.Item2).ToLowerInvariant()))
                {
                    return new RecentProjectModel(r);
                }
            }
            return null;
        }

        public static string[] GetRecentFilesForSuggestion(List<Tuple<string, string, string>> recent)
        {
            dictOfFilesFromAutosave.Clear();

            var count = recent.Count < 5 ? recent.Count : 5; 
            var arr = new string[count];
            // List.Reverse works in place. The caller's list is left reversed, and the five names
            // taken are the last five entries as they were passed in.
            recent.Reverse();
            for (var i = 0; i < count; i++)
            {
                var fileName = recent[i].Item2;
                var res = IsFromAutoSave(fileName);
                if (!string.IsNullOrEmpty(res))
                {
                    // Only the captured time text is cut out of the name; the weekday, month and
                    // year words stay and are then normalised. The cleaned name is stored so a
                    // spoken match can find this tuple later.
                    var unesName = GetOnlyName(fileName.Replace(res, ""));
                    // Tuple keys compare by value, so the same entry appearing twice among the
                    // five makes Add throw.
                    dictOfFilesFromAutosave.Add(recent[i], unesName);
                    arr[i] = GetOnlyName(unesName);
                } else
                {
                    arr[i] = GetOnlyName(fileName);
                }
            }

            return arr;
        }

        /// <summary>
        /// Removes every ".mpp", turns each listed punctuation character into a space, and
        /// collapses runs of spaces into one. Ends are not trimmed: "my_plan-v2.mpp" becomes "my
        /// plan v2", and "_a" becomes " a".
        /// </summary>
        public static string GetOnlyName(string name)
        {
            name = name.Replace(".mpp", "");
            StringBuilder sb = new StringBuilder();
            foreach (char c in name)
            {
                if (unnecessaryChars.Contains(c))
                {
                    sb.Append(' ');
                } else
                {
                    sb.Append(c);
                }
            }
            return new Regex("[ ]{2,}", RegexOptions.None).Replace(sb.ToString(), " ");
        }

        /// <summary>
        /// Returns the time text, such as "10:15:30 PM", that follows a "Word, Word N, N" prefix.
        /// PM is tried before AM, and an empty string means the file doesn't look autosaved.
        /// </summary>
        public static string IsFromAutoSave(string fileName)
        {
            Regex pmRegex = new Regex("[a-zA-Z]+,\\s[a-zA-Z]+\\s[0-9]+,\\s[0-9]+\\s([0-9]+:[0-9]+:[0-9]+\\sPM)");
            Match pmMatch = pmRegex.Match(fileName);
            if (pmMatch.Success)
            {
                return pmMatch.Groups[1].Value;
            }
            Regex amRegex = new Regex("[a-zA-Z]+,\\s[a-zA-Z]+\\s[0-9]+,\\s[0-9]+\\s([0-9]+:[0-9]+:[0-9]+\\sAM)");
            Match amMatch = amRegex.Match(fileName);
            if (amMatch.Success)
            {
                return amMatch.Groups[1].Value;
            }
            return "";
        }

        /// <summary>
        /// Maps each recent tuple to its cleaned autosave name. It is cleared and refilled by every
        /// GetRecentFilesForSuggestion call.
        /// </summary>
        private static Dictionary<Tuple<string, string, string>, string> dictOfFilesFromAutosave = new Dictionary<Tuple<string, string, string>, string>();
        private static HashSet<char> unnecessaryChars = new HashSet<char>()
        {
            '_',',','!','@','#','$','%','^','&','*','(',')','€','£','•','¥','-','+','=',
            '/','\\','?','>','<','"','\'',';',':','.','±','~','`','}','{','[',']','–','|'
          };

        public class RecentProjectModel
        {
            public string Url { get; set; }
            public string Name { get; set; }
            public string FullPath { get; set; }

            public RecentProjectModel() { }
            public RecentProjectModel(Tuple<string, string, string> tuple)
            {
                Url = tuple.Item1;
                Name = tuple.Item2;
                FullPath = tuple.Item3;
            }
        }
        /// <summary>
        /// Flag bag for one open-project conversation. A reset swaps in a new instance, so every
        /// field returns to false or null.
        /// </summary>
        public class OpenProjectModelClass
        {
            public bool OpenProjectShortcutCall;
            public bool EmptyRecentList;
            public bool RejectConfirmation;
            public bool NotFirstProjectNameParameterResolving;
            public bool SelectSampleFromDesambiguisationList;

            public RecentProjectModel SelectedRecentFile;
        }
        public class ShowProjectStatusModelClass
        {
            public bool EmptyRecentList;
            public bool RejectConfirmation;
            public bool IsSetProjectNameParamAsAskEachTime;
            public bool SelectSampleFromDesambiguisationList;
            public bool NotFirstProjectNameParameterResolving;
            public bool UserSetValidProjectNameAsInputInTextField;
            public bool NotFirstProposeToGetNormalStatus;
            public bool FailWhenGettingSimpleStatus;
            public bool AlreadyGotSmallStatus;

            public string SmallProjectStatus;
            public string NormalProjectStatus;
            public RecentProjectModel SelectedRecentFile;
        }
        public enum SiriShortcuts
        {
            OpenProject,
            ShowProjectStatus
        }
    }
}
