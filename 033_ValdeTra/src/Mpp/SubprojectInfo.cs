/*
 * Describes one subproject link in two forms. The older form is filled piece by piece by
 * SetValue(type, offset, data, ...) from raw record bytes into mType, mTaskId and mSubprojectPath.
 * The newer form keeps ProjectType, TaskUID and short and long paths, each both absolute and
 * relative. convert joins the two: for a new-model object it copies the new values into the old
 * fields, and otherwise it derives the new paths from mSubprojectPath. SetValue(type, data) and
 * GetValue read and write the newer form as keyed byte blocks, which GetKeys lists and TestGetKeys
 * checks by regenerating them.
 */
using System;
using System.Collections.Generic;
namespace ValdeTra.Mpp
{
	/// <summary> 
	/// A class to hold info regarding sub project paths, being added, so they don't have
	/// open and close the subprojects if we alreay have the info (save time and memory).
	/// </summary>
	public class SubprojectInfo : System.IComparable
	{

		public SubprojectInfo()
		{
		}

		internal bool validated = false;

		/// <summary>
		/// Stays -1 until a record or a caller supplies the task id.
		/// </summary>
		private int mTaskId = -1;
		public string mSubprojectPath = null;
		public bool fileExists = false;
		public string mLocalPath = null;
		public string mRelativePath = null;
		private byte mType = 0;

		#region New Model Properties
		internal int ProjectType;
		internal string ShortPathAbs;
		internal string ShortPathRel;
		public string LongPathRel;
		public string LongPathAbs;
		public string CloudPath;
		public string CloudFileId;

		internal int TaskUID;

		/// <summary>
		/// Once true, the new-model fields are treated as the source and convert copies them into
		/// the old fields.
		/// </summary>
		internal bool newModel;
		public MPPFile file;
		public MPPFile subFile;
		public System.IO.Stream stream;
		public string mParentProjectLocal;
		public string mParentProject;

		#endregion
		/// <summary>
		/// The type selects which part of a record is read. Case 1 must run before cases 3 and 4,
		/// because case 3 reads the task id only when bit 0x08 of mType is set and case 4 returns
		/// at once while mType is 0. TASK_UID is used here as byte offset 16. Types not listed are
		/// ignored.
		/// </summary>
		internal void SetValue(int type, int offset, byte[] data, string ParentProject, string ParentProjectLocal)
		{
			switch(type)
			{
				case 1:
					mType = data[offset + TASK_UID];
					break;
				case 2:
					mTaskId = MPPUtility.getInt(data, offset);
					break;
				case 3:
					if((Type & 0x08) != 0)
					{
						mTaskId = MPPUtility.getInt(data, offset);
					}
					break;
				case 4:
					if(mType == 0)
						return;
					try
					{
						mParentProject = ParentProject;
						mParentProjectLocal = ParentProjectLocal;

						// A path with no "~" is kept as read. Otherwise the long Unicode name is
						// located after it. For offset 0 and a 15-character path, pos is
						// 0+22+15+25 = 62; the byte count is read at 66 and copying starts at 72.
						mSubprojectPath = MPPUtility.getString(data, offset + 22);
						if (mSubprojectPath.IndexOf("~") < 0)
							break;
						int pathLength = mSubprojectPath.Length;
						int pos = (offset + 22 + pathLength + 25);
						int unicodeLength = MPPUtility.getInt(data, pos);
                        pos += 4;
						int unicodeOffset = MPPUtility.getInt(data, pos);
						pos += 6;
						byte[] tempdata = new byte[unicodeOffset];
						MPPUtility.getByteArray(data, pos, unicodeOffset, tempdata, 0);
						mSubprojectPath = MPPUtility.getMyUnicodeString(tempdata, 0);
					}
					catch
					{
						mSubprojectPath = "";
						mLocalPath = "";
						fileExists = false;
					}
					break;
				case 7:
					break;
			}
		}

		/// <summary>
		/// Accessor for the property mTaskId.
		/// </summary>
		public int TaskUniqueId
		{
			get
			{
				return mTaskId;
			}

			set
			{
				mTaskId = value;
			}
		}


		/// <summary>
		/// Accessor for the field fileExists, just tells us that the file exists.
		/// </summary>
		public bool Exists
		{
			get
			{
				return fileExists;
			}
			set
			{
				fileExists = value;
			}
		}

		/// <summary>
		/// Accessor for the type.
		/// </summary>
		internal byte Type
		{
			get
			{
				return mType;
			}
			set
			{
				mType = value;
			}
		}
		/// <summary>
		/// Gets and sets the path.
		/// </summary>
		public string SubProjectPath
		{
			get
			{
				return mSubprojectPath;
			}
			set
			{
				mSubprojectPath = value;
			}
		}

		/// <summary>
		/// Gets and sets the path.
		/// </summary>
		public string SubProjectRelativePath
		{
			get
			{
				return mRelativePath;
			}
			set
			{
				mRelativePath = value;
			}
		}

		/// <summary>
		/// Gets and sets the path.
		/// </summary>
		public string SubProjectLocalPath
		{
			get
			{
				return mLocalPath;
			}
			set
			{
				mLocalPath = value;
			}
		}

		private int mID = 0;
		public string mPath;
		private string mBrowsePath;

		/// <summary>
		/// Recommended ID of the subproject.
		/// </summary>
		public int ID
		{
			get
			{
				return mID;
			}
			set
			{
				mID = value;
			}
		}
		/// <summary>
		/// Returns the subproject path field itself.
		/// </summary>
		public string BrowsePath
		{
			get
			{
				return mSubprojectPath;
			}
		}

        /// <summary>
        /// Sorts SubProjectInfo objects by their task UIDs.
        /// </summary>
        /// <param name="obj">SubprojectInfo object to compare</param>
        /// <returns>Integer indicating sort order.</returns>
		public int CompareTo(object obj)
		{
			// Orders by task id by subtraction: ids 5 and 9 give -4. A non-SubprojectInfo argument
			// makes the cast throw.
			return (TaskUniqueId - ((SubprojectInfo) obj).TaskUniqueId);
		}

		public bool IsFromCloud { get { return !string.IsNullOrEmpty(CloudPath); } }

		/// <summary>
		/// A non-empty CloudPath wins; otherwise the absolute long path is shown.
		/// </summary>
		public string VisiblePath { get { return string.IsNullOrEmpty(CloudPath) ? LongPathAbs : CloudPath; } }

		/// <summary>
		/// Tests ProjectType as bit flags, so a zero ProjectType matches no type and also counts as
		/// deleted.
		/// </summary>
		internal bool IsType(SubprojectsTypes type)
		{
			return (ProjectType & (int)type) != 0;
		}
		internal bool IsDeleted() { return ProjectType == 0; }

		#region New Model Methods
		/// <summary>
		/// ProjectType starts at 1 and the object registers itself in file.SubProjectsInfo under
		/// taskUID. ID is the count after adding, so the first entry gets 1. Example: with
		/// ProjectPath C:\Plans\Master.mpp and path C:\Plans\Sub\Phase One.mpp, LongPathRel becomes
		/// \Sub\Phase One.mpp and ShortPathRel becomes \Sub\PHASEO~1.mpp.
		/// </summary>
		public SubprojectInfo(MPPFile mppFile, string longPathAbs, int taskUID)
		{
			file = mppFile;
			newModel = true;
			TaskUID = taskUID;
			ProjectType = 1;
			LongPathAbs = longPathAbs;
			ShortPathAbs = ConvertToShort(LongPathAbs);
			LongPathRel = ConvertToRel(LongPathAbs, file.ProjectPath);
			// Keep a leading backslash for consistency
			if (!LongPathRel.StartsWith("\\")) LongPathRel = "\\" + LongPathRel;
			ShortPathRel = ConvertToShort(LongPathRel);
			if (!ShortPathRel.StartsWith("\\")) ShortPathRel = "\\" + ShortPathRel;
			file.SubProjectsInfo.Add(taskUID, this);
			ID = file.SubProjectsInfo.Count;

			convert(file);
		}

		/// <summary>
		/// With a master given, an old-model object adopts it and becomes new-model, while a
		/// new-model object returns unchanged. With no master, the existing file must already be
		/// set. usePath bases the relative path on file.Path instead of file.ProjectPath.
		/// </summary>
		public void SetLocalPath(string path, MPPFile master = null, bool usePath = false)
		{
			if (master != null)
			{
				if (!newModel)
				{
					file = master;
					newModel = true;
				}
				else
					return;
			}
			LongPathAbs = path;
			ShortPathAbs = ConvertToShort(LongPathAbs);
			LongPathRel = ConvertToRel(LongPathAbs, usePath ? file.Path : file.ProjectPath);
			// Keep a leading backslash for consistency
			if (!LongPathRel.StartsWith("\\")) LongPathRel = "\\" + LongPathRel;
			ShortPathRel = ConvertToShort(LongPathRel);
			if (!ShortPathRel.StartsWith("\\")) ShortPathRel = "\\" + ShortPathRel;
			convert(file);
		}

		public void SetLink(Task task)
		{
			SetLink(task.HyperlinkHref);
		}

		/// <summary>
		/// The file id is the text after the last "/", so "a/b/123" gives "123" and a link with no
		/// slash gives an empty id.
		/// </summary>
		public void SetLink(string link)
		{
			CloudPath = link;
			CloudFileId = link.Contains("/") ? link.Substring(link.LastIndexOf("/") + 1) : string.Empty;
		}

		/// <summary>
		/// In the old-model branch a null path becomes empty. Paths shorter than four characters
		/// pass through ConvertToRel unchanged, so the relative paths reduce to a single backslash.
		/// </summary>
		public void convert(MPPFile _file)
		{
			file = _file;
			if (newModel)
			{
				if (LongPathRel == null) LongPathRel = ConvertToRel(LongPathAbs, "");
				if (ShortPathRel == null) ShortPathRel = ConvertToShort(LongPathRel);
				// Keep a leading backslash for consistency
				if (!LongPathRel.StartsWith("\\")) LongPathRel = "\\" + LongPathRel;
				if (!ShortPathRel.StartsWith("\\")) ShortPathRel = "\\" + ShortPathRel;
				mType = (byte)ProjectType;
				mTaskId = TaskUID;
				mSubprojectPath = LongPathAbs;
				mLocalPath = LongPathAbs;
				mParentProject = file.Path;
				mParentProjectLocal = file.ProjectPath;
			}
			else
			{
				newModel = true;
				if (mSubprojectPath == null) mSubprojectPath = "";
				LongPathAbs = mSubprojectPath;
				ShortPathAbs = ConvertToShort(LongPathAbs);
				LongPathRel = ConvertToRel(LongPathAbs, file.ProjectPath);
				ShortPathRel = ConvertToShort(LongPathRel);
				// Keep a leading backslash for consistency
				if (!LongPathRel.StartsWith("\\")) LongPathRel = "\\" + LongPathRel;
				if (!ShortPathRel.StartsWith("\\")) ShortPathRel = "\\" + ShortPathRel;
			}
		}

		/// <summary>
		/// Paths under four characters and paths starting with "\\" are returned as given. The base
		/// is cut back to its folder, including the trailing backslash. A path inside that folder
		/// keeps its remainder; any other path keeps only its file name.
		/// </summary>
		private string ConvertToRel(string path, string local)
		{
			if (path.Length < 4)
				return path;
			if (path.StartsWith("\\\\"))
				return path;

			string outputPath = "";
			if (local.Contains("\\"))
				local = local.Substring(0, local.LastIndexOf("\\") + 1);
			if (path.StartsWith(local))
				outputPath = path.Substring(local.Length);
			else
				outputPath = path.Substring(path.LastIndexOf("\\") + 1);

			return outputPath;
		}

		/// <summary>
		/// It converted LongPathAbs to ShortPathAbs
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private string ConvertToShort(string path)
		{
			if (path.Length < 4)
				return path;

			string Drive = "";
			try
			{

				string del = "\\";
				string extension = path.Substring(path.Length - 4);
				path = path.Substring(0, path.Length - 4);

				if (path.StartsWith("\\\\"))
				{
					Drive = "C:";
					path = path.Substring(2);
				}
				else if (path.StartsWith("\\"))
				{
					Drive = "";
					path = path.Substring(1);
				}
				else if (path.Substring(1, 1) == ":")
				{
					Drive = path.Substring(0, 2);
					path = path.Substring(3);
				}

				string[] delimitedPath = path.Split("\\".ToCharArray());
				for (int i = 0; i < delimitedPath.Length; i++)
				{
					Drive += del;
					Drive += ConvertTo8(delimitedPath[i]);
				}
				Drive += extension;
			}
			catch
			{
				Drive = path;
			}
			return Drive;
		}

		/// <summary>
		/// A name with spaces loses them, is uppercased, is padded with fixed characters if shorter
		/// than six, and is cut to six characters plus "~1". A name longer than eight characters is
		/// uppercased and cut the same way. Other names are kept unchanged.
		/// </summary>
		private string ConvertTo8(string longString)
		{
			string shortString = longString;
			if (longString.Contains(" "))
			{
				shortString = longString.Replace(" ", "").ToUpper();
				if (shortString.Length < 6)
					shortString += "70AA";
				shortString = shortString.Substring(0, 6) + "~1";
			}
			else if (longString.Length > 8)
				shortString = longString.ToUpper().Substring(0, 6) + "~1";

			return shortString;
		}


		/// <summary>
		/// Reads one keyed block of the new model. The item-type block holds ProjectType at byte 16
		/// and also marks the object as new-model. Unlisted ids are ignored.
		/// </summary>
		internal void SetValue(int type, byte[] data)
		{
			switch (type)
			{
				case ITEM_TYPE:
					ProjectType = data[TASK_UID];
					newModel = true;
					break;
				case TASK_UID:
					TaskUID = MPPUtility.getInt(data);
					break;
				case PATH_ABS:
					GetPath(data, out ShortPathAbs, out LongPathAbs);
					break;
				case PATH_REL:
					GetPath(data, out ShortPathRel, out LongPathRel);
					break;
			}
		}

		/// <summary>
		/// Follows the layout that GetPathData writes. A block of 50 bytes or fewer yields empty
		/// strings. The int at 18 is the short name's length including its terminator. A nonzero
		/// int at 46+start means a long name follows, whose byte length is at 50+start and whose
		/// text starts at 56+start (PATH_REL used as an offset). Otherwise the long name equals the
		/// short one.
		/// </summary>
		private void GetPath(byte[] data, out string shortPath, out string longPath)
		{
			shortPath = longPath = string.Empty;
			if (data.Length <= 50) return;
			int start = MPPUtility.getInt(data, 18);
			shortPath = MPPUtility.getString(data, 22);

			int unilength;
			int hasUnicode = MPPUtility.getInt(data, 46 + start);
			if (hasUnicode > 0)
			{
				unilength = MPPUtility.getInt(data, 50 + start);
				longPath = MPPUtility.getUnicodeString(data, PATH_REL + start, unilength);
			}
			else
			{
				longPath = shortPath;
			}
		}

		/// <summary>
		/// The item-type block is 20 bytes, with ProjectType at byte 16 and byte 18 set to 1. The
		/// task block is 8 bytes, with the id in its first four. An unknown id gives an empty
		/// array.
		/// </summary>
		internal byte[] GetValue(int type)
		{
			byte[] data = new byte[0];
			switch (type)
			{
				case ITEM_TYPE:
					data = new byte[20];
					data[TASK_UID] = (byte)ProjectType;
					data[18] = 1;
					break;
				case TASK_UID:
					data = new byte[8];
					MPPUtility.setInt(data, 0, TaskUID);
					break;
				case PATH_ABS:
					data = GetPathData(ShortPathAbs, LongPathAbs);
					break;
				case PATH_REL:
					data = GetPathData(ShortPathRel, LongPathRel, true);
					break;
			}
			return data;
		}

		/// <summary>
		/// For an 8-character short and long path, stringlen is 9 and unilength is 16, giving 81
		/// bytes. The short text sits at 22, the offset word at 55 holds 22, the length at 59 holds
		/// 16, and the Unicode text fills 65 to 80. Relative blocks also set byte 16 to 1.
		/// </summary>
		private byte[] GetPathData(string shortPath, string longPath, bool rel = false)
		{
			int stringlen = shortPath.Length + 1;
			int unilength = longPath.Length * 2;
			int addedaddress = unilength + 6;
			byte[] data = new byte[PATH_REL + stringlen + unilength];
			MPPUtility.setInt(data, 0, 0x00000303);
			MPPUtility.setInt(data, 8, 0xc0);
			MPPUtility.setByte(data, 15, 0x46);

			if (rel)
				MPPUtility.setByte(data, TASK_UID, 0x01);

			MPPUtility.setInt(data, 18, stringlen);

			MPPUtility.setString(data, 22, shortPath);
			MPPUtility.setInt(data, 22 + stringlen, -559022081);
			MPPUtility.setInt(data, 46 + stringlen, addedaddress);
			MPPUtility.setInt(data, 50 + stringlen, unilength);
			MPPUtility.setShort(data, 54 + stringlen, 3);

			MPPUtility.setUnicodeString(data, PATH_REL + stringlen, longPath, unilength);

			return data;
		}

		internal List<KeyList.Key> GetKeys()
		{
			List<KeyList.Key> keys = new List<KeyList.Key>();

			// The fixed order here sets the order of the returned keys.
			List<int> typeList = new List<int> { ITEM_TYPE, TASK_UID, PATH_ABS, PATH_REL };

			foreach (int type in typeList)
			{
				KeyList.Key key = new KeyList.Key();
				key.id = type;
				key.data = GetValue(key.id);
				keys.Add(key);
			}

			return keys;
		}

		/// <summary>
		/// True only when every supplied block equals, byte for byte, what GetValue builds now; an
		/// empty list gives true.
		/// </summary>
		internal bool TestGetKeys(List<KeyList.Key> item)
		{
			bool success = true;
			foreach (KeyList.Key key in item)
				success &= CompareArray(key.data, GetValue(key.id));

			return success;
		}

		internal bool CompareArray(byte[] source, byte[] dest)
		{
			if (source.Length != dest.Length)
				return false;
			for (int i = 0; i < source.Length; i++)
				if (source[i] != dest[i])
					return false;
			return true;
		}

		#endregion
		/// <summary>
		/// These ids double as byte offsets: TASK_UID marks the type byte and the ProjectType byte,
		/// and PATH_REL marks where Unicode text starts.
		/// </summary>
		internal const int ITEM_TYPE = 8;
		internal const int TASK_UID = 0x10;
		internal const int PATH_ABS = 32;
		internal const int PATH_REL = 56;
	}
}
