using System.IO;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.Dialogs.Dashboard
{
	/// <summary>
	/// Reads the projects a dashboard gathers.
	/// </summary>
	public class DashboardDialog
	{
		/// <summary>
		/// Reads one dashboard project: from disk by path for type 0, else from the downloaded
		/// stream. quickprocessing reads it as a dashboard project, without its property sets.
		/// </summary>
		public static MPPFile ProcessDashboardProject(string path, int type, MemoryStream stream, bool quickprocessing, MyDocument document)
		{
			var file = new MPPFile(path, 0, document.mppFile.Lang, AppDelegate.GetGlobalMPP());
			file.IsDashboardProject = quickprocessing;
			file.OptionsViewDate = document.mppFile.OptionsViewDate;
			if (type == 0)
			{
				using (Stream input = StreamUtils.GetReadStream(path))
				{
					file.process(input);
				}
			}
			else
			{
				stream.Seek(0, SeekOrigin.Begin);
				file.process(stream);
			}
			// Read, not scheduled: its header takes the finish the file saved (the readers give it the start).
			file.ProjectHeader.FinishDate = file.ProjectHeader.SavedFinishDate;
			return file;
		}
	}
}
