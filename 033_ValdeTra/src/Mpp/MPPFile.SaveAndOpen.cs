/*
 * Builds projects from an embedded template, writes them to MPP or XML, and reopens every produced
 * stream to check it before handing it out. On an MPP save, Save(format, out) calls SaveMPP, which
 * runs SetProjectData to rebuild each document of the compound filesystem fs from the in-memory
 * model and then writes fs to the stream. CheckExportedMppStream then reopens those bytes through
 * OpenMPP, decrypting when a password applies, and Compare checks counts and the totals of task 0
 * against this instance. XML goes out through ExportToXML and comes back through OpenXML. The Get
 * and Set pairs translate between root documents such as Update, UAct, AI_SR, TSMtd, ProjectGoals
 * and the HA_ streams and the model's properties, and each save stage wraps its failures in
 * MPXException with its own key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Velvario.EnhancedCalendar.SharedModels.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;
using ValdeTra.src.mpp;
using ValdeTra.src.support.BubbleView;
using ValdeTra.src.support.TaskStatusMethod;
using ValdeTra.src.support.Tracking;
using ValdeTra.support.AiStatusReport;
using ValdeTra.src.support.Collections;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.support.Compressor;
using ValdeTra.support.RestrictProjectEditing;
using ValdeTra.support.UserActivity;

namespace ValdeTra.Mpp
{
#pragma warning disable SA1600 // ElementsMustBeDocumented
    public partial class MPPFile
    {
        /// <summary>
        /// Chains to the parameterless constructor, then turns this instance into a copy of the
        /// embedded template project; the flags decide what is kept or adjusted afterwards.
        /// </summary>
        public MPPFile(Lang lang, bool setDefaults = false, MPPFile global = null, bool leaveSummary = false, bool setOptions = false)
            : this()
        {
            // SetDefaults runs before the template is parsed, with the optional global file passed
            // through.
            if (setDefaults)
            {
                this.SetDefaults(lang, global);
            }

            XDocument config = LoadXmlFromResource("Save.xml");
            // The EN section of Save.xml is used whatever lang is; lang only sets Lang and the
            // date pattern below.
            string lang_ = "EN";
            XElement node = this.getElement(config.Root, lang_);
            XElement data = this.getElement(node, "Project");
            // The Project element holds the template file as base64 text, decoded by GetNodeData
            // into the stream that process parses.
            MemoryStream doc = new MemoryStream(this.GetNodeData(data));
            this.Lang = lang;

            this.process(doc);
            // A project made from the template starts today at the default start time, not on the template's own start.
            this.ProjectHeader.StartDate = ValdeTra.src.util.DateUtil.AddDefaultStartOrEndTimeOfDay(this, System.DateTime.Today, false);

            this.DatePattern = new MPPDatePattern(lang);

            // File name and Project both take the header's ProjectTab value, the same assignment
            // OpenMPP makes after reopening a file.
            this.mFileName = this.Project = this.ProjectHeader.ProjectTab;
            // The template's tasks are dropped unless setDefaults or leaveSummary asks to keep
            // them, so a plain new MPPFile(lang) starts with an empty task list; OpenXML builds on
            // such a file before importing.
            if (!setDefaults && !leaveSummary)
            {
                this.AllTasks.Clear();
            }

            // With setOptions, StartDate and SavedStartDate become DateTime.Today with no time of
            // day, overriding the default start time set above.
            if (setOptions)
            {
                this.DefaultSettings.DefaultTaskType = MPPTaskTypeEnum.FIXED_DURATION;
                this.DefaultSettings.DefaultTaskMode = MPPTaskModeEnum.AUTO_SCHEDULED;
                this.ProjectHeader.StartDate = this.ProjectHeader.SavedStartDate = System.DateTime.Today;
            }
        }

        /// <summary>
        /// Writes fs as it stands; unlike SaveMPP it runs no SetProjectData first and reopens
        /// nothing. Format is matched case-sensitively, and any value other than MPP or XML writes
        /// nothing.
        /// </summary>
        public void Export(Stream stream, string format)
        {
            if (format == "MPP")
            {
                this.fs.writeFilesystem(stream);
            }

            if (format == "XML")
            {
                this.ExportToXML(stream);
            }
        }

        /// <summary>
        /// Verifies a produced MPP stream by reopening it and comparing it with this instance. A
        /// zero-length stream fails at once; otherwise OpenMPP (kException_SAVE_OPEN) or Compare
        /// (kException_SAVE_COMPARE) may throw. On success a seekable stream is left at position 0
        /// so the caller can copy it from the start.
        /// </summary>
        public void CheckExportedMppStream(Stream stream, string password = null)
        {
            if (stream.Length == 0L)
            {
                throw new System.Exception("The generated file is empty.");
            }

            if (stream.CanSeek)
            {
                stream.Seek(0L, SeekOrigin.Begin);
            }

            MPPFile mpp2 = this.OpenMPP(stream, password);
            if (mpp2 == null)
            {
                throw new System.Exception("The generated file is invalid.");
            }

            this.Compare(this, mpp2);

            if (stream.CanSeek)
            {
                stream.Seek(0L, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Saves into the caller's stream after checking the output once more: XML is reimported
        /// through OpenXML and compared, and every other format goes through
        /// CheckExportedMppStream. Example: format "csv" matches no case in Save(format, out), so
        /// the buffer is empty and CheckExportedMppStream throws "The generated file is empty.".
        /// </summary>
        public void Save(Stream stream, string format)
        {
            try
            {
                string contentType;
                using (var memoryStream = this.Save(format, out contentType))
                {
                    // XML is matched ignoring case here, and the password is passed on only when
                    // format equals MPP ignoring case.
                    if (string.Equals(format, "XML", System.StringComparison.OrdinalIgnoreCase))
                    {
                        this.Compare(this, this.OpenXML(memoryStream));
                        // Rewinding after the reimport makes CopyTo start from the first byte.
                        memoryStream.Seek(0L, SeekOrigin.Begin);
                    }
                    else
                        this.CheckExportedMppStream(memoryStream, string.Equals(format, "MPP", System.StringComparison.OrdinalIgnoreCase) ? this.PasswordProtection : null);

                    // Only bytes that passed the check reach the caller's stream, which is flushed
                    // but left open.
                    memoryStream.CopyTo(stream);
                    stream.Flush();
                }
            }
            catch (System.Exception ex)
            {
                // Every failure is reported through Tracking.TrackError and rethrown with throw;,
                // keeping the original exception and stack trace.
                Tracking.TrackError(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Writes the project as MPP. A template kept in memory only has no stream to write to.
        /// </summary>
        public void Save(Stream stream)
        {
            if (stream != null)
                Save(stream, "MPP");
        }

        /// <summary>
        /// Returns a new MemoryStream holding the project in the given format, matched
        /// case-insensitively, together with its MIME type; the caller owns and disposes the
        /// stream. An unrecognised format yields an empty stream and an empty contentType.
        /// </summary>
        public MemoryStream Save(string format, out string contentType)
        {
            MemoryStream stream = new MemoryStream();
            contentType = "";

            switch (format.ToLowerInvariant())
            {
                case "mpp":
                    // Encryption needs both the static MppEncryption hook and a non-empty
                    // PasswordProtection; with either missing the file is written in plain form
                    // through SaveMPP.
                    bool usePassword = (MPPFile.MppEncryption != null) && !string.IsNullOrEmpty(this.PasswordProtection);

                    if (usePassword)
                    {
                        MppEncryption.SaveEncryptedMpp(this, this.PasswordProtection, stream);
                    }
                    else
                    {
                        this.SaveMPP(stream);
                    }

                    contentType = "application/vnd.ms-project";

                    // The same condition decides whether the check decrypts, so an encrypted file
                    // is reopened with the password it was written with.
                    this.CheckExportedMppStream(stream, (usePassword) ? this.PasswordProtection : null);

                    break;
                case "xml":
                    this.SaveXML(stream);
                    contentType = "application/xml";
                    break;
            }

            // Rewinding lets callers read from the first byte whichever branch ran.
            stream.Seek(0L, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Rebuilds every document in fs from the model, then serializes fs to the stream. Errors
        /// become kException_SAVE_PROCESS while building and kException_SAVE_POIFS while writing,
        /// so the key tells which step failed.
        /// </summary>
        public void SaveMPP(Stream stream)
        {
            try
            {
                this.SetProjectData();
            }
            catch (System.Exception innerException)
            {
                throw new MPXException("kException_SAVE_PROCESS", innerException);
            }

            try
            {
                this.fs.writeFilesystem(stream);
                // A seekable stream is rewound so the check that follows can read it again.
                if (stream.CanSeek)
                {
                    stream.Seek(0L, SeekOrigin.Begin);
                }
            }
            catch (System.Exception innerException)
            {
                throw new MPXException("kException_SAVE_POIFS", innerException);
            }
        }

        /// <summary>
        /// Reads a stream back into a fresh MPPFile with this file's Lang. When MppEncryption is
        /// set and a password is given, a decrypted stream is parsed and disposed afterwards;
        /// otherwise the raw stream is parsed. Any failure while parsing is wrapped as
        /// kException_SAVE_OPEN.
        /// </summary>
        private MPPFile OpenMPP(Stream stream, string password = null)
        {
            MPPFile mpp = new MPPFile();
            stream.Seek(0L, SeekOrigin.Begin);

            try
            {
                mpp.Lang = this.Lang;
                if ((MPPFile.MppEncryption != null) && !string.IsNullOrEmpty(password))
                {
                    using (Stream decrypted = MppEncryption.Decrypt(stream, password))
                    {
                        mpp.process(decrypted);
                    }
                }
                else
                {
                    mpp.process(stream);
                }

                // These two steps mirror the constructor, so the reopened file gets a date pattern
                // and name like a freshly created one.
                mpp.DatePattern = new MPPDatePattern(mpp.Lang);
                mpp.mFileName = (mpp.Project = mpp.ProjectHeader.ProjectTab);
            }
            catch (System.Exception innerException)
            {
                throw new MPXException("kException_SAVE_OPEN", innerException);
            }

            return mpp;
        }

        private void SaveXML(Stream stream)
        {
            try
            {
                this.ExportToXML(stream);
            }
            catch (System.Exception innerException)
            {
                throw new MPXException("kException_SAVE_XML", innerException);
            }
        }

        /// <summary>
        /// Builds an empty file from the template with the same Lang (tasks cleared by the
        /// constructor) and imports the XML into it; import errors become kException_SAVE_OPEN.
        /// </summary>
        private MPPFile OpenXML(Stream stream)
        {
            MPPFile mpp = new MPPFile(this.Lang);
            stream.Seek(0L, SeekOrigin.Begin);

            try
            {
                mpp.ImportFromXML(stream);
            }
            catch (System.Exception innerException)
            {
                throw new MPXException("kException_SAVE_OPEN", innerException);
            }

            return mpp;
        }

        /// <summary>
        /// Compares an original with its reread copy, skipping when either is null or a subproject.
        /// Task counts excluding subproject tasks and resource counts must match, then the tasks
        /// with unique ID 0 must have equal Duration and Work MppValue. Any exception inside,
        /// including the two thrown here, is wrapped again, so callers always see
        /// kException_SAVE_COMPARE outermost.
        /// </summary>
        private void Compare(MPPFile mpp1, MPPFile mpp2)
        {
            if ((mpp1 == null) || (mpp2 == null) || mpp1.IsSubProject || mpp2.IsSubProject)
            {
                return;
            }

            try
            {
                // Example: 10 tasks of which 2 are subproject tasks count as 8; a reread copy
                // counting 7 fails with COUNT.
                if ((mpp1.AllTasks.Where(t => !((Task)t).IsSubprojectTask).Count() != mpp2.AllTasks.Where(t => !((Task)t).IsSubprojectTask).Count()) || (mpp1.AllResources.Count != mpp2.AllResources.Count))
                {
                    throw new MPXException("kException_SAVE_COMPARE", new System.Exception("COUNT"));
                }

                Task task1 = mpp1.getTaskByUniqueID(0);
                Task task2 = mpp2.getTaskByUniqueID(0);

                if ((task1.Duration.MppValue != task2.Duration.MppValue) || (task1.Work.MppValue != task2.Work.MppValue))
                {
                    throw new MPXException("kException_SAVE_COMPARE", new System.Exception("DATA"));
                }
            }
            catch (System.Exception innerException)
            {
                throw new MPXException("kException_SAVE_COMPARE", innerException);
            }
        }

        /// <summary>
        /// Embedded resources are named "ValdeTra.src.xml." plus the file name; the three loaders
        /// differ only in what they return.
        /// </summary>
        internal static XDocument LoadXmlFromResource(string name)
        {
            var assembly = typeof(MPPFile).GetTypeInfo().Assembly;
            var xd = XDocument.Load(assembly.GetManifestResourceStream("ValdeTra.src.xml." + name));

            return xd;
        }

        /// <summary>
        /// Reads the whole resource with a single Read call into an array sized by the stream
        /// length; the resource stream is not disposed here.
        /// </summary>
        internal byte[] LoadResourceData(string name)
        {
            var assembly = typeof(MPPFile).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("ValdeTra.src.xml." + name);
            var data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);

            return data;
        }

        /// <summary>
        /// Returns the open resource stream; disposing it is left to the caller.
        /// </summary>
        internal Stream LoadResourceStream(string name)
        {
            var assembly = typeof(MPPFile).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("ValdeTra.src.xml." + name);

            return stream;
        }

        /// <summary>
        /// Descendants searches at every depth, so the first element with that name anywhere under
        /// currentRoot is returned, or null when there is none.
        /// </summary>
        private XElement getElement(XElement currentRoot, string node)
        {
            IEnumerable<XElement> elements = this.getElements(currentRoot, node);
            return elements.Count() > 0 ? elements.First() : null;
        }

        private IEnumerable<XElement> getElements(XElement currentRoot, string node)
        {
            return currentRoot.Descendants(XName.Get(node));
        }

        /// <summary>
        /// Refills Items from the Items element of the EN section of Save.xml. Every element under
        /// Items, at any depth, acts as a group, and each of its descendants becomes an entry keyed
        /// by the group's element name, an underscore and the entry's name attribute, with its
        /// base64 text decoded as the value. Example: group element A holding an element with
        /// name="B" gives key "A_B".
        /// </summary>
        internal void LoadItems()
        {
            this.Items.Clear();

            XDocument config = LoadXmlFromResource("Save.xml");
            string lang = "EN";
            XElement node = this.getElement(config.Root, lang);

            XElement items = this.getElement(node, "Items");
            foreach (XElement item in items.Descendants())
            {
                foreach (XElement it in item.Descendants())
                {
                    // Each descendant must carry a name attribute, otherwise Attribute returns
                    // null and .Value throws.
                    this.Items.Add(item.Name?.ToString() + "_" + it.Attribute(XName.Get("name")).Value, this.GetNodeData(it));
                }
            }
        }

        /// <summary>
        /// Allocates exactly the document's Size and reads only when it is non-zero, so an empty
        /// document yields an empty array.
        /// </summary>
        internal byte[] GetDocumentEntryData(DocumentEntry node)
        {
            POIFSDocument doc = ((DocumentNode)node).Document;
            byte[] buffer = new byte[doc.Size];
            if (buffer.Length != 0) doc.read(buffer, 0);
            return buffer;
        }

        /// <summary>
        /// Rewinds when possible and reads Length bytes in one Read call; the stream must support
        /// Length.
        /// </summary>
        internal byte[] GetDocumentData(Stream doc)
        {
            if (doc.CanSeek) doc.Seek(0L, SeekOrigin.Begin);
            byte[] buffer = new byte[doc.Length];
            if (buffer.Length != 0) doc.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        internal byte[] GetNodeData(XElement xnode)
        {
            // The element text must be valid base64, otherwise Convert.FromBase64String throws
            // FormatException.
            return System.Convert.FromBase64String(xnode.Value);
        }

        /// <summary>
        /// Writes the whole model into fs before it is serialized. ResetFS and LoadItems run before
        /// any writer; root-level documents come next, then the 114 and 214 tables, then ECF and
        /// the resource ID reset.
        /// </summary>
        internal void SetProjectData()
        {
            this.ResetFS();
            this.LoadItems();

            this.SetViewAndFilterName();

            this.SetSummaryInformation();
            this.SetDocumentSummaryInformation();
            this.SetUpdate();
            this.SetUserActivityHistory();
            this.SetAiStatusReportHistory();
            this.SetProjectTaskStatusMethod();
            this.SetProjectGoalsList();
            this.SetBubbleViewData();
            this.SetProjectRestrictionData();
            this.SetReportsDefinition();
            this.SetEnhancedCalendarDefinition();
            // SetLastEditUsername rebuilds Props14 before SetEncryptionDescriptorData reads and
            // extends it, so the order of these two calls decides the final Props14 layout.
            this.SetLastEditUsername();
            this.SetEncryptionDescriptorData();

            this.SetCalendars114();
            this.SetTasks114();
            this.SetResources114();
            this.SetAssignments114();
            this.SetOutlineCode114();
            this.SetProps114();
            this.SetOutlineProps114();
            this.SetBoardColumn114();
            this.SetSprint114();
            this.SetDrawing214();
            this.SetEdl214();
            this.SetConstraints214();
            this.SetViews214();
            this.SetTable214();
            this.SetProps214();

            // ECF, when present, receives the file only after all tables are written.
            if (this.ECF != null) this.ECF.GetData(this);
            this.ResetResourceIDs();

            // In this branch CVba is cleared with block 2, which ClearPoifsDirectory maps to the
            // 214 table as it does any block other than 0 and 1.
            if (this.EncryptionDescriptor != null)
            {
                // clean up the created projects metadata in CCommandBar directory
                DirectoryEntry generatedCmdDocument = (this.fs.Root.getEntry("   214") as DirectoryEntry).getEntry("CCommandBar") as DirectoryEntry;
                // Only the single document 2a400000_ffffffff is removed from CCommandBar under the
                // 214 table; other entries there stay.
                this.fs.remove(generatedCmdDocument.getEntry("2a400000_ffffffff") as DocumentNode);

                // clean up CVba directory in the generated project
                this.ClearPoifsDirectory(2, "", "CVba");
            }
        }

        /// <summary>
        /// Picks the view saved as default: with no active view, or with Report Designer, Risk View
        /// or a custom view active, the localized Gantt Chart view from Views is used; otherwise
        /// the active view itself. The filter name is kept only for English files and task views
        /// that have a filter, else it is empty.
        /// </summary>
        private void SetViewAndFilterName()
        {
            // isEN compares the two-letter language of the application culture with EN after
            // upper-casing it.
            this.isEN = this.Lang.ApplicationCulture.TwoLetterISOLanguageName.ToUpperInvariant() == "EN";

            string viewName = this.Lang.ValueForKey("kView_Gantt_Chart");
            ViewData defaultReportView = this.Views[viewName];
            if (this.ActiveViewData != null)
            {
                if (this.ActiveViewData.EnglishName == "Report Designer")
                {
                    this.defaultView = defaultReportView;
                }
                else
                {
                    this.defaultView = (!this.ActiveViewData.IsCustom && this.ActiveViewData.EnglishName != "Risk View") ? this.ActiveViewData : defaultReportView;
                }
            }
            else
            {
                this.defaultView = defaultReportView;
            }

            this.DefaultViewName = Lang.GetDefaultViewName(this.defaultView);
            this.DefaultFilterName = this.isEN ? (this.defaultView.Filter != null && this.defaultView.ItemsType == ViewTypeEnum.TASK ? this.defaultView.Filter.Name : "") : "";
        }

        /// <summary>
        /// block 0 starts at the root, 1 at the 114 table and any other value at the 214 table; an
        /// empty parent means the directory sits directly under that start.
        /// </summary>
        private void ClearPoifsDirectory(int block, string parent, string directoryName)
        {
            string tableName = block == 1 ? "   114" : "   214";
            string directory = directoryName;
            DirectoryEntry node = block == 0 ? this.fs.Root : (DirectoryEntry)this.fs.Root.getEntry(tableName);
            if (parent != string.Empty)
            {
                node = (DirectoryEntry)node.getEntry(parent);
            }

            DirectoryEntry dir = (DirectoryEntry)node.getEntry(directory);
            this.ClearPoifsDirectory(dir);
        }

        /// <summary>
        /// Removes every document under the directory, recursing into subdirectories; the directory
        /// entries themselves are left in place.
        /// </summary>
        private void ClearPoifsDirectory(DirectoryEntry directory)
        {
            var children = directory.Entries;
            while (children.MoveNext())
            {
                Entry child = children.Current as Entry;
                if (child is DocumentEntry)
                {
                    this.fs.remove(child as DocumentNode);
                }
                else if (child is DirectoryEntry)
                {
                    this.ClearPoifsDirectory(child as DirectoryEntry);
                }
            }
        }

        /// <summary>
        /// Gives each child resource its parent's ID as both ID and UniqueID; nothing changes for a
        /// subproject.
        /// </summary>
        internal void ResetResourcesIds()
        {
            if (!this.IsSubProject)
            {
                foreach (Resource r in this.GetAllResources())
                {
                    foreach (Resource child in r.Children)
                        child.ID = child.UniqueID = r.ID;
                }
            }
        }

        /// <summary>
        /// Numbers and prunes relations through GetAllRelations, then lets each remaining relation
        /// write its own data.
        /// </summary>
        internal void SetConstraints214()
        {
            MPPRelationList rs = this.GetAllRelations();
            foreach (MPPRelation r in rs) r.SetData();
        }

        /// <summary>
        /// Collects every predecessor relation in AllTasks order, attaching it to its task and this
        /// file. Relations whose parent or related task IsNull are removed and not returned; kept
        /// ones get consecutive UniqueIDs from 0. Example: predecessors P1, P2, P3 with P2's
        /// RelTask null give P1 = 0 and P3 = 1.
        /// </summary>
        public MPPRelationList GetAllRelations()
        {
            MPPRelationList rs = new MPPRelationList();
            int index = 0;

            foreach (Task t in this.AllTasks)
            {
                // The loop runs over a copied list, so any change Remove makes to Predecessors
                // does not affect the iteration.
                foreach (MPPRelation r in t.Predecessors.ToList())
                {
                    r.ParentTask = t;
                    r.UniqueID = index;
                    r.ParentFile = this;
                    if (r.ParentTask.IsNull || r.RelTask.IsNull)
                    {
                        r.Remove();
                    }
                    else
                    {
                        rs.add(r);
                        index++;
                    }
                }
            }

            return rs;
        }

        /// <summary>
        /// Syncs risk management from the master file before outline codes are written;
        /// VisibleParent must be non-null, while a null RiskManagement is skipped.
        /// </summary>
        internal void SetOutlineCode114()
        {
            if (this.Outline_Code != null)
            {
                this.VisibleParent.RiskManagement?.SetFromMaster(this);

                this.Outline_Code.SetData(this);
            }
        }

        internal void SetOutlineProps114()
        {
            if (this.Outline_Code != null) this.Outline_Code.SetPropsData();
        }

        /// <summary>
        /// Rewrites the Props document of the given 114 directory so the record with id 71303169
        /// carries the names of custom fields that have one. Each record is a 12-byte header whose
        /// first int is the body length and second int the id, followed by the body; the record
        /// count is the short at offset 12 of the 16-byte header. The first pass measures the new
        /// size, the second copies records and rebuilds the matching one.
        /// </summary>
        internal void SetTasksOrResourceProps114(string directory, SortedList customFields)
        {
            byte[] oldData = this.GetDocumentEntry(1, directory, "Props");

            // newLength starts as the old length and becomes the new length. headerSize is the
            // 16-byte header, recordHeaderSize is the 12-byte record header, keptTailSize is the
            // tail of the matching record that is kept, and namesSize is the byte size of the names.
            int newLength = oldData.Length;
            int headerSize = 16;
            int scanOffset = headerSize;
            int recordHeaderSize = 12;
            int keptTailSize = 0;
            SortedList names = new SortedList();
            int namesSize = 0;

            int recordCount = MPPUtility.getShort(oldData, 12);
            for (int index1 = 0; index1 < recordCount; ++index1)
            {
                int bodyLength = MPPUtility.getInt(oldData, scanOffset);
                int recordId = MPPUtility.getInt(oldData, scanOffset + 4);
                scanOffset += recordHeaderSize;
                // For the matching record the new body is 12 bytes, 8 per name and the UTF-16
                // names with terminators, then the old body minus its first 12 bytes, so the
                // document grows by namesSize plus 8 per name.
                if (recordId == 71303169)
                {
                    newLength -= bodyLength;
                    newLength += 12;
                    int tailStart = scanOffset + 12;
                    keptTailSize = (scanOffset + bodyLength) - tailStart;
                    newLength += keptTailSize;
                    foreach (KeyValuePair<object, object> keyValuePair in customFields)
                    {
                        if (!string.IsNullOrEmpty(((CustomField)keyValuePair.Value).Name))
                        {
                            names.Add(keyValuePair.Key, ((CustomField)keyValuePair.Value).Name);
                            // Each name takes two bytes per character plus a two-byte terminator;
                            // fields with null or empty names are skipped.
                            namesSize += (((CustomField)keyValuePair.Value).Name.Length + 1) * 2;
                        }
                    }

                    newLength += namesSize;
                    newLength += names.Count * 8;
                }

                scanOffset += bodyLength;
            }

            // Example: names Ab and Cde give namesSize 6 + 8 = 14 and 16 bytes of entries, so
            // newData is 30 bytes longer than oldData.
            byte[] newData = new byte[newLength];

            int writeOffset = 0;
            int readOffset = 0;
            MPPUtility.SetBytes(newData, writeOffset, oldData, readOffset, headerSize);
            // Both leading ints of the header are grown by the same delta, newLength minus the old
            // length.
            MPPUtility.IntAdd(newData, 0, newLength - oldData.Length);
            MPPUtility.IntAdd(newData, 4, newLength - oldData.Length);
            readOffset += headerSize;
            writeOffset += headerSize;
            for (int index1 = 0; index1 < recordCount; ++index1)
            {
                int bodyLength = MPPUtility.getInt(oldData, readOffset);
                int recordId = MPPUtility.getInt(oldData, readOffset + 4);
                if (recordId == 71303169)
                {
                    // The new body length overwrites the old one; the id and the third header int
                    // are copied unchanged.
                    MPPUtility.setInt(newData, writeOffset, 12 + (8 * names.Count) + namesSize + keptTailSize);
                    readOffset += 4;
                    writeOffset += 4;
                    MPPUtility.SetBytes(newData, writeOffset, oldData, readOffset, recordHeaderSize - 4);
                    readOffset += recordHeaderSize - 4;
                    writeOffset += recordHeaderSize - 4;
                    // The body starts with two equal ints giving 8 plus the entry and name bytes,
                    // then the name count; the old body's first 12 bytes are skipped on the read
                    // side.
                    MPPUtility.setInt(newData, writeOffset, 8 + (8 * names.Count) + namesSize);
                    writeOffset += 4;
                    MPPUtility.setInt(newData, writeOffset, 8 + (8 * names.Count) + namesSize);
                    writeOffset += 4;
                    readOffset += 8;
                    MPPUtility.setInt(newData, writeOffset, names.Count);
                    readOffset += 4;
                    writeOffset += 4;
                    int entryIndex = 0;
                    // nameOffset tracks each name's position counted from the body start, while
                    // nameWriteOffset is its absolute place in newData after the entry table.
                    int nameOffset = 12 + (names.Count * 8);
                    int nameWriteOffset = writeOffset + (names.Count * 8);
                    foreach (KeyValuePair<object, object> keyValuePair in names)
                    {
                        // Each entry is a key, whose high half is one of two fixed values chosen
                        // by whether directory is TBkndTask and whose low half is the low 16 bits
                        // of the field key, followed by nameOffset minus 4. Example: with Ab and
                        // Cde, nameOffset starts at 12 + 16 = 28, so the entries store 24 and then
                        // 30.
                        int fieldKey = ((directory.Equals("TBkndTask") ? 2880 : 3136) << 16) | ((int)keyValuePair.Key & 65535);
                        MPPUtility.setInt(newData, writeOffset + (entryIndex * 8), fieldKey);
                        MPPUtility.setInt(newData, writeOffset + (entryIndex * 8) + 4, nameOffset - 4);
                        MPPUtility.setUnicode(newData, nameWriteOffset, (string)keyValuePair.Value);
                        // + binds tighter than <<, so this adds (length + 1) * 2, the same byte
                        // size counted into namesSize.
                        nameOffset += ((string)keyValuePair.Value).Length + 1 << 1;
                        nameWriteOffset += ((string)keyValuePair.Value).Length + 1 << 1;
                        ++entryIndex;
                    }

                    // After the names, the kept tail of the old body is copied unchanged.
                    writeOffset = nameWriteOffset;
                    MPPUtility.SetBytes(newData, writeOffset, oldData, readOffset, keptTailSize);
                    readOffset += keptTailSize;
                    writeOffset += keptTailSize;
                }
                else
                {
                    // Other records are copied byte for byte, header then body.
                    MPPUtility.SetBytes(newData, writeOffset, oldData, readOffset, recordHeaderSize);
                    readOffset += recordHeaderSize;
                    writeOffset += recordHeaderSize;
                    MPPUtility.SetBytes(newData, writeOffset, oldData, readOffset, bodyLength);
                    readOffset += bodyLength;
                    writeOffset += bodyLength;
                }
            }

            this.SetDocumentEntry(1, directory, "Props", newData);
        }

        /// <summary>
        /// Writes tasks in ascending UniqueID order, then builds TaskVar from that same ordered
        /// list and writes it.
        /// </summary>
        internal void SetTasks114()
        {
            List<Task> ts = System.Linq.Enumerable.Cast<Task>(this.AllTasks).OrderBy(t => t.UniqueID).ToList();
            foreach (Task t in ts)
            {
                t.SetData();
            }

            TaskVar tv = new TaskVar(ts);
            tv.SetData();
        }

        /// <summary>
        /// reprocessResourceData runs before any resource writes its data; resources are then
        /// written in ascending UniqueID order.
        /// </summary>
        internal void SetResources114()
        {
            this.reprocessResourceData();
            foreach (Resource r in this.AllResources.OrderBy(x => ((Resource)x).UniqueID).ToList())
            {
                r.SetData();
            }
        }

        /// <summary>
        /// Renumbers assignments on every save in AllResourceAssignments order: the counter is
        /// incremented before use, so the first gets 1048577 and the second 1048578.
        /// </summary>
        internal void SetAssignments114()
        {
            int index = 1048576;
            foreach (ResourceAssignment a in this.AllResourceAssignments)
            {
                a.AssignmentUniqueID = index = index + 1;
                a.SetData();
            }
        }

        /// <summary>
        /// Reads the OLE SummaryInformation property-set stream at the root, lets
        /// SummaryInformation update it from ProjectHeader through ref, which allows it to replace
        /// the array, and writes the result back.
        /// </summary>
        internal void SetSummaryInformation()
        {
            byte[] item = this.GetDocumentEntry(0, "", "\u0005SummaryInformation");

            SummaryInformation.SetData(ref item, this.ProjectHeader);

            this.SetDocumentEntry(0, "", "\u0005SummaryInformation", item);
        }

        /// <summary>
        /// Same read, update and write cycle for the DocumentSummaryInformation stream.
        /// </summary>
        internal void SetDocumentSummaryInformation()
        {
            byte[] item = this.GetDocumentEntry(0, "", "\u0005DocumentSummaryInformation");

            DocumentSummaryInformation.SetData(ref item, this.ProjectHeader);

            this.SetDocumentEntry(0, "", "\u0005DocumentSummaryInformation", item);
        }

        /// <summary>
        /// Fills the editable fields only when the collection is empty: 94 first, then the field
        /// type of each column of the localized Gantt Chart view's table. If the view or table
        /// cannot be read, it keeps 94 and any fields added before the failure.
        /// </summary>
        internal void SetTaskUpdateEditableTaskFieldsBasedOnGanttChartTable()
        {
            if (!this.TaskUpdateEditableTaskFields.Any())
            {
                this.TaskUpdateEditableTaskFields.Add(94);

                try
                {
                    string defaultViewName = this.Lang.ValueForKey("kView_Gantt_Chart");
                    ViewData currentView = this.Views[defaultViewName];

                    foreach (Column column in currentView.Table.Columns)
                    {
                        this.TaskUpdateEditableTaskFields.Add(column.FieldType);
                    }
                }
                catch
                {
                    // Ignore if the Gantt chart view or its table cannot be read
                }
            }
        }

        /// <summary>
        /// Writes the Update document as an int count followed by one int per field, so n fields
        /// take 4 + 4n bytes, 16 for three fields. With a null collection no Update document is
        /// created.
        /// </summary>
        internal void SetUpdate()
        {
            if (this.TaskUpdateEditableTaskFields == null) return;

            int count = this.TaskUpdateEditableTaskFields.Count;
            int fileLength = (count * 4) + 4;
            byte[] updateVolatileFields = new byte[fileLength];

            int offset = 0;
            MPPUtility.setInt(updateVolatileFields, offset, count);
            offset += 4;

            foreach (var item in this.TaskUpdateEditableTaskFields)
            {
                MPPUtility.setInt(updateVolatileFields, offset, item);
                offset += 4;
            }

            this.fs.Root.createDocument("Update", new MemoryStream(updateVolatileFields));
        }

        /// <summary>
        /// Reads the layout SetUpdate writes: a count, then that many ints, each read into the same
        /// 4-byte buffer. The collection is created if null and cleared first, so it holds only the
        /// fields from this stream.
        /// </summary>
        internal void GetUpdate(Stream stream)
        {
            if (this.TaskUpdateEditableTaskFields == null) this.TaskUpdateEditableTaskFields = new HashSet<int>();
            this.TaskUpdateEditableTaskFields.Clear();
            byte[] updateVolatileFields = new byte[4];

            stream.Read(updateVolatileFields, 0, updateVolatileFields.Length);
            int fields = MPPUtility.getInt(updateVolatileFields);
            for (int i = 0; i < fields; i++)
            {
                stream.Read(updateVolatileFields, 0, updateVolatileFields.Length);
                int field = MPPUtility.getInt(updateVolatileFields);
                this.TaskUpdateEditableTaskFields.Add(field);
            }
        }

        /// <summary>
        /// Writes two documents, UAct from the history without new activities and UAct20 with
        /// everything; with no entries neither is created.
        /// </summary>
        internal void SetUserActivityHistory()
        {
            if (!this.UserActivityHistory.HasEntries())
            {
                return;
            }

            this.fs.Root.createDocument("UAct", this.UserActivityHistory.ToMemoryStreamNoNewActivities());
            this.fs.Root.createDocument("UAct20", this.UserActivityHistory.ToMemoryStream());
        }

        internal void GetUserActivityHistory(Stream stream)
        {
            this.UserActivityHistory = UserActivityHistory.Build(this, stream);
        }

        internal void SetAiStatusReportHistory()
        {
            // Skipped when there is no history or no report; the memory stream is disposed as soon
            // as createDocument returns.
            if (this.AiStatusReportHistory == null || !this.AiStatusReportHistory.HasReports()) return;

            using (var memoryStream = this.AiStatusReportHistory.ToMemoryStream())
            {
                this.fs.Root.createDocument("AI_SR", memoryStream);
            }
        }

        internal void GetAiStatusReportHistory(Stream stream)
        {
            this.AiStatusReportHistory = AiStatusReportHistory.Build(stream);
        }

        /// <summary>
        /// Written on every save, so ProjectTaskStatusMethod must not be null; the same holds for
        /// ProjectGoalsList below.
        /// </summary>
        internal void SetProjectTaskStatusMethod()
        {
            this.fs.Root.createDocument("TSMtd", this.ProjectTaskStatusMethod.ToMemoryStream());
        }

        internal void GetProjectTaskStatusMethod(Stream stream)
        {
            this.ProjectTaskStatusMethod = TaskStatusMethod.Build(stream);
        }

        internal void SetProjectGoalsList()
        {
            this.fs.Root.createDocument("ProjectGoals", this.ProjectGoalsList.ToMemoryStream());
        }

        internal void GetProjectGoalsList(Stream stream)
        {
            this.ProjectGoalsList = ProjectGoals.Build(this, stream);
        }

        internal void SetReportsDefinition()
        {
            // Only a non-empty VisualReports is written, as the compressed HA_Reports document.
            if (this.VisualReports == null || this.VisualReports.Count == 0) return;

            ReportsMppData reportsMppData = ReportsMppData.Build(this.VisualReports);

            using (Stream compressedStream = reportsMppData.ToCompressedStream())
            {
                this.fs.Root.createDocument("HA_Reports", compressedStream);
            }
        }

        internal void GetReportsDefinition(Stream compressedStream)
        {
            ReportsMppData mppData = ReportsMppData.BuildFromCompressedStream(compressedStream);

            // A null result from the compressed data leaves VisualReports as it was.
            if (mppData == null) return;

            this.VisualReports = ReportsCollection.Build(mppData);
        }

        /// <summary>
        /// Always writes HA_EnhancedCalendarView from EnhancedCalendarDefinition in compressed
        /// form.
        /// </summary>
        internal void SetEnhancedCalendarDefinition()
        {
            using (Stream compressedStream = EnhancedCalendarCompressingUtils.ToCompressedStream(this.EnhancedCalendarDefinition))
            {
                this.fs.Root.createDocument("HA_EnhancedCalendarView", compressedStream);
            }
        }

        internal void GetEnhancedCalendarDefinition(Stream compressedStream)
        {
            EnhancedCalendarDefinition definition = EnhancedCalendarCompressingUtils.BuildFromCompressedStream(compressedStream);

            // A null definition from the stream keeps the current EnhancedCalendarDefinition.
            if (definition == null) return;

            this.EnhancedCalendarDefinition = definition;
        }

        /// <summary>
        /// Serializes BubbleViewData to JSON with TypeNameHandling.Auto, which adds $type where the
        /// actual type differs from the declared one, compresses the text and stores it as
        /// HA_BubbleViewData; nothing is written when it is null.
        /// </summary>
        internal void SetBubbleViewData()
        {
            if (this.BubbleViewData != null)
            {
                BubbleViewData b = this.BubbleViewData;
                using (var data = new MemoryStream(StringCompressor.CompressString(JsonConvert.SerializeObject(b, new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto
                }))))
                {
                    this.fs.Root.createDocument("HA_BubbleViewData", data);
                }
            }
        }

        /// <summary>
        /// Reads the whole stream, decompresses the JSON and deserializes it with the same
        /// TypeNameHandling.Auto. Every $type in the JSON is checked first; if any fails the check,
        /// or any step throws, BubbleViewData becomes a new empty instance instead.
        /// </summary>
        internal void GetBubbleViewData(Stream s)
        {
            try
            {
                byte[] data = new byte[s.Length];
                s.Read(data, 0, (int)s.Length);
                string json = StringCompressor.DecompressString(data);
                if (!HasOnlyBubbleViewTypeNames(JToken.Parse(json)))
                {
                    this.BubbleViewData = new BubbleViewData();
                    return;
                }

                BubbleViewData bubbleView = JsonConvert.DeserializeObject<BubbleViewData>(json, new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto
                });
                this.BubbleViewData = bubbleView;
            }
            catch (System.Exception)
            {
                this.BubbleViewData = new BubbleViewData();
            }
        }

        /// <summary>
        /// Accepts a token only if every $type property is a string of a type name, a comma and an
        /// assembly name, where the assembly's simple name equals that of BubbleViewData's assembly
        /// and the type, with all its generic arguments, resolves inside it. A non-container token
        /// has no properties and passes.
        /// </summary>
        private static bool HasOnlyBubbleViewTypeNames(JToken token)
        {
            Assembly assembly = typeof(BubbleViewData).GetTypeInfo().Assembly;
            JContainer container = token as JContainer;
            if (container == null) return true;

            foreach (JProperty property in container.DescendantsAndSelf().OfType<JProperty>())
            {
                if (property.Name != "$type") continue;

                string value = property.Value.Type == JTokenType.String ? (string)property.Value : null;
                if (value == null) return false;

                // The split is the first comma at bracket depth 0, so commas inside generic
                // arguments are passed over. Example: "Ns.Box`1[[Ns.Item, Lib]], Lib" splits into
                // "Ns.Box`1[[Ns.Item, Lib]]" and "Lib".
                int depth = 0;
                int split = -1;
                for (int i = 0; i < value.Length && split < 0; i++)
                {
                    if (value[i] == '[') depth++;
                    else if (value[i] == ']') depth--;
                    else if (value[i] == ',' && depth == 0) split = i;
                }

                // A value with no such comma, and so no assembly part, is rejected.
                if (split < 0) return false;

                string typeName = value.Substring(0, split).Trim();
                string assemblyName = value.Substring(split + 1).Trim();
                if (new AssemblyName(assemblyName).Name != assembly.GetName().Name) return false;

                System.Type type = assembly.GetType(typeName, false);
                if (type == null || !IsBubbleViewAssemblyType(type, assembly)) return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the type and, recursively, each of its generic type arguments are defined
        /// in the given assembly.
        /// </summary>
        private static bool IsBubbleViewAssemblyType(System.Type type, Assembly assembly)
        {
            return type.GetTypeInfo().Assembly == assembly
                && type.GenericTypeArguments.All(a => IsBubbleViewAssemblyType(a, assembly));
        }

        internal void SetProjectRestrictionData()
        {
            // HA_PRestriction is written only when the restriction manager reports data.
            if (this.RestrictionManager.HasData)
            {
                this.fs.Root.createDocument("HA_PRestriction", this.RestrictionManager.ToMemoryStream());
            }
        }

        internal void GetProjectRestrictionData(Stream stream)
        {
            this.RestrictionManager = ProjectRestrictionManager.Build(this, stream);
        }

        /// <summary>
        /// Rebuilds Props14 as its first 0x1C6 + 4 bytes followed by a 12-byte header and the
        /// UTF-16 name from GetSystemUsername; everything after those bytes in the old document is
        /// dropped. Example: a 5-character name gives 454 + 12 + 10 = 476 bytes. If Props14 holds
        /// fewer than 458 bytes the copy throws and the document stays as it was.
        /// </summary>
        private void SetLastEditUsername()
        {
            try
            {
                string username = GetSystemUsername.Invoke();

                DocumentNode props14Node = (DocumentNode)this.fs.Root.getEntry("Props14");
                POIFSDocument props14Document = props14Node.Document;
                byte[] data = new byte[props14Document.Size];

                if (data.Length != 0)
                {
                    // read props14 document
                    props14Document.read(data, 0);

                    int size = 0x1C6;

                    byte[] pmixProps = new byte[size + 12 + (username.Length * 2)];
                    System.Buffer.BlockCopy(data, 0x00, pmixProps, 0x00, size + 0x04);

                    // The header is a fixed tag int, then the name's byte length, and the name
                    // itself starts at offset 0x1D2.
                    MPPUtility.setInt(pmixProps, size + 0x04, 0x3540000B);
                    MPPUtility.setInt(pmixProps, size + 0x08, username.Length * 2);
                    MPPUtility.setUnicodeString(pmixProps, size + 0x0C, username, username.Length * 2);

                    using (MemoryStream stream = new MemoryStream())
                    {
                        stream.Write(pmixProps, 0, pmixProps.Length);
                        stream.Seek(0, SeekOrigin.Begin);
                        props14Document.SetData(props14Document.Name, stream);
                    }
                }
            }
            catch (System.Exception)
            {
                // Do nothing, because we don't want project save to be blocked if there an error in this operation
            }
        }

        /// <summary>
        /// Inserts the encryption descriptor into Props14 as one more record. The record is a
        /// 12-byte header (payload length, fixed tag, zero) plus the payload, padded with one zero
        /// byte to an even size, and goes right after the first sizeProp + 4 bytes. Example: a
        /// 7-byte payload packs into 20 bytes, and both leading ints of Props14 grow by 20.
        /// </summary>
        private void SetEncryptionDescriptorData()
        {
            if (this.EncryptionDescriptor == null)
            {
                return;
            }

            DocumentNode props14Node = (DocumentNode)this.fs.Root.getEntry("Props14");
            POIFSDocument props14Document = props14Node.Document;
            byte[] data = new byte[props14Document.Size];

            if (data.Length == 0)
            {
                return;
            }

            // read props14 document
            props14Document.read(data, 0);
            // sizeProp is read before the leading ints are increased, so the insertion point is
            // based on the old value.
            int sizeProp = MPPUtility.getInt(data, 0);

            MPPUtility.ShortAdd(data, 12, 1);
            data[218] = 1;

            byte[] encDescrProps = this.EncryptionDescriptor.GetData();
            byte[] packEncDescrProps = null;

            if (encDescrProps.Length % 2 != 0)
            {
                packEncDescrProps = new byte[12 + encDescrProps.Length + 1];
            }
            else
            {
                packEncDescrProps = new byte[12 + encDescrProps.Length];
            }

            MPPUtility.setInt(packEncDescrProps, 0x00, encDescrProps.Length);
            MPPUtility.setInt(packEncDescrProps, 0x04, 0x35400004);
            MPPUtility.setInt(packEncDescrProps, 0x08, 0);

            System.Buffer.BlockCopy(encDescrProps, 0, packEncDescrProps, (0x0C), encDescrProps.Length);

            byte[] newProps14Data = new byte[data.Length + packEncDescrProps.Length];
            MPPUtility.IntAdd(data, 0x00, packEncDescrProps.Length);
            MPPUtility.IntAdd(data, 0x04, packEncDescrProps.Length);

            System.Buffer.BlockCopy(data, 0x00, newProps14Data, 0x00, 4 + sizeProp);
            System.Buffer.BlockCopy(packEncDescrProps, 0x00, newProps14Data, 4 + sizeProp, packEncDescrProps.Length);
            // The bytes after the insertion point shift by the record length, so newProps14Data is
            // exactly data.Length plus the packed length.
            System.Buffer.BlockCopy(data, 4 + sizeProp, newProps14Data, 4 + sizeProp + packEncDescrProps.Length, data.Length - sizeProp - 4);

            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(newProps14Data, 0, newProps14Data.Length);
                stream.Seek(0, SeekOrigin.Begin);
                props14Document.SetData(props14Document.Name, stream);
            }
        }
    }
}
#pragma warning restore SA1600 // ElementsMustBeDocumented
