/*
 * An exception that records which stage of the Nevron install failed and, when known, a fonts
 * folder path. Both are kept as properties and appear in the message.
 */
using System;

namespace QuasaZo
{
	public class NevronInstallException : Exception
	{
		public NevronInstallStage Stage { get; }
		public string FolderPath { get; }

		public NevronInstallException(NevronInstallStage stage, string folderPath)
			: base(BuildMessage(stage, folderPath))
		{
			Stage = stage;
			FolderPath = folderPath;
		}

		static string BuildMessage(NevronInstallStage stage, string folderPath)
		{
			// A null path leaves the sentence about the folder out of the message.
			if (folderPath != null)
			{
				return $"Nevron installation failed at {stage}. Fonts folder path is {folderPath}.";
			}

			return $"Nevron installation failed at {stage}.";
		}
	}
}
