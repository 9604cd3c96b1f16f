using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;

namespace PrinoZa
{
    /// <summary>
    /// Common functions for interfacing with sorting, searching and error checking of cloud storage.
    /// </summary>
    public class CloudUtils
    {
        #region Enums
        public enum CloudStorage
        {
            Box,
            Dropbox,
            OneDrive,
            GoogleDrive,
            SharePoint,
            BaseCamp,
            Drive365,
            ProjectOnline
        }

        public enum FileExtensions
        {
            All,
            Mp,
            JustMpp,
            Xml
        }

        public enum ColumnHeaders
        {
            Name,
            DateModified
        }

        public enum SortingLogic
        {
            NameAsc,
            DateDesc,
            DateAsc,
            NameDesc
        }
        #endregion

        /// <summary>
        /// The file-name blacklist includes '.', so any name with an extension fails validation
        /// unless originalName also contains '.'.
        /// </summary>
        private static string invalidInFileNames = new String(Path.GetInvalidFileNameChars()) + ".'°^!§$%&/()=?´`+*#,;:";
        /// <summary>
        /// Folder names allow '.', unlike file names. The only dot check is Box's reserved "." and
        /// "..".
        /// </summary>
        private static string invalidInFolderNames = new String(Path.GetInvalidPathChars()) + "'°^!§$%&/()=?´`+*#,;:";

        #region Static utilities
        /// <summary>
        /// Sorts a given Cloud Item list by folder type, then by the new sorting logic.
        /// </summary>
        /// <param name="originalContent">Original content.</param>
        /// <param name="newSort">New sort.</param>
        public static void ApplySort(ref List<CloudItem> originalContent, SortingLogic newSort)
        {
            IEnumerable<CloudItem> folderItems = originalContent.Where(item => item.isFolder);
            // Except is a set difference using CloudItem's default equality, and it also removes
            // duplicates. A list holding the same file item twice comes back with that item only
            // once.
            IEnumerable<CloudItem> fileItems = originalContent.Except(folderItems);

            // Any value outside the four SortingLogic members matches no case. The
            // folders-then-files grouping is still applied, but each group keeps its original
            // order.
            switch (newSort)
            {
                case SortingLogic.NameAsc:
                    // OrderBy on string uses the current culture's comparison, not ordinal. The
                    // order can therefore differ from the ordinal matching used by
                    // GetNameDuplicateItem.
                    folderItems = folderItems.OrderBy(i => i.Name);
                    fileItems = fileItems.OrderBy(i => i.Name);
                    break;
                case SortingLogic.DateDesc:
                    folderItems = folderItems.OrderByDescending(i => i.lastEditedDate);
                    fileItems = fileItems.OrderByDescending(i => i.lastEditedDate);
                    break;
                case SortingLogic.NameDesc:
                    folderItems = folderItems.OrderByDescending(i => i.Name);
                    fileItems = fileItems.OrderByDescending(i => i.Name);
                    break;
                case SortingLogic.DateAsc:
                    folderItems = folderItems.OrderBy(i => i.lastEditedDate);
                    fileItems = fileItems.OrderBy(i => i.lastEditedDate);
                    break;
            }

            // A new list is assigned to the ref parameter, so the caller's variable points at it
            // afterwards. Any other reference to the old list keeps the old order.
            originalContent = new List<CloudItem>();
            // Folders always come before files, whatever the sort. The name and date orders apply
            // only within each group.
            originalContent.AddRange(folderItems);
            originalContent.AddRange(fileItems);
        }

        /// <summary>
        /// Returns the new Sorting logic given the new header to use as the sorting basis and the sorting logic currently active.
        /// If the new sorting logic matches the current sorting logic, a toggled version is returned.
        /// For example NameAsc -> NameDesc, DateAsc -> DateDesc ...
        /// </summary>
        /// <returns>The new sorting logic.</returns>
        /// <param name="oldLogic">Old logic.</param>
        /// <param name="clickedHeader">Clicked header.</param>
        public static SortingLogic GetNewSortingLogic(SortingLogic oldLogic, ColumnHeaders clickedHeader)
        {
            switch (clickedHeader)
            {
                case ColumnHeaders.Name:
                    // Switching from a date sort to Name always starts ascending, and the previous
                    // direction is ignored.
                    if (GetHeaderFromSortingLogic(oldLogic) == ColumnHeaders.DateModified)
                    {
                        //If the new sorting logic is targetting another sorting key, 
                        //do not consider the order this time and reset to default sorting.
                        return SortingLogic.NameAsc;
                    }
                    break;
                case ColumnHeaders.DateModified:
                    // Switching from a name sort to DateModified always starts newest first
                    // (DateDesc), not ascending.
                    if (GetHeaderFromSortingLogic(oldLogic) == ColumnHeaders.Name)
                    {
                        //If the new sorting logic is targetting another sorting key, 
                        //do not consider the order this time and reset to default sorting.
                        return SortingLogic.DateDesc;
                    }
                    break;
            }

            // This is reached only when the clicked header matches the current sort key, so only
            // the direction flips. For example, DateDesc with DateModified clicked gives DateAsc.
            return GetSortingLogicToggle(oldLogic);
        }

        /// <summary>
        /// Returns the default sorting logic for a given cloud storage type.
        /// </summary>
        /// <returns>The cloud default sorting logic.</returns>
        /// <param name="cloud">Cloud.</param>
        public static SortingLogic GetCloudDefaultSortingLogic(CloudStorage cloud)
        {
            switch (cloud)
            {
                case CloudStorage.GoogleDrive:
                case CloudStorage.BaseCamp:
                case CloudStorage.Drive365:
                    return SortingLogic.DateDesc;
                case CloudStorage.Dropbox:
                    return SortingLogic.DateAsc;
                case CloudStorage.Box:
                case CloudStorage.ProjectOnline:
                // Box, ProjectOnline and any unlisted type, including OneDrive and SharePoint,
                // default to NameAsc.
                default:
                    return SortingLogic.NameAsc;
            }
        }

        /// <summary>
        /// Gets the sorting logic from key and direction.
        /// Only supports Cloud items sorting for Name or Date by default as it is the only ones supported by Velvario Server.
        /// </summary>
        /// <returns>The sorting logic from key and direction.</returns>
        /// <param name="key">Key.</param>
        /// <param name="ascending">If set to <c>true</c> ascending.</param>
        public static SortingLogic GetSortingLogicFromKeyAndDirection(string key, bool ascending)
        {
            // Any key other than "name", in any casing, falls through to a date sort. A null key
            // throws before the comparison.
            if (key.ToLowerInvariant() == "name")
            {
                return ascending ? SortingLogic.NameAsc : SortingLogic.NameDesc;
            }
            else
            {
                return ascending ? SortingLogic.DateAsc : SortingLogic.DateDesc;
            }
        }

        /// <summary>
        /// Gets the column header using which the sorting logic is based on.
        /// </summary>
        /// <returns>The header from sorting logic.</returns>
        /// <param name="slog">Slog.</param>
        private static ColumnHeaders GetHeaderFromSortingLogic(SortingLogic slog)
        {
            switch (slog)
            {
                case SortingLogic.NameAsc:
                case SortingLogic.NameDesc:
                    return ColumnHeaders.Name;
                case SortingLogic.DateDesc:
                case SortingLogic.DateAsc:
                    return ColumnHeaders.DateModified;
                default:
                    // This is reachable only for an undefined enum value, because every
                    // SortingLogic member is listed above.
                    throw new Exception("Header could not be identified for the given sorting logic!");
            }
        }

        /// <summary>
        /// Gets the toggle value for the current sorting logic
        /// Example: NameAsc -> NameDesc, DateAsc -> DateDesc ...
        /// </summary>
        /// <returns>The sorting logic toggle.</returns>
        /// <param name="slog">Slog.</param>
        private static SortingLogic GetSortingLogicToggle(SortingLogic slog)
        {
            switch (slog)
            {
                case SortingLogic.NameAsc:
                    return SortingLogic.NameDesc;
                case SortingLogic.NameDesc:
                    return SortingLogic.NameAsc;
                case SortingLogic.DateAsc:
                    return SortingLogic.DateDesc;
                case SortingLogic.DateDesc:
                    return SortingLogic.DateAsc;
                default:
                    throw new Exception("Sorting logic toggle could not be identified for the given sorting logic!");
            }
        }

        /// <summary>
        /// Returns a LinkedList containing indexes of the list items containing the @param searchFragment string.
        /// The indexes can be reversed using the @param reverse flag.
        /// </summary>
        /// <returns>The search matching indexes.</returns>
        /// <param name="originalContent">Original content.</param>
        /// <param name="searchFragment">Search fragment.</param>
        /// <param name="reverse">If set to <c>true</c> reverse.</param>
        public static LinkedList<int> GetSearchMatchingIndexes(List<CloudItem> originalContent, string searchFragment, bool reverse = false)
        {
            var foundIndexes = new LinkedList<int>();

            // The index counts every element, including skipped null items, so each result stays a
            // valid index into originalContent.
            int i = 0;
            foreach (CloudItem item in originalContent)
            {
                // An item is skipped when it is null or has a null Name. With an empty
                // searchFragment, every item with a name matches, since IndexOf returns 0.
                if (item != null && (item.Name?.IndexOf(searchFragment, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    if (reverse)
                    {
                        // AddFirst while walking forward gives descending indexes. For example,
                        // matches at 1, 4 and 7 produce 7, 4, 1.
                        foundIndexes.AddFirst(i);
                    }
                    else
                    {
                        foundIndexes.AddLast(i);
                    }
                }
                i++;
            }

            return foundIndexes;
        }

        /// <summary>
        /// Gets the extensions we need to withhold from and return
        /// depending on the load mode/dashboard config or subproject mode.
        /// </summary>
        /// <returns>The extensions.</returns>
        /// <param name="saveMode">If set to <c>true</c> save mode.</param>
        /// <param name="dashboardConfigMode">Dashboard config mode.</param>
        /// <param name="dashboardSubprojectMode">Dashboard subproject mode picks only .mpp and .mpx formats.</param>
        public static string[] GetExtensions(bool saveMode, bool dashboardConfigMode = false, bool dashboardSubprojectMode = false)
        {
            if (saveMode)
            {
                // In save mode the dashboardSubprojectMode flag is ignored. Saving offers only
                // .xml (dashboard config) or .mpp.
                return GetExtensions(dashboardConfigMode ? FileExtensions.Xml : FileExtensions.JustMpp);
            }
            else
            {
                // Load mode - could be any extension if loading projects from cloud
                if (dashboardSubprojectMode)
                {
                    return GetExtensions(FileExtensions.Mp);
                }
                else if (dashboardConfigMode)
                {
                    return GetExtensions(FileExtensions.Xml);
                }

                // from Everything else
                return GetExtensions(FileExtensions.All);
            }
        }

        /// <summary>
        /// Gets the extension strings against a given FileExtension enum.
        /// </summary>
        /// <returns>The extensions.</returns>
        /// <param name="ext">Extensions.</param>
        public static string[] GetExtensions(CloudUtils.FileExtensions ext)
        {
            switch (ext)
            {
                case FileExtensions.All:
                    // A new array is returned on every call, so callers can modify it without
                    // affecting later calls.
                    return new string[]
                    {
                        ".mpp", ".mpx",
                        ".xml",
                        ".xlsx", ".xls",
                        ".csv"
                    };
                case FileExtensions.Mp:
                    return new string[] { ".mpp", ".mpx" };
                case FileExtensions.JustMpp:
                    return new string[] { ".mpp" };
                case FileExtensions.Xml:
                    return new string[] { ".xml" };
            }

            // This fallback is reached only for an undefined FileExtensions value.
            return new string[] { ".mpp" };
        }

        /// <summary>
        /// Gets the save extension character.
        /// </summary>
        /// <returns>The save extension.</returns>
        /// <param name="dashboardConfigMode">Dashboard config mode.</param>
        public static string GetSaveExtension(bool dashboardConfigMode = false)
        {
            return dashboardConfigMode ? ".xml" : ".mpp";
        }

        /// <summary>
        /// Gets the name duplicate item if there is one.
        /// Used to check if the target location already has a file/folder with the same name during save, import, export
        /// etc operations.
        /// </summary>
        /// <returns>The name duplicate item.</returns>
        /// <param name="name">Name.</param>
        /// <param name="currentLevelContents">Current level contents.</param>
        /// <param name="isFolder">If set to <c>true</c> is folder.</param>
        /// <param name="caseSensitive">If set to <c>true</c> controls if we need to use case sensitive search to match files.
        ///In drive platforms this flag is false default.
        ///In Box and local filesystems this flag is also set to true to match file names case sensitively.</param>
        public static CloudItem GetNameDuplicateItem(string name, List<CloudItem> currentLevelContents, bool isFolder, bool caseSensitive = false)
        {
            // This returns the first match in list order, or null when the list is empty or
            // nothing matches.
            foreach (CloudItem item in currentLevelContents)
            {
                // Only items of the same kind count as clashes: a folder and a file with the same
                // name do not conflict. An item with a null Name throws here.
                if (item.isFolder == isFolder && item.Name.Equals(name, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Validates a given string that it doesn't contain any characters that are deemed to be
        /// invalid by the framework.
        /// Used to match actions against target files.
        /// </summary>
        /// <returns><c>true</c>, if file name was validated, <c>false</c> otherwise.</returns>
        /// <param name="name">Name.</param>
        public static bool ValidateFileName(string name, out string invalidChars, string originalName = null)
        {
            invalidChars = string.Empty;
            StringBuilder invalidCharsString = new StringBuilder(invalidChars);

            // An empty name contains no characters and so passes. A null name throws.
            foreach (char c in name)
            {
                string ch = c.ToString();
                // Each character is matched on its own. A character in the blacklist is reported
                // once per occurrence, so "a//b" gives "/ /".
                if (invalidInFileNames.Contains(ch))
                {
                    // We want to prevent errors coming from the original name file.
                    if (originalName == null || !originalName.Contains(ch))
                    {
                        // The reported characters are separated by single spaces, for example "?
                        // *". An empty result means the name is valid.
                        if (invalidCharsString.ToString() != string.Empty) invalidCharsString.Append(" ");

                        invalidCharsString.Append(ch);
                    }
                }
            }
            invalidChars = invalidCharsString.ToString();

            return invalidChars.Equals(string.Empty);
        }

        /// <summary>
        /// Validates a given string that it doesn't contain any characters that are deemed to be invalid 
        /// by the framework or are reserved words supported by the Cloud service.
        /// Used to match actions against target folders.
        /// </summary>
        /// <returns><c>true</c>, if folder name was validated, <c>false</c> otherwise.</returns>
        /// <param name="name">Name.</param>
        /// <param name="consumer">CloudStorageConsumer.</param>
        /// <param name="invalidChars">String to be appended in case of invalid characters (if any).</param>
        /// <param name="reservedName">Flag to mark if reserved names like '.', '..' are encountered.</param>
        /// <param name="originalName">If it's a rename operation give it a valid name (not-null) to prevent false alerts.</param>
        public static bool ValidateFolderName(string name, CloudStorageConsumer consumer,
            out string invalidChars,
            out bool reservedName,
            string originalName = null)
        {
            reservedName = false;
            invalidChars = string.Empty;
            StringBuilder invalidCharsString = new StringBuilder(invalidChars);

            if (consumer is BoxConsumer)
            {
                // These are reserved names only when consumer is a BoxConsumer. The check is
                // exact, so " ." or "..." fall through to the character check.
                if (name.Equals(".") || name.Equals(".."))
                {
                    reservedName = true;
                    // This returns before the character scan, so invalidChars stays empty and
                    // reservedName is the only signal.
                    return false;
                }
            }

            foreach (char c in name)
            {
                string ch = c.ToString();
                if (invalidInFolderNames.Contains(ch))
                {
                    // We want to prevent errors coming from the original name file.
                    if (originalName == null || !originalName.Contains(ch))
                    {
                        if (invalidCharsString.ToString() != string.Empty) invalidCharsString.Append(" ");

                        invalidCharsString.Append(ch);
                    }
                }
            }
            invalidChars = invalidCharsString.ToString();

            return invalidChars.Equals(string.Empty);
        }

        /// <summary>
        /// Returns the last edited date from DateTime string.
        /// </summary>
        /// <param name="lastEdited">Last edited.</param>
        internal static DateTime GetLastEditedDate(string lastEdited)
        {
            var date = DateTime.MinValue;
            // The TryParse result is ignored. On failure or null input the out parameter is set to
            // DateTime.MinValue, which sorts as the oldest date. Parsing uses the current culture.
            DateTime.TryParse(lastEdited, out date);
            return date;
        }

        /// <summary>
        /// Gets the cloud storage type from cloud name.
        /// Basically the reverse transform of CloudStorageType.GetDescriptionFromType(CloudStorage cloud).
        /// </summary>
        /// <returns>The cloud storage type from cloud name.</returns>
        /// <param name="cloudName">Cloud name.</param>
        public static CloudStorage GetCloudStorageTypeFromCloudName(string cloudName)
        {
            // Names are matched case-insensitively but without trimming spaces. An unknown name
            // throws, and a null name throws before the switch.
            switch (cloudName.ToLowerInvariant())
            {
                case "dropbox":
                    return CloudStorage.Dropbox;
                case "box":
                    return CloudStorage.Box;
                case "googledrive":
                    return CloudStorage.GoogleDrive;
                case "onedrive":
                // Both OneDrive variants map to the same type, so this conversion cannot be
                // reversed for "onedrive(business)".
                case "onedrive(business)":
                    return CloudStorage.OneDrive;
                case "sharepoint":
                    return CloudStorage.SharePoint;
                case "projectonline":
                    return CloudStorage.ProjectOnline;
                case "drive365":
                    return CloudStorage.Drive365;
                case "basecamp":
                    return CloudStorage.BaseCamp;
                default:
                    throw new Exception("Invalid cloud storage name!");
            }
        }

        #endregion
    }
}
