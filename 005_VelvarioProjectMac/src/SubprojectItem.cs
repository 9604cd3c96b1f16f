/*
 * Holds a task unique id and whether the item comes from cloud.
 */
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	public class SubprojectItem
	{
		public bool IsFromCloud { get; set; }
		public int TaskUniqueId { get; set; }
	}
}
