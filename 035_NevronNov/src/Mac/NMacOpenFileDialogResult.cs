/*
 * Holds the files picked in a native open panel as an open-file dialog result. Initialize keeps
 * file-scheme URLs, converts their paths to local separators, resolves them through the current
 * file system and sets ClM to OK. Files returns a fresh copy of that array on each read.
 */
using Nevron.Nov.DataStructures;
using Nevron.Nov.IO;
using Nevron.Nov.UI;
using System.IO;

namespace Nevron.Nov.Mac
{
	public class NMacOpenFileDialogResult : NOpenFileDialogResult
	{
		public NMacOpenFileDialogResult(NOpenFileDialog dialog)
			: base(dialog)
		{
		}

		public override NFile[] Files
		{
			get
			{
				// Null until Initialize has run.
				if(m_Files == null)
					return null;

				NFile[] result = new NFile[m_Files.Length];
				NArrayHelpers<NFile>.Copy(m_Files, result, result.Length);

				return result;
			}
		}

		internal void Initialize(AppKit.NSOpenPanel openPanel)
		{
			Foundation.NSUrl[] urls = openPanel.Urls;
			NList<NFile> files = new NList<NFile>();

			foreach (Foundation.NSUrl url in urls)
			{
				// Null and non-file URLs are skipped, and a path that fails to resolve is dropped
				// silently, so the array can be shorter than the selection or empty.
				if (url == null || url.Scheme != "file")
					continue;

				try
				{
					string filePath = url.Path.Replace('/', Path.DirectorySeparatorChar);
					files.Add(NFileSystem.Current.GetFile(filePath));
				}
				catch { }
			}

			m_Files = files.ToArray();
			ClM = ENCommonDialogResult.OK;
		}

		private NFile[] m_Files;
	}
}
