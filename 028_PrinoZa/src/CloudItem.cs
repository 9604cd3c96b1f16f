/*
 * Describes one file or folder from a cloud storage consumer, returned by its listing, metadata
 * and save calls and passed to its rename and delete calls.
 */
using System;
using System.IO;

namespace PrinoZa
{
    public class CloudItem
    {
        /**** CLOUD ITEM ****/
        public String cloudConsumer;
        public String Name;
        /// <summary>
        /// May come back null from metadata; GetDocument(CloudItem) then copies the caller's path
        /// in.
        /// </summary>
        public String FullPath;
        public String Id;
        public String UniqueId;
        public bool isFolder;

        public bool isTaskList;
        public string fileVersion;
        public string lastEditor;
        public string lastEdited;
        public DateTime lastEditedDate = DateTime.MinValue;

        public Stream stream;
        public bool isTemplate;

        public bool isDivisionFolder;
    }
}
