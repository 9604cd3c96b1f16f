/*
 * Opens files with fixed mode, access and sharing settings for reading, overwriting or exclusive
 * update.
 */
using System.IO;

namespace Velvario.ProjectMac.Dialogs.Dashboard
{
	public class StreamUtils
	{
		public static Stream GetReadStream(string path)
		{
			// ReadWrite sharing lets another process keep the file open for writing.
			return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		public static Stream GetWriteStream(string path)
		{
			return File.Open(path, FileMode.Create);
		}

		public static FileStream GetExclusiveStream(string path)
		{
			return File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}

	}
}
