using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Field ids of the columns the autofilter treats apart.
	/// </summary>
	public enum Fields
	{
		ResourceName = Column.RESOURCE_NAME,
		ResourceNotes = Column.RESOURCE_NOTES,
		TaskName = Column.TASK_NAME,
		Duration = Column.TASK_DURATION,
		TaskCustomText1 = Column.TASK_TEXT1,
		OutlineLevel = Column.TASK_OUTLINE_LEVEL,
		TaskNotes = Column.TASK_NOTES,
		AssignIndicatorName = Column.TASK_INDICATORS,
		RegularDuration = Column.TASK_MANUAL_DURATION
	}

	/// <summary>
	/// Field ids of the grid view's name and hyperlink cells. The hyperlink GUID, site address and
	/// screen tip parts have no column of their own, so no cell carries their ids.
	/// </summary>
	public enum FieldType
	{
		Name = Column.TASK_NAME,
		Hyperlink = Column.TASK_HYPERLINK,
		HyperlinkAddress = Column.TASK_HYPERLINK_ADDRESS,
		HyperlinkSubAddress = Column.TASK_HYPERLINK_SUBADDRESS,
		HyperlinkResourceGuid = -1,
		HyperlinkTaskGuid = -2,
		HyperlinkProjectGuid = -3,
		HyperlinkSiteAddress = -4,
		HyperlinkScreenTip = -5
	}

	/// <summary>
	/// Task field ids the Gantt chart view edits by dragging.
	/// </summary>
	public static class FieldsTask
	{
		public const int PERCENTAGE = Column.TASK_PERCENT_COMPLETE;
		public const int START = Column.TASK_START;
		public const int PREDECESSORS = Column.TASK_PREDECESSORS;
	}
}
