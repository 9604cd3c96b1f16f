/*
 * Reads the storage tree of an MPP12 compound document and fills an MPPFile with outline codes,
 * properties, calendars, resources, tasks, constraints and assignments. process opens each storage
 * and stream by name, then calls the section readers in a fixed order and raises load progress
 * between them. Later steps use results from earlier ones: createTaskMap refills uidSet before
 * processPropertyData receives it, and calendarMap goes through processCalendarData before
 * processResourceData. Flags on the MPPFile decide whether the constraint, resource pool and 212
 * steps run.
 */
namespace ValdeTra.Mpp
{
	using System.Collections.Generic;
	using System.Globalization;
	using ValdeTra.Support.Collections;
	using ValdeTra.poifs.filesystem;

	/// <summary>
	/// This class represents the link between the file system that stores an MPP12
	/// file, and the file system used to represent the file internally.
	/// </summary>
	internal partial class MPP12File
	{
	   /// <summary>
	   /// A US English culture whose short date pattern the constructor forces to MM/dd/yyyy.
	   /// </summary>
	   private CultureInfo en;
	   internal MPPFile mFile;

	   internal const int ASSIGNMENT_UNIQUEID = 0;
	   internal const int ASSIGNMENT_TASK_UNIQUEID = 4;
	   internal const int ASSIGNMENT_RESOURCE_UNIQUEID = 8;
	   internal const int ASSIGNMENT_START = 12;
	   internal const int ASSIGNMENT_FINISH = 16;
	   internal const int ASSIGNMENT_RESUME_DATE = 20;
	   internal const int ASSIGNMENT_STOP_DATE = 44;
	   internal const int ASSIGNMENT_UNITS = 54;
	   internal const int ASSIGNMENT_WORK = 62;
	   internal const int ASSIGNMENT_ACTUAL_WORK = 70;
	   internal const int ASSIGNMENT_REMAINING_WORK = 86;
	   internal const int ASSIGNMENT_COST = 102;
	   internal const int ASSIGNMENT_ACTUAL_COST = 110;
	   internal const int ASSIGNMENT_REMAINING_COST = 118;
	   private const int ASSIGNMENT_BASELINE_COST = 126;
	   private const int ASSIGNMENT_BASELINE_WORK = 94;
	   private const int ASSIGNMENT_BASELINE_START = 36;
	   private const int ASSIGNMENT_BASELINE_FINISH = 40;
	   private const int ASSIGNMENT_DATA_PAST_KEY = 50;
	   private const int ASSIGNMENT_DATA_REMAINING_KEY = 49;
	   private const int ASSIGNMENT_DATA_CREATED_KEY = 634;
	   private const int ASSIGNMENT_RTF_NOTES_KEY = 71;
	   private const int DURATION_CONFIRMED_MASK = 32;
	   private const int MINIMUM_EXPECTED_TASK_SIZE = 264;

	   private int Mask = 0;
	   private bool IDRenumber = false;

	   private string[] _GeneralKeys = new string[] {"Page", "Pages", "Project Title", "Company", "Manager", "Start Date", "Finish Date", "Current Date", "Status Date", "View", "Report", "Filter", "Group name", "File", "File Name and Path", "Saved Date", "Date", "Time", "Subject", "Author", "Keyword"};
	   /// <summary>
	   /// Both arrays hold 21 entries and are paired by position; for example, index 2 pairs
	   /// "Project Title" with "&amp;p". Add or remove entries in both arrays together.
	   /// </summary>
	   private string[] _SavedKeys = new string[] {"&P", "&2", "&p", "&c", "&m", "&s", "&f", "&d", "&t", "&v", "&r", "&1", "&N181&", "&F", "&N23&", "&3", "&D", "&T", "&S", "&A", "&K"};

	   private readonly int CALENDAR_NAME = 1;
	   private readonly int CALENDAR_DATA = 8;
	   private readonly int TABLE_COLUMN_DATA = 6;
	   private readonly int TABLE_COLUMN_DATA_EX = 8;

	   private readonly int TASK_RTF_NOTES = 15;
	   private readonly int TASK_EXTERNAL_UID = 242;
	   private readonly int TASK_EXTERNAL_ID = 255;

	   private readonly int RESOURCE_RTF_NOTES = 20;

	   /// <summary>
	   /// Seven flags in which the first and last are false and the five in between are true.
	   /// </summary>
	   private readonly bool[] DEFAULT_WORKING_WEEK = new bool[] {false, true, true, true, true, true, false};

	   /// <summary>
	   /// process reads IsGlobal and IsDashboardProject from the stored MPPFile, and
	   /// processOutlineCode writes into its outline code tables, while the other steps fill the
	   /// file argument of process.
	   /// </summary>
	   internal MPP12File(MPPFile mFile)
	   {
		  en = new CultureInfo("en-us");
		  en.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
		  this.mFile = mFile;
	   }

	   internal void process(MPPFile file, DirectoryEntry root)
	   {
		  SortedSet<int> uidSet = new SortedSet<int>();

		  SortedList taskMap = new SortedList();

		  file.RaiseLoadProgressChanged(2);
		  // The casts throw InvalidCastException if a named entry exists but is not of the
		  // expected entry type.
		  DirectoryEntry taskDir = (DirectoryEntry) root.getEntry("   112");
		  file.RaiseLoadProgressChanged(4);

		  DirectoryEntry outlineCodeDir = (DirectoryEntry) taskDir.getEntry("TBkndOutlCode");
		  VarMeta outlVarMeta = new VarMeta(new DocumentInputStream((DocumentEntry) outlineCodeDir.getEntry("VarMeta")), 12);
		  Var2Data outlVarData = new Var2Data(outlVarMeta, new DocumentInputStream((DocumentEntry) outlineCodeDir.getEntry("Var2Data")));

		  FixedMeta outlFixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry) outlineCodeDir.getEntry("FixedMeta")), 10);
		  DocumentInputStream outlineCodeStream = new DocumentInputStream((DocumentEntry) outlineCodeDir.getEntry("FixedData"));
		  FixedData outlFixedData = new FixedData(outlFixedMeta, outlineCodeStream);
		  // Outline codes are read first, before any task or resource data, from their own
		  // FixedMeta, FixedData, VarMeta and Var2Data streams.
		  processOutlineCode(outlFixedMeta, outlFixedData, outlVarMeta, outlVarData);

		  // The map starts empty and is handed to processCalendarData and then to
		  // processResourceData.
		  SortedList calendarMap = new SortedList();
		  process_212_CEdl(file, (DirectoryEntry) root.getEntry("   212"));

		  DirectoryEntry taskDir1 = (DirectoryEntry) taskDir.getEntry("TBkndTask");
		  VarMeta varMeta = new VarMeta(new DocumentInputStream((DocumentEntry) taskDir1.getEntry("VarMeta")), 12);
		  Var2Data varData = new Var2Data(varMeta, new DocumentInputStream((DocumentEntry) taskDir1.getEntry("Var2Data")));

		  FixedMeta fixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry) taskDir1.getEntry("FixedMeta")), 47);
		  DocumentInputStream inputStream = new DocumentInputStream((DocumentEntry) taskDir1.getEntry("FixedData"));

		  FixedData fixedData = new FixedData(fixedMeta, inputStream);
		  FixedMeta fixed2Meta = new FixedMeta(new DocumentInputStream((DocumentEntry) taskDir1.getEntry("Fixed2Meta")), 86);
		  FixedData fixed2Data = new FixedData(fixed2Meta, new DocumentInputStream((DocumentEntry) taskDir1.getEntry("Fixed2Data")));

		  // Besides returning the ordered task list, this call clears and refills uidSet, which
		  // processPropertyData then receives.
		  List<TaskMap> map = createTaskMap(fixedMeta, fixedData, fixed2Data, file, uidSet);

		  processPropertyData(file, taskDir, uidSet);

		  file.RaiseLoadProgressChanged(7);

		  processCalendarData(file, taskDir, calendarMap);

		  file.RaiseLoadProgressChanged(10);

		  processResourceData(file, taskDir, outlVarData, calendarMap);
		  // Resources are sorted before task data is read.
		  file.AllResources.Sort(new ResourceComparer());

		  file.RaiseLoadProgressChanged(20);

		  processTaskData(file, outlVarData, varData, fixedMeta, fixedData, map);

		  file.RaiseLoadProgressChanged(35);

		  // Global files skip the constraint step and its progress report.
		  if (!mFile.IsGlobal)
		  {

			 processConstraintData(file, taskDir);
			 file.RaiseLoadProgressChanged(40);
		  }

		  processAssignmentData(file, taskDir);

		  file.RaiseLoadProgressChanged(55);

		  // Only resource pools get the extra assignment pass and the resource work pass.
		  if (file.IsResourcePool)
		  {
			 processAssignmentRPData(file, taskDir);

			 reprocessResourceRPWork(file);
		  }
		  if (!MPPFile.IsStandard && !mFile.IsDashboardProject)
		  {
			 process_212(file, root);

		  }

		  // Nothing in this method adds to taskMap, so it reaches this call with whatever the
		  // SortedList constructor gives it.
		  reprocessTaskData(file, taskMap);
		  file.RaiseLoadProgressChanged(75);
	   }

	   /// <summary>
	   ///  Collects the unique identifiers of the tasks whose fixed data block
	   ///  holds at least the minimum amount of data.
	   /// </summary>
	   private void processGetTaskUniqueList(MPPFile mFile, SortedList mTUID, FixedMeta mTaskFixedMeta, FixedData mTaskFixedData, SortedList mTaskMap)
	   {
		  FixedMeta taskFixedMeta = mTaskFixedMeta;
		  FixedData taskFixedData = mTaskFixedData;
		  SortedList fixedData2Map = mTaskMap;

		  int offsetValue;
		  int offsetPosition;
		  byte[] fixedDataBlock;
		  byte[] fixedData;
		  int mapCount = fixedData2Map.Count;
		  int index;

		  // Keys are visited in sorted order. Each key is added to mTUID, and its value is an item
		  // index into the task fixed data.
		  for (index = 0; index < mapCount; index++)
		  {
			 offsetPosition = (int) fixedData2Map.GetKey(index);
			 offsetValue = (int) fixedData2Map[offsetPosition];

			 fixedDataBlock = taskFixedData.getByteArrayValue(offsetValue);
			 fixedData = taskFixedMeta.getByteArrayValue(offsetValue);

			 // Records shorter than 264 bytes are passed over, so their keys never reach mTUID.
			 if (fixedDataBlock.Length < MINIMUM_EXPECTED_TASK_SIZE)
			 {
				continue;
			 }

			 // Repeated keys are added only once, each with a null value.
			 if (!mTUID.ContainsKey(offsetPosition))
				mTUID.Add(offsetPosition, null);
		  }
	   }

	   private List<TaskMap> createTaskMap(FixedMeta taskFixedMeta, FixedData taskFixedData, FixedData taskFixed2Data, MPPFile file, SortedSet<int> uidSet)
	   {
		  List<TaskMap> taskMaps = new List<TaskMap>();
		  // Entries are keyed by the 64-bit value read from each record, so the returned list
		  // follows that value's order rather than the order in the file.
		  SortedDictionary<long, TaskMap> map = new SortedDictionary<long, TaskMap>();
		  HashSet<long> set = new HashSet<long>();
		  TaskMap item;

		  int items = taskFixedMeta.ItemCount;
		  byte[] data;
		  byte[] metaData;
		  byte[] metaData2;
		  int uniqueID;
		  // Starting at -1 lets the first record with a unique ID of zero or more through the
		  // check below.
		  int lastID = -1;
		  int id;
		  long uniqueCalendar;

		  bool autoAdd;

		  for (int loop = 0; loop < items; loop++)
		  {
			 data = taskFixedData.getByteArrayValue(loop);
			 metaData2 = taskFixed2Data.getByteArrayValue(loop);
			 metaData = taskFixedMeta.getByteArrayValue(loop);

			 // A missing or short record ends the whole scan rather than only skipping that item.
			 if (data == null || metaData == null || data.Length < 8 || metaData.Length < 4)
			 {
				break;
			 }

			 /*
			  * Test for a deleted task, the deleted flag will be set
			  */
			 if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED))
			 {
				continue;
			 }

			 autoAdd = MPPUtility.hasFlag(metaData, 0, FLAGS.NULL);

			 /*
			  * Get the task unique ID
			  */
			 int uniqueIDPosition = 0;
			 int idPosition = 4;

			 uniqueID = MPPUtility.getInt(data, uniqueIDPosition);
			 id = MPPUtility.getInt(data, idPosition);

			 // When the NULL flag is set, the key is 8 bytes read from the fixed data at offset 8,
			 // which needs 16 bytes. Otherwise it is read from the second fixed data at offset 16,
			 // which needs 24 bytes.
			 if (autoAdd)
			 {
				if (data.Length < 16)
				{
				   continue;
				}
				uniqueCalendar = MPPUtility.getLong(data, 8);
			 }
			 else
			 {
				if (metaData2 == null || metaData2.Length < 24)
				{
				   continue;
				}
				uniqueCalendar = MPPUtility.getLong(metaData2, 16);
			 }

			 // Only records whose unique ID is higher than every earlier one are kept. For IDs 3,
			 // 7 and 5 in that order, 5 is dropped.
			 if (uniqueID > lastID)
			 {
				lastID = uniqueID;

				if (uniqueID >= 0 && id >= 0)
				{
				   item = new TaskMap();
				   item.uid = uniqueID;
				   item.id = id;
				   item.offset = loop;

				   // When two records share a key, the first one is kept.
				   if (!set.Contains(uniqueCalendar))
				   {
					  map.Add(uniqueCalendar, item);
					  set.Add(uniqueCalendar);
				   }
				}
			 }
		  }


		  // IDs are renumbered from 0 in key order, which replaces the IDs read from the file.
		  // uidSet ends up holding only the unique IDs that were kept.
		  id = 0;
		  uidSet.Clear();
		  foreach (TaskMap tm in map.Values)
		  {
			 tm.id = id++;
			 taskMaps.Add(tm);
			 uidSet.Add(tm.uid);
		  }

		  return taskMaps;
	   }

	   private void processOutlineCode(FixedMeta mOutlineCodeFixedMeta, FixedData mOutlineCodeFixedData, VarMeta mOutlineCodeVarMeta, Var2Data mOutlineCodeVarData)
	   {
		  // Each unique identifier in the variable data stores its type 22 byte array in
		  // LookupTableValues, keyed by that identifier.
		  int[] keys = mOutlineCodeVarMeta.UniqueIdentifiers;
		  int key;
		  byte[] data;
		  OutlineCode.OutlineDefinition value;
		  for (int loop = 0; loop < keys.Length; loop++)
		  {
			 key = keys[loop];
			 data = mOutlineCodeVarData.getByteArray(key, 22);
			 mFile.Outline_Code.LookupTableValues.Add(key, data);
		  }

		  for (int loop = 0; loop < mOutlineCodeFixedData.ItemCount; loop++)
		  {
			 data = mOutlineCodeFixedData.getByteArrayValue(loop);
			 // Records of exactly 16 bytes are skipped. Records of at least 14 bytes are read; the
			 // 2-byte level at offset 12 needs those 14 bytes.
			 if (data.Length != 16 && data.Length >= 14)
			 {
				value = new OutlineCode.OutlineDefinition();
				value.Row = MPPUtility.getInt(data, 0);
				value.Item = MPPUtility.getInt(data, 4);
				value.Parent = MPPUtility.getInt(data, 8);
				value.Level = MPPUtility.getShort(data, 12);
				// Definitions are keyed by their Item value, which is read from offset 4.
				mFile.Outline_Code.LookupTable.Add(value.Item, value);
			 }
		  }
	   }
	}

}
