/*
 * Loads the contents of an MPP file's project storage directory into an MPPFile: board columns,
 * outline codes, sprints, a task index, calendars, resources, tasks, constraints and assignments.
 * The process method runs these readers in a fixed order, and several readers fill collections
 * that later steps use. Most tables are read as matched pairs of FixedMeta/FixedData streams and
 * VarMeta/Var2Data streams. Fixed rows hold fields at byte offsets, and variable values are found
 * by an item's unique id and a numeric type key. Load progress is raised at rising percentages
 * between the steps.
 */
using ValdeTra.src.mpp.Agile;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace ValdeTra.Mpp
{
	internal partial class MPP14File
	{
		/// <summary>
		/// Seven weekday flags in which only the first and last entries are false.
		/// </summary>
		readonly bool[] DEFAULT_WORKING_WEEK = new bool[] { false, true, true, true, true, true, false };
		readonly int CALENDAR_NAME = 1;
		readonly int CALENDAR_DATA = 8;
		readonly int TABLE_COLUMN_DATA = 6;
		readonly int TABLE_COLUMN_DATA_EX = 8;
		readonly int RESOURCE_RTF_NOTES = 20;
		System.Globalization.CultureInfo en;

		internal MPPFile mFile;

		internal MPP14File(MPPFile mFile)
		{
			// This is a private culture instance, so the MM/dd/yyyy short date pattern can be set
			// on it.
			en = new System.Globalization.CultureInfo("en-us");
			en.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
			this.mFile = mFile;
		}

		/// <summary>
		/// The steps must run in this order. createTaskMap fills topLevelTasks_uID, which
		/// processSubProjectsData then reads. processCalendarData fills recurringTaskMap, which
		/// processResourceData needs. Resources are sorted before processTaskData runs, and the
		/// outline code variable data is passed to both the resource and task readers.
		/// </summary>
		internal void process(MPPFile file, DirectoryEntry root)
		{
			SortedSet<int> topLevelTasks_uID = new SortedSet<int>();
			SortedList taskMap = new SortedList();

			file.RaiseLoadProgressChanged(2);

			DirectoryEntry projectDir = (DirectoryEntry)root.getEntry("   114");
			// Board columns are read first. If they fail, the agile methodology is set to None
			// before anything else is loaded.
			processBoardColumns(file, projectDir);
			file.RaiseLoadProgressChanged(4);

			// Process attributes for OutlineCode fields
			DirectoryEntry outlineCodeDir = (DirectoryEntry)projectDir.getEntry("TBkndOutlCode");
			VarMeta outlineCodeVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)outlineCodeDir.getEntry("VarMeta"))), 12, file);
			Var2Data outlineCodeVarData = new Var2Data(outlineCodeVarMeta, new DocumentInputStream(((DocumentEntry)outlineCodeDir.getEntry("Var2Data"))));
			FixedMeta outlineCodeFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)outlineCodeDir.getEntry("FixedMeta"))), 10);
			FixedData outlineCodeFixedData = new FixedData(outlineCodeFixedMeta, new DocumentInputStream(((DocumentEntry)outlineCodeDir.getEntry("FixedData"))));

			// This second lot of Fixed data appears toocontain the Enterprise Code definition
			FixedMeta outlineCodeFixed2Meta = new FixedMeta(new DocumentInputStream(((DocumentEntry)outlineCodeDir.getEntry("Fixed2Meta"))), 10);
			FixedData outlineCodeFixed2Data = new FixedData(outlineCodeFixed2Meta, new DocumentInputStream(((DocumentEntry)outlineCodeDir.getEntry("Fixed2Data"))));

			// Outline code lookup tables are filled here, before any resource or task reads them.
			processOutlineCode(outlineCodeFixedMeta, outlineCodeFixedData, outlineCodeVarMeta, outlineCodeVarData, outlineCodeFixed2Meta, outlineCodeFixed2Data);

			// Process task data
			DirectoryEntry taskDir = (DirectoryEntry)projectDir.getEntry("TBkndTask");
			VarMeta taskVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)taskDir.getEntry("VarMeta"))), 12);
			Var2Data taskVarData = new Var2Data(taskVarMeta, new DocumentInputStream(((DocumentEntry)taskDir.getEntry("Var2Data"))));
			FixedMeta taskFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)taskDir.getEntry("FixedMeta"))), 47);
			FixedData taskFixedData = new FixedData(taskFixedMeta, new DocumentInputStream(((DocumentEntry)taskDir.getEntry("FixedData"))));
			// A second stream over the same Var2Data document loads the whole raw block into
			// taskVarData.data.
			DocumentInputStream inputStreamTaskVarData = new DocumentInputStream(((DocumentEntry)taskDir.getEntry("Var2Data")));
			taskVarData.data = new byte[inputStreamTaskVarData.Length];
			inputStreamTaskVarData.Read(taskVarData.data);
			FixedMeta taskFixed2Meta = new FixedMeta(new DocumentInputStream(((DocumentEntry)taskDir.getEntry("Fixed2Meta"))), new int[] { 92, 93, 94, 95, 96 }, taskFixedMeta.ItemCount);
			FixedData taskFixed2Data = new FixedData(taskFixed2Meta, new DocumentInputStream(((DocumentEntry)taskDir.getEntry("Fixed2Data"))));

			Props12 props = processPropertyData(file, projectDir);
			file.RaiseLoadProgressChanged(5);

			processSprints(file, projectDir);

			System.Collections.Generic.List<TaskMap> tasks = createTaskMap(taskFixedMeta, taskFixedData, taskFixed2Data, file, topLevelTasks_uID);
			processSubProjectsData(file, props, topLevelTasks_uID);
			file.RaiseLoadProgressChanged(7);
			SortedList recurringTaskMap = new SortedList();
			processCalendarData(file, projectDir, recurringTaskMap);

			file.RaiseLoadProgressChanged(10);

			processResourceData(file, projectDir, outlineCodeVarData, recurringTaskMap);
			file.AllResources.Sort(new ResourceComparer());

			file.RaiseLoadProgressChanged(20);

			processTaskData(file, outlineCodeVarData, taskVarMeta, taskVarData, taskFixedMeta, taskFixedData, taskFixed2Meta, taskFixed2Data, tasks);

			file.RaiseLoadProgressChanged(35);

			// Constraint data is read only when the file is not the global file.
			if (!mFile.IsGlobal)
			{
				processConstraintData(file, projectDir);

				file.RaiseLoadProgressChanged(40);
			}

			processAssignmentData(file, projectDir);

			file.RaiseLoadProgressChanged(55);

			// The resource pool assignment block is read only when the file is a resource pool.
			if (file.IsResourcePool)
			{
				processAssignmentRPData(file, projectDir);
			}

			if (!MPPFile.IsStandard && !mFile.IsDashboardProject)
			{
				process_214(file, root);
			}

			reprocessTaskData(file, taskMap);

			file.RaiseLoadProgressChanged(75);
		}

		/// <summary>
		/// Sprint rows are read from TBkndSprint, and the sprint list is rebuilt from them. Any
		/// exception ends reading silently. Sprints added before the failure stay in the list, and
		/// if the failure happens before Clear, the earlier list is left untouched.
		/// </summary>
		private void processSprints(MPPFile file, DirectoryEntry projectDir)
		{
			try
			{
				DirectoryEntry sprintDir = (DirectoryEntry)projectDir.getEntry("TBkndSprint");
				VarMeta sprintVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)sprintDir.getEntry("VarMeta"))), 12, file);
				Var2Data sprintVarData = new Var2Data(sprintVarMeta, new DocumentInputStream(((DocumentEntry)sprintDir.getEntry("Var2Data"))));
				FixedMeta sprintFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)sprintDir.getEntry("FixedMeta"))), 10);
				FixedData sprintFixedData = new FixedData(sprintFixedMeta, new DocumentInputStream(((DocumentEntry)sprintDir.getEntry("FixedData"))));


				file.Sprints.Clear();
				for (int i = 0; i < sprintFixedMeta.ItemCount; i++)
				{
					byte[] uniqueIdData = sprintFixedMeta.getByteArrayValue(i);
					int uniqueId = MPPUtility.getInt(uniqueIdData, 0);
					// Only rows whose first meta int equals 65536 become sprints, and every other
					// row is skipped.
					if (uniqueId != 65536)
					{
						continue;
					}

					byte[] sprintData = sprintFixedData.getByteArrayValue(i);
					int ID = MPPUtility.getInt(sprintData, 0);
					int taskUniqueId = MPPUtility.getInt(sprintData, 4);
					Guid serverGUID = MPPUtility.GetGUID(sprintData, 8);
					MPPDate startDate = new MPPDate(file, MPPUtility.getTimestamp(sprintData, 24));
					MPPDate endDate = new MPPDate(file, MPPUtility.getTimestamp(sprintData, 28));
					int durationUnits = MPPUtility.getInt(sprintData, 34);
					int durationFormat = MPPUtility.getShort(sprintData, 32);
					// Odd duration formats are raised to the next even value before the duration
					// is built. For example, 7 becomes 8, while 8 stays 8.
					if ((durationFormat % 2) == 1)
					{
						durationFormat += 1;
					}
					MPPDuration duration = new MPPDuration(file, durationUnits, durationFormat);

					// The sprint name is the Unicode string stored under type key 3 for the row's
					// task unique id.
					int textOffset = sprintVarMeta.getOffset(taskUniqueId, 3);
					byte[] textByteArray = sprintVarData.getByteArray(textOffset);

					String name = MPPUtility.getUnicodeString(textByteArray, 0);

					file.Sprints.Add(new ValdeTra.src.mpp.Agile.Sprint(ID, taskUniqueId, name, startDate, endDate, duration, serverGUID));
				}
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Board column rows are read from TBkndBoardColumn. If any step throws, the agile
		/// methodology is set to None. Whether reading succeeds or fails, an empty column list
		/// afterwards is reset to defaults for the file's language.
		/// </summary>
		private void processBoardColumns(MPPFile file, DirectoryEntry projectDir)
		{
			try
			{
				DirectoryEntry boardColumnDir = (DirectoryEntry)projectDir.getEntry("TBkndBoardColumn");
				FixedMeta boardColumnFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)boardColumnDir.getEntry("FixedMeta"))), 9, true);
				FixedData boardColumnFixedData = new FixedData(24, new DocumentInputStream(((DocumentEntry)boardColumnDir.getEntry("FixedData"))));
				VarMeta boardColumnVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)boardColumnDir.getEntry("VarMeta"))), 12);
				Var2Data boardColumnVarData = new Var2Data(boardColumnVarMeta, new DocumentInputStream(((DocumentEntry)boardColumnDir.getEntry("Var2Data"))));

				file.BoardColumns.Clear();
				for (int i = 0; i < boardColumnFixedMeta.ItemCount; i++)
				{
					byte[] uniqueIdData = boardColumnFixedMeta.getByteArrayValue(i);
					int uniqueId = MPPUtility.getInt(uniqueIdData, 0);
					// Only rows whose first meta int is 65536 or 131072 are read, and the rest are
					// skipped.
					if (uniqueId != 65536 && uniqueId != 131072)
					{
						continue;
					}

					byte[] boardColumnData = boardColumnFixedData.getByteArrayValue(i);
					int ID = MPPUtility.getInt(boardColumnData, 0);
					int taskUniqueId = MPPUtility.getInt(boardColumnData, 4);
					Guid serverGUID = MPPUtility.GetGUID(boardColumnData, 8);

					// Is there a percent complete?

					short? percentComplete = null;
					// Bit 0x80 of meta byte 8 marks a column that carries a percent complete
					// value. That value is a short stored under type key 11. If no bytes are
					// found, the percent complete stays null.
					bool hasPercentComplete = ((uniqueIdData[8] & 0x80) == 0x80);
					if (hasPercentComplete)
					{
						int columnTextOffset = boardColumnVarMeta.getOffset(taskUniqueId, 11);
						byte[] columnTextByteArray = boardColumnVarData.getByteArray(columnTextOffset);
						if (columnTextByteArray != null)
						{
							percentComplete = (short)MPPUtility.getShort(columnTextByteArray);
						}
					}

					int textOffset = boardColumnVarMeta.getOffset(taskUniqueId, 3);
					byte[] textByteArray = boardColumnVarData.getByteArray(textOffset);
					String name = MPPUtility.getUnicodeString(textByteArray, 0);

					ValdeTra.src.mpp.Agile.BoardColumn bc = new ValdeTra.src.mpp.Agile.BoardColumn(ID, taskUniqueId, name, serverGUID);
					// The column is added to the file before its percent complete is set on it.
					file.BoardColumns.Add(bc);
					bc.SetPercentComplete(percentComplete);
				}
			}
			catch (Exception)
			{
				file.AgileMethodology = MPPFile.AgileMethodologies.None;
			}

			if (file.BoardColumns.Count == 0)
				file.BoardColumns.Reset(file.Lang);
		}



		/// <summary>
		/// Get a list of the task unique IDs
		/// </summary>
		/// <param name="mFile">MPP file</param>
		/// <param name="mTUID">task unique ID list</param>
		/// <param name="mTaskFixedMeta">raw task fixed meta data</param>
		/// <param name="mTaskFixedData">raw task fixed data</param>
		/// <param name="mTaskMap">used to limit the results to min and max</param>
		private void processGetTaskUniqueList(MPPFile mFile, SortedList mTUID, FixedMeta mTaskFixedMeta, FixedData mTaskFixedData, SortedList mTaskMap)
		{
			FixedMeta fixedMeta = mTaskFixedMeta;
			FixedData fixedData = mTaskFixedData;
			SortedList map = mTaskMap;

			int index;
			int offset;
			byte[] fixedMetaData;
			byte[] fixedDataBlock;

			// Populate the Task unique ID list from the keys i.e. remove the offset values to leave just the uniqueIDs
			for (int loop = 0; loop < map.Count; loop++)
			{
				// Keys are task unique ids, and values are row offsets into the fixed tables. The
				// SortedList yields the keys in ascending order.
				index = (int)map.GetKey(loop);
				offset = (int)map[index];
				fixedDataBlock = fixedData.getByteArrayValue(offset);
				fixedMetaData = fixedMeta.getByteArrayValue(offset);

				if (fixedDataBlock.Length < MINIMUM_EXPECTED_TASK_SIZE && fixedDataBlock.Length < 8)
				{
					continue;
				}

				// Ids go into mTUID with null values, and an id that is already present is not
				// added again.
				if (!mTUID.ContainsKey(index)) mTUID.Add(index, null);
			}
		}



		/// <summary>
		/// This method does a first time read of the task data just sufficient
		/// to extract the Task Unique IDs
		/// </summary>
		/// <param name="taskFixedMeta">Fixed Meta data reference</param>
		/// <param name="taskFixedData">Fixed Data reference</param>
		/// <param name="file">Project File</param>
		/// <returns>List of Ints</returns>
		private System.Collections.Generic.List<TaskMap> createTaskMap(FixedMeta taskFixedMeta, FixedData taskFixedData, FixedData taskFixed2Data, MPPFile file, SortedSet<int> uidSet)
		{
			System.Collections.Generic.List<TaskMap> list = new System.Collections.Generic.List<TaskMap>();

			// Define a TreeMap for ordering by the IDs
			System.Collections.Generic.SortedDictionary<long, TaskMap> treeMap = new System.Collections.Generic.SortedDictionary<long, TaskMap>();

			TaskMap tmap;

			int id, uid, count = taskFixedMeta.ItemCount;
			byte[] fixedData, fixed2Data, metaData;

			int prevID = -1;
			long uniqueID;
			long prevUniqueID = 0;
			bool isFrom2013;
			bool isNull;

			for (int loop = 0; loop < count; loop++)
			{
				fixedData = taskFixedData.getByteArrayValue(loop);
				fixed2Data = taskFixed2Data.getByteArrayValue(loop);
				metaData = taskFixedMeta.getByteArrayValue(loop);

				// Rows with missing fixed or meta data are skipped before any field is read. So
				// are rows shorter than 8 fixed bytes or 4 meta bytes.
				if (fixedData == null || metaData == null || fixedData.Length < 8 || metaData.Length < 4)
				{
					continue;
				}

				// If it's deleted ignore it
				if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED)) continue;

				isNull = MPPUtility.hasFlag(metaData, 0, FLAGS.NULL);

				// The 2013 layout swaps where the two ints sit in the fixed row. With it, the
				// first int is read as uid and the int at offset 4 as id; otherwise it is the
				// reverse. Rows flagged NULL always use the older layout.
				isFrom2013 = file.IsFrom2013 && !isNull;

				int taskMapIndexID = isFrom2013 ? 4 : 0;
				int taskMapIndexUid = isFrom2013 ? 0 : 4;

				// When processEntry is true, the row is skipped by the check below rather than
				// processed. This happens for a row that is not NULL and whose Fixed2 row is
				// shorter than 24 bytes. The sort key comes from one of three places: the id for
				// such a row, the long at offset 8 of the fixed row for NULL rows, or otherwise
				// the long at offset 16 of the Fixed2 row.
				bool processEntry = (!isNull && fixed2Data.Length < 24);

				id = MPPUtility.getInt(fixedData, taskMapIndexID);
				uid = MPPUtility.getInt(fixedData, taskMapIndexUid);
				uniqueID = processEntry ? (long)id : isNull ? MPPUtility.getLong(fixedData, 8) : MPPUtility.getLong(fixed2Data, 16);


				if (processEntry || uniqueID < 0)
					continue;

				if (file.IsFromXMain)
				{
					// prevUniqueID keeps the raw key read from the row, not the replacement. A run
					// of equal keys therefore falls back to the row id every time after the first.
					long id1 = uniqueID;

					if ((id1 == prevUniqueID) || (uid < 0))
					{
						uid = id;
						uniqueID = id;
					}

					prevUniqueID = id1;
				}

				// 2013 Variant
				if (file.IsFromHPP || uniqueID == 0) uniqueID = uid;

				// Skip entries whose ID does not increase
				if (id <= prevID)
					continue;
				prevID = id;

				// Create the map
				if (id < 0 || uid < 0)
					continue;

				tmap = new TaskMap();
				tmap.uid = id;
				tmap.id = uid;
				tmap.offset = loop;

				// Keys are unique within the sorted dictionary, so a later row with the same key
				// is dropped and the first one wins.
				if (!treeMap.ContainsKey(uniqueID)) treeMap.Add(uniqueID, tmap);
			}

			// Populate the Task unique ID list from the keys
			// and the results list from both.
			id = 0;
			uidSet.Clear();

			// Entries come out in ascending key order and are renumbered from 0. For example, keys
			// 17, 5 and 9 give the order 5, 9, 17 with ids 0, 1 and 2. uidSet is cleared first, so
			// it holds only this load's values.
			foreach (System.Collections.Generic.KeyValuePair<long, TaskMap> generated in treeMap)
			{
				// Restore the IDs i.e. we don't care any more what the
				// original task map ID is, this goes to a clean 0 - x
				// to keep everything else in MPXJ happy.
				tmap = generated.Value;
				tmap.id = id;
				++id;

				// Insert into the subsequent result structure in ID order
				list.Add(tmap);
				uidSet.Add(tmap.uid);
			}
			return list;
		}



		/// <summary>
		/// This method extracts the Outline code data.
		/// 
		/// The Outline code values and Metadata are stored in discrete data blocks. This method goes through each Outline code value
		/// block and stores the value in the lookup tables of the MPP file. The fixed data blocks that carry an
		/// enterprise definition are then added to the outline code lookup table.
		/// </summary>
		/// <param name="mOutlineCodeFixedMeta">Outline code fixed meta data</param>
		/// <param name="mOutlineCodeFixedData">Outline code fixed data</param>
		/// <param name="mOutlineCodeVarMeta">Outline code variable meta data</param>
		/// <param name="mOutlineCodeVarData">Outline code variable data</param>
		/// <param name="mOutlineCodeFixed2Meta">Outline code second fixed meta data</param>
		/// <param name="mOutlineCodeFixed2Data">Outline code second fixed data</param>
		private void processOutlineCode(FixedMeta mOutlineCodeFixedMeta, FixedData mOutlineCodeFixedData, VarMeta mOutlineCodeVarMeta, Var2Data mOutlineCodeVarData, FixedMeta mOutlineCodeFixed2Meta, FixedData mOutlineCodeFixed2Data)
		{
			// The first pass stores the type 22 variable value of every identifier that has one.
			// Each stored value gets an 8-byte zeroed meta entry, and identifiers without a value
			// are skipped.
			int[] taskUniqueID = mOutlineCodeVarMeta.UniqueIdentifiers;
			int id;
			byte[] field2;
			byte[] field4;
			byte[] field5;
			OutlineCode.OutlineDefinition outlineDefinition;

			for (int loop = 0; loop < taskUniqueID.Length; loop++)
			{
				id = taskUniqueID[loop];

				field2 = mOutlineCodeVarData.getByteArray(id, 22);
				field4 = mOutlineCodeVarData.getByteArray(id, 23);

				if (field2 == null) continue;

				mFile.Outline_Code.LookupTableValues.Add(id, field2);
				mFile.Outline_Code.LookupTableMeta.Add(id, new byte[8]);
			}

			for (int loop = 0; loop < mOutlineCodeFixedData.ItemCount; loop++)
			{
				field2 = mOutlineCodeFixedData.getByteArrayValue(loop);
				field5 = mOutlineCodeFixed2Data.getByteArrayValue(loop);


				// Fixed rows are skipped if they are exactly 16 bytes or shorter than 14 bytes.
				// Every kept row is therefore long enough for the reads up to the short at offset
				// 12.
				if (field2.Length == 16 || field2.Length < 14) continue;

				// Enterprise
				if (field5 != null && field5.Length == 34)
				{
					outlineDefinition = new OutlineCode.OutlineDefinition();
					outlineDefinition.Row = MPPUtility.getInt(field2, 0);
					outlineDefinition.Item = MPPUtility.getInt(field2, 4);
					outlineDefinition.Parent = MPPUtility.getInt(field2, 8);
					outlineDefinition.Level = MPPUtility.getShort(field2, 12);
					outlineDefinition.Id = MPPUtility.GetGUID(field5, 16);

					// Definitions are keyed by Item, and only the first definition seen for each
					// Item is kept.
					if (!mFile.Outline_Code.LookupTable.Contains(outlineDefinition.Item))
						mFile.Outline_Code.LookupTable.Add(outlineDefinition.Item, outlineDefinition);
				}

			}
		}




		internal const int ASSIGNMENT_UNIQUEID = 0;
		internal const int ASSIGNMENT_TASK_UNIQUEID = 4;
		internal const int ASSIGNMENT_RESOURCE_UNIQUEID = 8;
		internal const int ASSIGNMENT_START = 12;
		internal const int ASSIGNMENT_FINISH = 16;
		internal const int ASSIGNMENT_RESUME_DATE = 20;
		internal const int ASSIGNMENT_UNITS = 54;
		internal const int ASSIGNMENT_WORK = 62;

		private const int ASSIGNMENT_ACTUAL_WORK = 70;
		private const int ASSIGNMENT_COST = 102;
		private const int ASSIGNMENT_ACTUAL_COST = 110;

		private const int ASSIGNMENT_BASELINE_COST = 126;
		private const int ASSIGNMENT_BASELINE_WORK = 16;
		private const int ASSIGNMENT_BASELINE_START = 36;
		private const int ASSIGNMENT_BASELINE_FINISH = 40;

		// Text Fields
		private const int ASSIGNMENT_TEXT1 = 88;
		private const int ASSIGNMENT_TEXT2 = 89;
		private const int ASSIGNMENT_TEXT3 = 90;
		private const int ASSIGNMENT_TEXT4 = 91;
		private const int ASSIGNMENT_HYPERLINK_DATA = 150;

		// Task Enterprise Fields
		private const int ASSIGNMENT_DATA_PAST_KEY = 50;
		private const int ASSIGNMENT_DATA_REMAINING_KEY = 49;
		private const int ASSIGNMENT_DATA_CREATED_KEY = 634;

		// RTF Fields
		private const int ASSIGNMENT_RTF_NOTES_KEY = 0x47/*71*/;

		/// <summary>
		/// This mask starts at 0, so bitwise operations on it build up from an empty value.
		/// </summary>
		int Mask = 0;  // When performing bitwise operations we need the mask to start at 0.
		private const int DURATION_CONFIRMED_MASK = 0x20; // 00000000 00100000

		/// <summary>
		/// 0x0108 is 264 bytes. processGetTaskUniqueList compares fixed row lengths against this
		/// value together with 8.
		/// </summary>
		private const int MINIMUM_EXPECTED_TASK_SIZE = 0x0108;
	}
}
