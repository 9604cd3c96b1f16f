using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValdeTra.Mpp
{

    using System;


    /// <summary>
    /// This class represents a task relation as found in an MPP file. 
    /// It is a subclass of a relation.
    /// </summary>
    public class MPPRelation
    {
        /// <summary>
        /// The type of the relation
        /// </summary>
        private RelationEnum m_type;

        /// <summary>
        /// The lag of the relation
        /// </summary>
        private MPPDuration m_duration;

        /// <summary>
        /// The file the relation belongs to
        /// </summary>
        private MPPFile m_file;

        /// <summary>
        /// The related task
        /// </summary>
        private Task m_task;

        /// <summary>
        /// The region of the relation
        /// </summary>
        private object m_region;

        /// <summary>
        /// The task owning this relation
        /// </summary>
        public Task ParentTask;

        /// <summary>
        /// The unique id of the relation
        /// </summary>
        public int UniqueID;

        /// <summary>
        /// Gets method for RelationRegion 
        /// </summary>
        /// <returns> RelationRegion  </returns>
        /// <summary>
        /// Sets method for RelationRegion 
        /// </summary>
        /// <param name="val"> region value </param>
        public virtual object RelRegion
        {
            get
            {
                return m_region;
            }
            set
            {
                m_region = value;
            }
        }


        /// <summary>
        /// Gets method for relation type 
        /// </summary>
        /// <returns> type of the relation </returns>
        /// <summary>
        /// Sets method for relation type 
        /// </summary>
        /// <param name="val">type of the relation </param>
        public virtual RelationEnum Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }


        /// <summary>
        /// Gets method for duration 
        /// </summary>
        /// <returns> duration of the relation </returns>
        /// <summary>
        /// Sets method for duration 
        /// </summary>
        /// <param name="val">duration of the relation </param>
        public virtual MPPDuration Duration
        {
            get
            {
                return m_duration;
            }
            set
            {
                m_duration = value;
            }
        }


        /// <summary>
        /// Gets method for relation Parent's File 
        /// </summary>
        /// <returns> parent's file </returns>
        /// <summary>
        /// Sets method for relation Parent's File 
        /// </summary>
        /// <param name="val"> parent's file</param>
        internal virtual MPPFile ParentFile
        {

            get
            {
                return m_file;
            }

            set
            {
                m_file = value;
            }


        }

        /// <summary>
        /// Gets method for relation Task 
        /// </summary>
        /// <returns> task </returns>
        /// <summary>
        /// Sets method for relation Task 
        /// </summary>
        /// <param name="val"> task</param>
        public virtual Task RelTask
        {

            get
            {
                return m_task;
            }

            set
            {
                m_task = value;
            }

        }

        /// <summary>
        /// Gets method for relation type as a long String i.e (Finish-to-Start, Start-to-Start, ...) 
        /// </summary>
        public virtual string LongTypeString
        {
            get
            {
                // Any Type other than the three named cases, including values outside the enum,
                // falls through to "Finish-to-Finish". A new enum member needs a case here and in
                // TypeString.
                switch (Type)
                {
                    case RelationEnum.FINISH_START:
                        return "Finish-to-Start";
                    case RelationEnum.START_START:
                        return "Start-to-Start";
                    case RelationEnum.START_FINISH:
                        return "Start-to-Finish";
                    default:
                        return "Finish-to-Finish";
                }
            }
        }

        /// <summary>
        /// Gets method for relation type as an abbreviate String i.e (FS, SF, FF, SS) 
        /// </summary>
        /// <returns> String containing type as shortened  form  </returns>
        public virtual string TypeString
        {
            get
            {
                // This must stay in step with the string constructor, which recognises "SS", "FF"
                // and "SF" and treats anything else as FINISH_START. The "FS" written here is
                // therefore read back through the default, not through a case.
                switch (Type)
                {
                    case RelationEnum.FINISH_START:
                        return "FS";
                    case RelationEnum.START_START:
                        return "SS";
                    case RelationEnum.START_FINISH:
                        return "SF";
                    default:
                        return "FF";
                }
            }
        }

        /// <summary>
        /// Gets method for the complete string of the relation (duration and type) 
        /// </summary>
        /// <returns> String containing duration and type </returns>
        internal string FullTypeString
        {
            get
            {
                // Unlike GetRelationType, this always includes the type, even for finish-to-start
                // with zero lag. A "+" is added only for a positive lag; for a negative lag no
                // sign is added here, so any minus must come from the duration text. With zero lag
                // a start-to-start relation gives just "SS". Duration must not be null.
                var str = TypeString;
                if (m_duration.Duration != 0)
                {
                    if (m_duration.Duration > 0)
                    {
                        str += "+";
                    }
                    str += m_duration.ToString(1);
                }
                return str;
            }
        }

        /// <summary>
        /// Gets method for the complete string of the relation (duration and type) 
        /// </summary>
        /// <returns> String containing duration and type </returns>
        private string GetRelationType(Lang lang)
        {
            // This follows the same rules as the parameterless overload below. Only the duration
            // text differs, being formatted for the given language.
            var str = "";
            if (m_duration.Duration != 0)
            {
                str += TypeString;
            }
            else
            {
                if (m_type != RelationEnum.FINISH_START)
                {
                    str += TypeString;
                }
            }
            if (m_duration.Duration != 0)
            {
                if (m_duration.Duration > 0)
                {
                    str += "+";
                }
                str += m_duration.ToString(lang);
            }
            return str;
        }

        /// <summary>
        /// Gets method for the complete string of the relation (duration and type) 
        /// </summary>
        /// <returns> String containing duration and type </returns>
        private string GetRelationType()
        {
            // Finish-to-start with zero lag writes nothing at all, so a relation to task 5 prints
            // as "5", which the string constructor reads back as finish-to-start. Any nonzero lag
            // forces the type to be written, for example "5FS+" followed by the lag text.
            var str = "";
            if (m_duration.Duration != 0)
            {
                str += TypeString;
            }
            else
            {
                if (m_type != RelationEnum.FINISH_START)
                {
                    str += TypeString;
                }
            }
            if (m_duration.Duration != 0)
            {
                if (m_duration.Duration > 0)
                {
                    str += "+";
                }
                str += m_duration.ToString();
            }
            return str;
        }

        /// <summary>
        /// Compares two object with the specified comparer to determine which is greater than the other.
        /// <param name="x"> POJO of the type Relation</param>
        /// <param name="y"> POJO of the type Relation</param>
        /// <return>Int meaning the following:
        /// if x is null and y is not null then -1 
        /// if x is not null and y is null then 1 
        /// if x is null and y is null then 0  
        /// else x is not null and y is not null then  
        /// return MPP.Compare( x,y) where x and y are the appropriate types
        /// </return>
        /// </summary>
        internal static int Compare(RelationTypeEnum _RelType, object x, object y)
        {
            // The as casts turn non-relation arguments into null, so two non-relations compare
            // equal.
            var o1 = x as MPPRelation;
            var o2 = y as MPPRelation;
            if (o1 == null && o2 != null)
                return -1;
            else if (o1 != null && o2 == null)
                return 1;
            else if (o1 == null && o2 == null)
                return 0;
            else
            {
                var iRetVal = 0;

                // Only RelationTypeEnum.ID is handled; every other type leaves the result at 0, so
                // all such relations compare equal. For ID, relations are ordered by the related
                // task's visible id, then by lag value. Both sides need a non-null RelTask and
                // Duration.
                switch (_RelType)
                {
                    case RelationTypeEnum.ID:
                        // compare ids
                        iRetVal = MPPTypes.Compare(o1.RelTask.VisibleID, o2.RelTask.VisibleID);
                        if (iRetVal == 0)
                            iRetVal = MPPTypes.Compare(o1.Duration.Duration, o2.Duration.Duration);
                        break;
                }
                return iRetVal;
            }
        }

        /// <summary>
        /// This returns an empty string when no task is resolved. A non-empty external project path
        /// is put before the id, followed by a backslash. Unlike the overload below there is no
        /// default case, so a type other than ID, UNIQUEID or WBS gives the path and relation type
        /// with no task identifier.
        /// </summary>
        internal string ToString(RelationTypeEnum _RelType, Lang _lang)
        {
            if (m_task == null)
                return "";
            var strBldr = new StringBuilder();
            if (m_task.ExternalProjectPath != null && m_task.ExternalProjectPath != string.Empty)
            {
                strBldr.Append(m_task.ExternalProjectPath);
                strBldr.Append("\\");
            }
            switch (_RelType)
            {
                case RelationTypeEnum.ID:
                    strBldr.Append(m_task.VisibleID);
                    break;

                case RelationTypeEnum.UNIQUEID:
                    strBldr.Append(m_task.UniqueID);
                    break;

                case RelationTypeEnum.WBS:
                    strBldr.Append(m_task.WBS);
                    break;
            }

            strBldr.Append(GetRelationType(_lang));
            return strBldr.ToString();
        }

        /// <summary>Outputs the Relation in the string format in term of given type or by default ID 
        /// <param name="val">type of representation to be used </param>
        /// <returns> String representation of this task </returns>
        /// </summary>
        internal string ToString(RelationTypeEnum _RelType)
        {
            if (m_task == null)
                return "";
            var strBldr = new StringBuilder();
            if (m_task.ExternalProjectPath != null && m_task.ExternalProjectPath != string.Empty)
            {
                strBldr.Append(m_task.ExternalProjectPath);
                strBldr.Append("\\");
            }
            switch (_RelType)
            {
                case RelationTypeEnum.ID:
                    strBldr.Append(m_task.VisibleID);
                    break;

                case RelationTypeEnum.UNIQUEID:
                    strBldr.Append(m_task.UniqueID);
                    break;

                case RelationTypeEnum.WBS:
                    strBldr.Append(m_task.WBS);
                    break;
                // Any type other than ID, UNIQUEID or WBS falls back to the task's ID.
                default:
                    strBldr.Append(m_task.ID);
                    break;
            }

            strBldr.Append(GetRelationType());
            return strBldr.ToString();
        }

        /// <summary>
        /// Initialize a new relation of type FINISH_START. 
        /// </summary>
        public MPPRelation(MPPFile _file)
        {
            // The relation starts as finish-to-start with no related task and zero lag. The string
            // forms therefore come out empty until RelTask is set.
            m_file = _file;
            m_task = null;
            m_type = RelationEnum.FINISH_START;
            m_duration = new MPPDuration(m_file, 0, 0);
        }


        /// <summary>
        /// Initialize a new relation from its string representation (e.g. 5SS+2d)
        /// </summary>
        internal MPPRelation(MPPFile _file, string _relation, Dictionary<int, int> taskIdMapping = null)
        {
            m_file = _file;
            m_type = RelationEnum.FINISH_START;
            // Turning "-" into "+-" lets one split on "+" handle both signs. "5SS-2d" becomes
            // "5SS+-2d" and splits into "5SS" and "-2d", keeping the minus with the lag. Only the
            // first two pieces are used.
            _relation = _relation.Replace("-", "+-");
            var aRelation = _relation.Split("+".ToCharArray());
            // The type is taken from the last two characters only when the first piece is longer
            // than two, so "SS" alone or a two-digit id such as "12" yields no type. The text is
            // upper-cased, so "5ss" reads as start-to-start. In "123" the last two characters hold
            // neither F nor S, so nothing is stripped and task 123 is used with the default type.
            var relationType = "";
            // Pull out the relation type
            if (aRelation[0].Length > 2)
                relationType = aRelation[0].Substring(aRelation[0].Length - 2).ToUpperInvariant();
            // We have a following char - ie a relation type
            if (relationType.Contains("F") || relationType.Contains("S"))
            {
                aRelation[0] = aRelation[0].Substring(0, aRelation[0].Length - 2);
            }

            // Anything not matched here, including "FS", keeps the FINISH_START set above.
            switch (relationType) // what type?
            {
                case "SS":
                    m_type = RelationEnum.START_START;
                    break;
                case "FF":
                    m_type = RelationEnum.FINISH_FINISH;
                    break;
                case "SF":
                    m_type = RelationEnum.START_FINISH;
                    break;
            }

            // If the id does not parse, RelTask stays null but the lag is still read below.
            // MPPRelationList drops such relations.
            var iTaskId = -1;   // get the task
            if (Int32.TryParse(aRelation[0], out iTaskId))
            {
                if (taskIdMapping != null)
                {
                    // A mapping that lacks the id ends construction here, leaving both RelTask and
                    // Duration null. Such a relation must not be formatted or compared.
                    if (!taskIdMapping.ContainsKey(iTaskId))
                    {
                        // in this condition relation link does not find the id for relation
                        return;
                    }
                    // The mapped value, not the id from the text, is what gets looked up and, if
                    // needed, inserted.
                    iTaskId = taskIdMapping[iTaskId];
                }
                m_task = m_file.GetTaskById(iTaskId);
                if (m_task == null)
                {
                    // create a new task, that is ok MPP might not list task in the dependency table, that are for the header or footer
                    var ListVisTasks = m_file.ActiveViewData.GetVisibleTasks();
                    // During import the id is shifted down by the number of tasks that are not
                    // visible: with 10 tasks of which 7 are visible, id 9 becomes 6. Otherwise an
                    // id past the end is clamped to the visible count, so id 12 with 7 visible
                    // tasks becomes 7.
                    if (m_file.ImportIsRunning)
                    {
                        var diff = m_file.AllTasks.Count - ListVisTasks.Count;
                        iTaskId -= diff;
                    }
                    else
                    {
                        if (iTaskId > ListVisTasks.Count)
                            iTaskId = ListVisTasks.Count;
                    }
                    // InsertTask may yield null; the check below allows for that.
                    m_task = m_file.ActiveViewData.InsertTask(iTaskId);
                }
                // mark the task for mass processing
                if (m_task != null && m_task.IsNull)
                {
                    m_task.SetNull(false);  // in case task already exists
                }
            }
            if (aRelation.Length > 1 && aRelation[1].EndsWith("%") && decimal.TryParse(aRelation[1].TrimEnd('%'), out decimal percent))
            {
                // A lag such as "50%" is a share of the predecessor's duration (see ConvertPercent).
                m_duration = new MPPDuration(m_file, percent, TimeUnitsEnum.PERCENT);
            }
            else if (aRelation.Length > 1)
            {
                // MPPDuration parses the lag text. When there is no "+" piece, the lag is zero.
                m_duration = new MPPDuration(m_file, aRelation[1], default(bool?));
            }
            else
            {
                m_duration = new MPPDuration(m_file, 0, 0);
            }
        }

        /// <summary>
        /// Remove this relation from its predecessor  Relationlist
        /// </summary>
        internal void Remove()
        {
            // The successor-side entry is looked up before anything is removed. Both RelTask and
            // ParentTask must be set.
            var ParentRela = RelTask.Successors.RelationForTask(ParentTask);
            ParentTask.Predecessors.remove(this);
            RelTask.Successors.remove(ParentRela);
        }

        /// <summary>
        /// Gets the predecessor as an successor relation
        /// </summary>
        /// <returns></returns>
        internal MPPRelation GetAsSuccessor()
        {
            // This builds the mirror entry: the related task and the owning task swap places,
            // while type and lag carry over. UniqueID is not set and stays 0.
            var ParentRela = new MPPRelation(m_file);
            ParentRela.Duration = Duration;
            ParentRela.RelTask = ParentTask;
            ParentRela.Type = Type;
            ParentRela.ParentTask = RelTask;
            return ParentRela;
        }

        /// <summary>
        /// Set the data of the realtion in the mpp
        /// </summary>
        internal void SetData()
        {
            // Each of the two stream pairs gets its meta entry updated first and its data appended
            // second. The sizes added in the meta entries (20 and 48) must match the record
            // lengths appended to the data entries.
            AddConsFixedMeta();
            AddConsFixedData();
            AddConsFixed2Meta();
            AddConsFixed2Data();
        }

        /// <summary>
        /// Add the visible relations in the Conslist (FixedData STream)
        /// </summary>
        internal void AddConsFixedData()
        {
            var sPath = "TBkndCons";
            var sEntry = "FixedData";
            var UId = UniqueID;

            var record = ParentFile.GetDocumentEntry(1, sPath, sEntry);
            // The 20 bytes are laid out as: 0 id (UniqueID + 1), 4 related task, 8 owning task, 12
            // type (2 bytes), 14 lag unit (2 bytes), 16 lag value. With UniqueID 0 the stored id
            // is 1.
            var newRecorde = new byte[20]; // new record (=new depenedency)
            MPPUtility.setInt(newRecorde, 0, UId + 1); // UID
            MPPUtility.setInt(newRecorde, 8, ParentTask.UniqueID); // UId of Parent Task
            MPPUtility.setInt(newRecorde, 4, RelTask.UniqueID); // UId of Rel Task
            MPPUtility.setShort(newRecorde, 12, (short)Type); // Type
            MPPUtility.setShort(newRecorde, 14, (short)Duration.TypeAsInt); // Uni of duration
            MPPUtility.setInt(newRecorde, 16, (int)Duration.MppValue); // Value of duration

            ParentFile.SetDocumentEntry(1, sPath, sEntry, record, newRecorde); // append the new record at the end of the Fixed data stream	
        }


        /// <summary>
        /// add new record to the Consairs -> FixedMeta DataStream
        /// </summary>
        internal void AddConsFixedMeta()
        {
            var sPath = "TBkndCons";
            var sEntry = "FixedMeta";
            var UId = UniqueID;

            var record = (byte[])ParentFile.GetDocumentEntry(1, sPath, sEntry); // Get the FixedMeta of the Consairs
            // update Metadata of Consairs
            MPPUtility.IntAdd(record, 8, 1); // Count++ (we only add visible rels to ConsList)
            MPPUtility.IntAdd(record, 12, 20); // A record has 20 blocks of data
            // add a new record
            var newRecord = new byte[10];
            // With a UniqueID of 3, the offset points at byte 60. This matches the 20-byte
            // FixedData records only while unique ids are assigned consecutively from 0.
            MPPUtility.setInt(newRecord, 4, UId*20); // Offset = inc * 20 // we need a 0 here if this is the 1st relationship
            MPPUtility.setShort(newRecord, 8, 221); // Fixed part of each record
            // add the record
            ParentFile.SetDocumentEntry(1, sPath, sEntry, record, newRecord);
        }

        /// <summary>
        /// Adds the data of the new relations to the FixedData steam of the list 
        /// </summary>
        internal void AddConsFixed2Data()
        {
            var sPath = "TBkndCons";
            var sEntry = "Fixed2Data";
            var record = ParentFile.GetDocumentEntry(1, sPath, sEntry);


            var newRecorde = new byte[48]; // new record
            // This appends 48 zero bytes, matching the 48 added to the size in AddConsFixed2Meta.
            ParentFile.SetDocumentEntry(1, sPath, sEntry, record, newRecorde); // we only need to expand the datastream
        }


        /// <remarks>
        /// Adds the Metadata for the new Rel to the FixedMeta Stream of the list
        /// </remarks>
        internal void AddConsFixed2Meta()
        {
            var sPath = "TBkndCons";
            var sEntry = "Fixed2Meta";
            var UId = UniqueID;

            var record = ParentFile.GetDocumentEntry(1, sPath, sEntry);

            // For the first relation the stored entry is discarded and a fresh 16-byte header is
            // built. The increments below then raise its count and size from 0 to 1 and 48.
            if (UId == 0)
            {
                // add the Header initial
                record = new byte[16];
                MPPUtility.setInt(record, 0, -86004294);
                MPPUtility.setInt(record, 4, 4);
            }
            // update Metadata
            MPPUtility.IntAdd(record, 8, 1); // Count++
            MPPUtility.IntAdd(record, 12, 48); // A record has 48 blocks of data	

            // add a new record
            var newRecord = new byte[9];
            // Only the last of the 9 bytes is set; the rest stay zero.
            newRecord[8] = 7;
            ParentFile.SetDocumentEntry(1, sPath, sEntry, record, newRecord);
        }

        /// <summary>
        /// Make a copy of the Relation and its attributes pointing to the given subtask
        /// </summary>
        /// <param name="subtask"></param>
        /// <returns></returns>
        public  MPPRelation SubtaskCopy(Task subtask)
        {
            // The copy keeps type and lag but not ParentTask or UniqueID, which stay null and 0.
            var relation = new MPPRelation(ParentFile);
            relation.m_duration = this.m_duration;
            relation.m_type = this.m_type;
            relation.m_task = subtask;
            return relation;
        }



        /// <summary>
        /// This class represents a Comparer of MPPFields based on the  property, used for csv export, 
        /// it compares the value of two field types and returns the result
        /// </summary>
        public class MppFieldsComparer : IComparer, IEqualityComparer<Object>
        {

            /// <summary>
            /// The m_FieldType.
            /// </summary>
            private readonly int m_FieldType;



            /// <summary>
            /// Initializes a new instance of the <see cref="MppFieldsComparer"/> class. This is the full constructor.
            /// </summary>
            /// <param name="fieldType">
            /// The _field type.
            /// </param>
            public MppFieldsComparer(int fieldType)
            {

                m_FieldType = fieldType;
            }


            /// <summary>
            /// Compares the field values of two tasks or two resources.
            /// </summary>
            /// <param name="x">
            /// The _t1.
            /// </param>
            /// <param name="y">
            /// The _t2.
            /// </param>
            /// <returns>
            /// The <see cref="int"/>.
            /// </returns>
            public int Compare(object x, object y)
            {
                // Only pairs of the same kind are compared. A Task against a Resource, or any
                // other mix, counts as equal.
                int iRetVal;

                // The first object to compare is a Task and the second object to compare is a Task
                if (x is Task && y is Task)
                {
                    var t1 = x as Task;
                    var t2 = y as Task;
                    var o1 = MPPFields.GetTaskPropertyValue(m_FieldType, t1);
                    var o2 = MPPFields.GetTaskPropertyValue(m_FieldType, t2);

                    // If either value is a relation, both go through MPPRelation.Compare, which
                    // treats a non-relation as null.
                    if (o1 is MPPRelation || o2 is MPPRelation)
                        iRetVal = MPPRelation.Compare(RelationTypeEnum.ID, o1, o2);
                    else if (o1 is MPPStatus || o2 is MPPStatus)
                    {
                        var s1 = (MPPStatus)o1;
                        var s2 = (MPPStatus)o2;
                        // Statuses are ordered by status type, then by budget status type.
                        iRetVal = Comparer.Default.Compare(s1.StatusType, s2.StatusType);
                        if (iRetVal == 0)
                            iRetVal = Comparer.Default.Compare(s1.BudgetStatusType, s2.BudgetStatusType);
                    }
                    else
                        iRetVal = MPPTypes.Compare(o1, o2);
                    return iRetVal;
                }
                // The first object to compare is a Resource and the second object to compare is a Resource
                else if (x is Resource && y is Resource)
                {
                    var t1 = x as Resource;
                    var t2 = y as Resource;
                    var o1 = MPPFields.GetResourcePropertyValue(m_FieldType, t1);
                    var o2 = MPPFields.GetResourcePropertyValue(m_FieldType, t2);

                    if (o1 is MPPRelation || o2 is MPPRelation)
                        iRetVal = MPPRelation.Compare(RelationTypeEnum.ID, o1, o2);
                    else
                        iRetVal = MPPTypes.Compare(o1, o2);
                    return iRetVal;
                }
                else
                    return 0;
            }

            /// <summary>
            /// Determines if the specified x or y is equal to another object.
            /// </summary>
            /// <param name="x">
            /// The x.
            /// </param>
            /// <param name="y">
            /// The y.
            /// </param>
            /// <returns>
            /// The <see cref="bool"/>.
            /// </returns>
            public bool Equals(object x, object y)
            {
                // Equality is defined by Compare, so any values that Compare treats as equal are
                // equal here.
                return this.Compare(x, y) == 0;
            }

            /// <summary>
            /// The get hash code.
            /// </summary>
            /// <param name="obj">
            /// The obj.
            /// </param>
            /// <returns>
            /// The <see cref="int"/>.
            /// </returns>
            public int GetHashCode(object obj)
            {
                // A constant hash keeps equal objects with equal hashes whatever Compare decides,
                // at the cost of every object landing in one bucket.
                return 0;
            }
        }

    }
}
