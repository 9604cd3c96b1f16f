/*
 * Exception with only a parameterless constructor, so no custom message.
 */
using System;
namespace Velvario.ProjectMac
{
	public class ProjectSaveOnCloudFailedException : Exception
	{
		public ProjectSaveOnCloudFailedException()
		{
		}
	}
}
