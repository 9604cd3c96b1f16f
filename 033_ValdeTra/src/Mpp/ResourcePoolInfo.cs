/*
 * Holds what is known about one resource pool so it can be reused without reopening it. It keeps
 * the pool's absolute, relative, local and browse paths, whether it is loaded, the loaded MPPFile,
 * task and assignment lists, a counter and an ID. The constructor fixes the paths, the existence
 * flag and the ID. Every other value keeps its default until a caller sets it through the
 * properties. The class only stores values and computes nothing.
 */
using ValdeTra.Support.Collections;
namespace ValdeTra.Mpp
{
	/// <summary> 
	/// A class to hold info regarding resource pool paths, being added, so they don't have
	/// open and close the Resource Pools if we already have the info (save time and memory).
	/// </summary>
	public class ResourcePoolInfo
	{
		// Accessors
		public bool IsResourcePoolLoaded
		{
			get
			{
				return mIsResourcePoolLoaded;
			}
			set
			{
				mIsResourcePoolLoaded = value;
			}
		}

		public string ResourcePoolPath
		{
			get
			{
				return mResourcePoolPath;
			}
			set
			{
				mResourcePoolPath = value;
			}
		}

		internal string ResourcePoolRelativePath
		{
			get
			{
				return mResourcePoolRelativePath;
			}
			set
			{
				mResourcePoolRelativePath = value;
			}
		}

		public string ResourcePoolLocalPath
		{
			get
			{
				return mResourcePoolLocalPath;
			}
			set
			{
				mResourcePoolLocalPath = value;
			}
		}

		internal bool FileExistsAtLocalPath
		{
			get
			{
				return mFileExistsAtLocalPath;
			}
			set
			{
				mFileExistsAtLocalPath = value;
			}
		}

		internal ArrayList AllTasks
		{
			get
			{
				return mAllTasks;
			}
			set
			{
				mAllTasks = value;
			}
		}

		internal ArrayList AllAssignments
		{
			get
			{
				return mAllAssignments;
			}
			set
			{
				mAllAssignments = value;
			}
		}

		public MPPFile RPFile
		{
			get
			{
				return mRPFile;
			}
			set
			{
				mRPFile = value;
			}
		}

		internal int Incrementor
		{
			get
			{
				return mIncrementor;
			}
			set
			{
				mIncrementor = value;
			}
		}

		internal int ID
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
		/// Read-only, so its value comes from the constructor or from direct writes to the public
		/// mResourcePoolBrowsePath field.
		/// </summary>
		public string BrowsePath
		{
			get
			{
				return mResourcePoolBrowsePath;
			}
		}

		// Fields
		private bool mIsResourcePoolLoaded = false;
		public string mResourcePoolPath = null;
		public string mResourcePoolRelativePath = null;
		public string mResourcePoolLocalPath = null;
		public string mResourcePoolBrowsePath = null;
		private bool mFileExistsAtLocalPath = false;
		/// <summary>
		/// Only the constructor sets this flag and no property exposes it, so callers read the
		/// field itself; it is separate from mFileExistsAtLocalPath.
		/// </summary>
		public bool mFileExists = false;
		/// <summary>
		/// Both lists are created here, so AllTasks and AllAssignments start empty rather than
		/// null.
		/// </summary>
		private ArrayList mAllTasks = new ArrayList();
		private ArrayList mAllAssignments = new ArrayList();
		private MPPFile mRPFile = null;
		private int mIncrementor = 0;
		private int mID = 0;

		internal ResourcePoolInfo(string sPath, string sRelativePath, string sLocalPath, string sBrowsePath, bool bFileExists, int iID)
		{
			mResourcePoolPath = sPath;
			mResourcePoolRelativePath = sRelativePath;
			mResourcePoolLocalPath = sLocalPath;
			mResourcePoolBrowsePath = sBrowsePath;
			mFileExists = bFileExists;
			mID = iID;
		}
	}
}
