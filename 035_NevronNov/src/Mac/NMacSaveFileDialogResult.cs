/*
 * Turns the URL chosen in a native save panel into the file of a save-file dialog result.
 * Initialize accepts only file-scheme URLs and may append ElM's default extension. It resolves the
 * path through the current file system and sets ClM to OK whether or not a file was resolved.
 */
using Nevron.Nov.IO;
using Nevron.Nov.UI;
using System.IO;

namespace Nevron.Nov.Mac
{
	public class NMacSaveFileDialogResult : NSaveFileDialogResult
	{
		public NMacSaveFileDialogResult(NSaveFileDialog dialog)
			: base(dialog)
		{
		}

		public override NFile File
		{
			get
			{
				return m_File;
			}
		}

		internal void Initialize(AppKit.NSSavePanel savePanel)
		{
			Foundation.NSUrl url = savePanel.Url;
			m_File = null;

			if (url != null && url.Scheme == "file")
			{
				try
				{
					// The extension is appended only when the path has none, the panel restricts
					// no file types but allows others, and the default is not blank; "report" with
					// default "txt" becomes "report.txt".
					string filePath = url.Path.Replace('/', Path.DirectorySeparatorChar);

                    // Append the default extension if present
                    if (!Path.HasExtension(filePath) && 
						savePanel.AllowedFileTypes == null && 
						savePanel.AllowsOtherFileTypes && 
						!string.IsNullOrWhiteSpace(ElM.DefaultExtension))
                    {
                        filePath = filePath + "." + ElM.DefaultExtension;
                    }

					// If resolving throws, File stays null.
					m_File = NFileSystem.Current.GetFile(filePath);
				}
				catch { }
			}

			ClM = ENCommonDialogResult.OK;
		}

		private NFile m_File;
	}
}
