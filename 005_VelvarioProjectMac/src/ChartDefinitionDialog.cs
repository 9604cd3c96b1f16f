/*
 * Edits a chart definition in a modal macOS dialog and shows a live preview of it. The constructor
 * stores the project file and a working ChartDefinition: a new one titled from a resource string,
 * or one built from the caller's definition. AwakeFromNib fills the combo boxes and the fields
 * outline from the file's filters, groups and columns, selects the entries that match the
 * definition, and only then attaches the change handlers. Most handlers write their control's
 * value back into ChartDefinition and redraw the preview. ShowDialog runs a modal loop that ends
 * when the window closes, and OK calls OkWasPressed before closing so the caller can read
 * ChartDefinition.
 */
using System;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using ValdeTra.Mpp;
using SolroTro.Funks;
using static ValdeTra.src.mpp.Report;
using Foundation;
using System.Linq;
using ValdeTra.src.support.Tracking;
using PrileFen.Reports.NewVisualReports;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register ("ChartDefinitionDialog")]
	public class ChartDefinitionDialog : NSWindowController
	{
		/// <summary>
		/// Invoked by OkButtonActivated only after at least one field is checked, and before the
		/// window closes, so ChartDefinition still holds the user's edits when it runs.
		/// </summary>
		public Action OkWasPressed;
		public readonly ChartDefinition ChartDefinition;

		private readonly MPPFile m_ParentFile;
		/// <summary>
		/// Maps a row index in the fields outline to a timephased field value. It is filled only
		/// for the Task_Time category, whose rows carry no column object to take an ID from.
		/// </summary>
		private readonly Dictionary<int, int> m_TaskTimeFieldsMapping = new Dictionary<int, int>();
		private bool m_Initialized;

		private ChartPreview _chartPreview;
		private Boolean _isNewChart;
		/// <summary>
		/// Rows of the fields outline, keyed by display name. For Task_Time the value is null and
		/// the field comes from m_TaskTimeFieldsMapping instead.
		/// </summary>
		private Dictionary<string, ColumnTitle> _fieldsList;

		[Outlet]
		private NSButton cancelButton { get; set; }

		[Outlet]
		private StrictComboBox categoryComboBox { get; set; }

		[Outlet]
		private NSTextField categoryLabel { get; set; }

		[Outlet]
		private NSTextField chartTitleLabel { get; set; }

		[Outlet]
		private NSTextField chartTitleTextField { get; set; }

		[Outlet]
		private StrictComboBox chartTypeComboBox { get; set; }

		[Outlet]
		private NSTextField chartTypeLabel { get; set; }

		[Outlet]
		private NSView chartView { get; set; }

		[Outlet]
		private NSBox fieldsBox { get; set; }

		[Outlet]
		private NSOutlineView fieldsOutlineView { get; set; }

		[Outlet]
		private StrictComboBox filterComboBox { get; set; }

		[Outlet]
		private NSTextField filterLabel { get; set; }

		[Outlet]
		private StrictComboBox groupByComboBox { get; set; }

		[Outlet]
		private NSTextField groupByLabel { get; set; }

		[Outlet]
		private NSButton helpBtn { get; set; }

		[Outlet]
		private StrictComboBox itemTypeComboBox { get; set; }

		[Outlet]
		private NSTextField itemTypeLabel { get; set; }

		[Outlet]
		private NSButton okButton { get; set; }

		[Outlet]
		private StrictComboBox outlineLevelComboBox { get; set; }

		[Outlet]
		private NSTextField outlineLevelLabel { get; set; }

		[Outlet]
		private NSBox previewBox { get; set; }

		public ChartDefinitionDialog(MPPFile file, ChartDefinition chartDefinition) : base("ChartDefinitionDialog")
		{
			m_ParentFile = file;
			// A null definition means a new chart. _isNewChart then makes InitChartTypes preselect
			// the line chart.
			if(chartDefinition == null)
			{
                ChartDefinition = new ChartDefinition
                {
                    Title = MyDocument.GetRibbonText("kFRM_ChartDefinition_NewChartTitle")
				};
				_isNewChart = true;
			}
			else
			{
				ChartDefinition = new ChartDefinition(chartDefinition);
				_isNewChart = false;
			}
		}

		public ChartDefinitionDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ChartDefinitionDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			Tracking.Track_DialogOpened(GetType().Name);
		}

		// Shared initialization code
		public override void AwakeFromNib ()
		{
			// The order below matters. Each Init method fills the items of a combo box before
			// InitWithChartDefinition selects entries by looking them up in those items.
			// InitFieldsCategoryList must run before InitFieldsList, which reads the selected
			// category. InitFieldsList must run before InitWithChartDefinition, which casts the
			// outline's data source. SetEvents comes last, so the selections made during setup
			// reach none of this class's handlers.
			base.AwakeFromNib();

			chartTitleTextField.StringValue = "My Chart";
			InitChartTypes();
			InitItemTypes();
			InitFilters();
			InitGroups();
			InitOutlineLevels();
			InitFieldsCategoryList();
			InitFieldsList ();
			InitChartPreview ();
			InitWithChartDefinition ();
			SetEvents();
			SetLanguage();
		}

		private void SetEvents()
		{
			cancelButton.Activated += CancelButtonActivated;
			okButton.Activated += OkButtonActivated;
			helpBtn.Activated += HelpBtn_Activated;
			chartTitleTextField.EditingEnded += ChartTitleTextChanged;
			chartTypeComboBox.SelectionChanged += ChartTypeSelectedIndexChanged;
			itemTypeComboBox.SelectionChanged += ItemTypesSelectedIndexChanged;
			filterComboBox.SelectionChanged += FiltersSelectedIndexChanged;
			groupByComboBox.SelectionChanged += GroupBySelectedIndexChanged;
			outlineLevelComboBox.SelectionChanged += OutlineLevelSelectedIndexChanged;
			categoryComboBox.SelectionChanged += FieldsCategorySelectedIndexChanged;
		}

		private void SetLanguage()
		{
			Window.Title = MyDocument.GetRibbonText("kFRM_ChartDefinition_Title");
			chartTitleLabel.StringValue = MyDocument.GetRibbonText("kFRM_ChartDefinition_ChartTitle");
			chartTypeLabel.StringValue = MyDocument.GetRibbonText("kFRM_ChartDefinition_ChartType");
			itemTypeLabel.StringValue = MyDocument.GetRibbonText("kFRM_ChartDefinition_ItemType");
			filterLabel.StringValue = MyDocument.GetRibbonText("kFRM_ChartDefinition_Filter");
			groupByLabel.StringValue = MyDocument.GetRibbonText("kFRM_ChartDefinition_GroupBy");
			outlineLevelLabel.StringValue = MyDocument.GetRibbonText("TASK_OUTLINE_LEVEL") + ":";
			fieldsBox.Title = MyDocument.GetRibbonText("kFRM_ChartDefinition_Fields");
			categoryLabel.StringValue = MyDocument.GetRibbonText("kFRM_ChartDefinition_Category");
			previewBox.Title = MyDocument.GetRibbonText("kFRM_ChartDefinition_Preview");
			okButton.Title = MyDocument.GetRibbonText("kOK");
			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
			helpBtn.Title = MyDocument.GetRibbonText("kHelp");
		}

		private void InitChartTypes()
		{
			// The order of entries is bar, column, line, pie. Selection works on localized text,
			// so each entry is matched through the same resource lookup.
			List<string> TypeList = new List<string>();
			TypeList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_BarChart"));
			TypeList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_ColumnChart"));
			TypeList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_LineChart"));
			TypeList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_PieChart"));
			chartTypeComboBox.items = TypeList;
			if (_isNewChart)
			{
                chartTypeComboBox.SelectItem(TypeList.IndexOf(MyDocument.GetRibbonText("kFRM_ChartDefinition_LineChart")));
			}
		}

		private void InitItemTypes()
		{
			// Index 0 is tasks and index 1 is resources. InitWithChartDefinition and
			// ItemTypesSelectedIndexChanged both depend on this mapping to IsResource.
			List<string> TypeList = new List<string>();
			TypeList.Add(MyDocument.GetRibbonText("kImportExcel_Tasks"));
			TypeList.Add(MyDocument.GetRibbonText("kImportExcel_Resources"));
			itemTypeComboBox.items = TypeList;
		}

		private void InitFilters()
		{
			// The list offers only filters of the current item type that don't prompt for values.
			// With no stored name, the filter is matched on its English name against the default.
			// Otherwise it is matched on its localized Name. When several filters match, the last
			// one wins.
			string ChartFilterName = ChartDefinition.FilterName;
			ClassType ClassType = ChartDefinition.IsResource ? ClassType.Resource : ClassType.Task;
			string DefaultNameKey = ChartDefinition.IsResource ? "All Resources" : "Active Tasks";
			var names = new List<string>();
			string selectedItem = string.Empty;
			foreach (Filter filter in m_ParentFile.Filters)
			{
				if (filter.Type == ClassType && filter.RequestValues == false) 
				{ 
					names.Add (filter.Name);

					if ((String.IsNullOrEmpty (ChartFilterName) && filter.EnglishName == DefaultNameKey) ||
						(ChartFilterName != null && ChartFilterName == filter.Name))
					{ 
						selectedItem = filter.Name;
					}
				}
			}
			// If nothing matched, selectedItem stays empty, IndexOf gives -1, and the empty name
			// is written back into the definition. The definition always ends up holding what the
			// box shows.
			filterComboBox.items = names;
			filterComboBox.SelectItem (names.IndexOf (selectedItem));
			ChartDefinition.FilterName = selectedItem;
		}

		private void InitGroups()
		{
			string ChartGroupName = ChartDefinition.GroupName;
			ClassType ClassType = ChartDefinition.IsResource ? ClassType.Resource : ClassType.Task;
			// Unlike filters, the default group is compared on its localized Name, so the key is
			// resolved through the resource lookup first. Groups whose English name is "Group by
			// Risk" are left out. GroupName is not written back here.
			string DefaultNameKey = MyDocument.GetRibbonText(ChartDefinition.IsResource ? "kGroup_NoResource" : "kGroup_NoTask");
			var names = new List<string>();
			string selectedItem = string.Empty;
			foreach (Group group in m_ParentFile.Groups)
			{
				if (group.Type == ClassType && group.EnglishName != "Group by Risk")
				{
					names.Add (group.Name);

					if ((string.IsNullOrEmpty (ChartGroupName) && group.Name == DefaultNameKey) ||
						(ChartGroupName != null && ChartGroupName == group.Name))
					{
						selectedItem = group.Name;
					}
				}
			}
			groupByComboBox.items = names;
			groupByComboBox.SelectItem (names.IndexOf (selectedItem));
		}

		private void InitOutlineLevels()
		{
			// Index 0 is the project summary, index 1 shows all, and indexes 2 to 10 are outline
			// levels 1 to 9. OutlineLevel maps to index OutlineLevel+1: -1 gives the summary, 0
			// gives show all, and 3 gives index 4, "level 3". OutlineLevelSelectedIndexChanged
			// reverses this by subtracting 1.
			List<string> TypeList = new List<string>();
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kFRMRep_ProjectSummary")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowAll")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "1")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "2")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "3")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "4")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "5")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "6")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "7")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "8")));
			TypeList.Add(MPPUtility.RemoveAmp(MyDocument.GetRibbonText("kProject_ShowOutlineLevel").Replace("%1", "9")));
			outlineLevelComboBox.items = TypeList;
			outlineLevelComboBox.SelectItem(ChartDefinition.OutlineLevel+1);
		}

		private void InitWithChartDefinition()
		{
			chartTitleTextField.StringValue = ChartDefinition.Title;
			itemTypeComboBox.SelectItem(ChartDefinition.IsResource ? 1 : 0);

			// With no series, the chart shows the line type and the name category of the item
			// type. Otherwise the first series decides the chart type and the category for the
			// whole dialog.
			if (ChartDefinition.Series.Count == 0)
			{
				chartTypeComboBox.SelectItem(chartTypeComboBox.items.IndexOf(MyDocument.GetRibbonText(ChartUtils.ChartTypeNames[ChartDefinition.DataSeries.Types.Line])));
				categoryComboBox.SelectItem (categoryComboBox.items.IndexOf (MyDocument.GetRibbonText (ChartDefinition.IsResource ? "kFRM_ChartDefinition_ResourceName" : "kFRM_ChartDefinition_TaskName")));
			}
			else
			{
				ChartDefinition.DataSeries.Types seriesType = ChartDefinition.Series[0].Type;
				ChartDefinition.DataSeries.Categories seriesCategory = ChartDefinition.Series[0].FieldCategory;

				chartTypeComboBox.SelectItem(chartTypeComboBox.items.IndexOf(MyDocument.GetRibbonText(ChartUtils.ChartTypeNames[seriesType])));
                categoryComboBox.SelectItem(categoryComboBox.items.IndexOf(MyDocument.GetRibbonText(ChartUtils.GetFieldCategory(m_ParentFile.Lang, seriesCategory, ChartDefinition.IsResource))));
				// The fields list is rebuilt here because its rows depend on the category just
				// selected. The rows must exist before they are checked below.
				InitFieldsList ();

				foreach (ChartDefinition.DataSeries series in ChartDefinition.Series)
				{
					// Each series is turned into a row index of the outline, and the search
					// depends on the category. For name categories, the loop counts rows until the
					// column ID equals the series field. For Task_Time, the mapping is searched in
					// reverse, and FirstOrDefault yields key 0 when no value matches. For
					// Resource_Name, First throws InvalidOperationException if no column has that
					// ID.
					var index = -1;
					if (seriesCategory == ChartDefinition.DataSeries.Categories.Task_Name || seriesCategory == ChartDefinition.DataSeries.Categories.Task_Resource_Names)
					{
						foreach (var entry in _fieldsList.Values)
						{
							index++;
							if (entry.ID == series.Field)
							{
								break;
							}
						}
					}
					else if (seriesCategory == ChartDefinition.DataSeries.Categories.Task_Time)
					{
						index = m_TaskTimeFieldsMapping.FirstOrDefault (x => x.Value == series.Field).Key;
					}
					else if (seriesCategory == ChartDefinition.DataSeries.Categories.Resource_Name)
					{
						index = _fieldsList.Values.ToList().IndexOf (_fieldsList.Values.Cast<ColumnTitle>().First (c => c.ID == series.Field));
					}
					((FieldsDataSource)fieldsOutlineView.DataSource).SetChecked(index);
				}
			}
		}

		private void InitFieldsCategoryList()
		{
			// Resources get only the resource-name category. Tasks get name, resource names and
			// time. The preselected task category follows the FieldCategory of the first series,
			// and falls back to task name when there are no series or for any other category.
			List<string> CategoryList = new List<string>();
			string selectedValue = string.Empty;
			// set options coherent with item type
			if (ChartDefinition.IsResource)
			{
				CategoryList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_ResourceName"));
				selectedValue = MyDocument.GetRibbonText("kFRM_ChartDefinition_ResourceName");
			}
			else
			{
				CategoryList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_TaskName"));
				CategoryList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_TaskResourceNames"));
				CategoryList.Add(MyDocument.GetRibbonText("kFRM_ChartDefinition_TaskTime"));
                if (ChartDefinition.Series.Count == 0)
                {
                    selectedValue = m_ParentFile.Lang.ValueForKey("kFRM_ChartDefinition_TaskName");
                }
                else 
                {
                    switch (ChartDefinition.Series[0].FieldCategory)
                    {
                        case ChartDefinition.DataSeries.Categories.Task_Time:
                            selectedValue = m_ParentFile.Lang.ValueForKey("kFRM_ChartDefinition_TaskTime");
                            break;
                        case ChartDefinition.DataSeries.Categories.Task_Resource_Names:
                            selectedValue = m_ParentFile.Lang.ValueForKey("kFRM_ChartDefinition_TaskResourceNames");
                            break;
                        default:
                            selectedValue = m_ParentFile.Lang.ValueForKey("kFRM_ChartDefinition_TaskName");
                            break;
                    }
                }
			}
			categoryComboBox.items = CategoryList;
			categoryComboBox.SelectItem(CategoryList.IndexOf(selectedValue));
		}

		private void InitFieldsList()
		{
			fieldsOutlineView.HeaderView = null;
			_fieldsList = new Dictionary<string, ColumnTitle>();
			// The category text comes from the selected item, or from the first item when nothing
			// is selected (SelectedIndex -1). The same text gives both the supported field numbers
			// and the category enum.
			int[] fields = 
                ChartUtils.GetSupportedFields(
                    m_ParentFile.Lang,
				    categoryComboBox.items[categoryComboBox.SelectedIndex == -1 ? 0 : (int)categoryComboBox.SelectedIndex],
				    ChartDefinition.IsResource);
            ChartDefinition.DataSeries.Categories category = ChartUtils.GetFieldCategoryFromString(
                m_ParentFile.Lang,
				categoryComboBox.items[categoryComboBox.SelectedIndex == -1 ? 0 : (int)categoryComboBox.SelectedIndex],
				ChartDefinition.IsResource);

			// The mapping is cleared in both branches, so after a rebuild it only describes
			// Task_Time rows, and only when that category is active.
			if (ChartDefinition.IsResource)
			{
				m_TaskTimeFieldsMapping.Clear ();
				foreach (int field in fields)
				{
					if (category == ChartDefinition.DataSeries.Categories.Resource_Name)
					{
						// Dictionary.Add throws on a duplicate display name, and the indexer may
						// throw for an unknown column. The empty catch skips such a field, so the
						// outline shows each name once.
						try
						{
							_fieldsList.Add(m_ParentFile.ColumnsResource[field].Name, m_ParentFile.ColumnsResource[field]);
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else
			{
				m_TaskTimeFieldsMapping.Clear ();
				foreach (int field in fields)
				{
					if (category == ChartDefinition.DataSeries.Categories.Task_Name)
					{
						try
						{
							_fieldsList.Add(m_ParentFile.ColumnsTask[field].Name, m_ParentFile.ColumnsTask[field]);
						} 
						catch (Exception)
						{
						}
					}
					else if (category == ChartDefinition.DataSeries.Categories.Task_Resource_Names)
					{
						_fieldsList.Add(m_ParentFile.ColumnsTask[field].Name, m_ParentFile.ColumnsTask[field]);
					}
					else if (category == ChartDefinition.DataSeries.Categories.Task_Time)
					{
						// The key is the row count before the add, so the key equals the row
						// index. For example, fields [a, b, c] give the mapping {0:a, 1:b, 2:c}.
						m_TaskTimeFieldsMapping.Add (_fieldsList.Count, field);
						_fieldsList.Add(m_ParentFile.Lang.GetTaskTimephasedFieldTitle((TaskTimephasedFields)field), null);
					}
				}
			}
			// Each call builds a new data source and delegate and subscribes FieldsListItemCheck
			// to the new source. The checked state of the old rows is therefore not carried over.
			var dataSource = new FieldsDataSource(_fieldsList);
			fieldsOutlineView.DataSource = dataSource;
			fieldsOutlineView.Delegate = new FieldsDelegate(dataSource);
			dataSource.OnNodeStateChanged += node => {FieldsListItemCheck(node);};
		}

		private void InitChartPreview()
		{
			_chartPreview = new ChartPreview();
			_chartPreview.ParentFile = m_ParentFile;
			// The preview fills chartView at the view's own origin and uses its size at setup
			// time.
			_chartPreview.Frame = new CGRect(0, 0, chartView.Frame.Width, chartView.Frame.Height);
			chartView.AddSubview(_chartPreview);
			RefreshPreview();
		}

		private void RefreshPreview()
		{
			// Every preview update pushes the whole current definition and then redraws. Handlers
			// call this after changing ChartDefinition.
			_chartPreview.SetDefinition(ChartDefinition);
			_chartPreview.Display();
		}

		private void FieldsCategorySelectedIndexChanged(object sender, EventArgs e)
		{
			// refresh fields list appropriate to the current Category
			InitFieldsList();
			// A category change rebuilds the rows, so series for fields of the old category are
			// dropped to keep the definition in step with the unchecked list.
			ChartDefinition.Series.Clear();
		}

		private void ChartTitleTextChanged(object sender, EventArgs e)
		{
			ChartDefinition.Title = chartTitleTextField.StringValue;
			RefreshPreview();
		}

		private void FieldsListItemCheck(FieldsOutlineNode node)
		{
			// The category is read from the box's current text. For Task_Time, node.Column is null
			// (see InitFieldsList), so the field comes from the row-to-field mapping. Otherwise it
			// is the column ID.
			ChartDefinition.DataSeries.Categories category = ChartUtils.GetFieldCategoryFromString(m_ParentFile.Lang, categoryComboBox.StringValue, ChartDefinition.IsResource);
			int field = 0;
			if (category == ChartDefinition.DataSeries.Categories.Task_Time)
			{
				field = m_TaskTimeFieldsMapping [node.Index];
			}
			else
			{
				field = node.Column.ID;
			}
			if (node.State == NodeState.UnChecked)
			{
				// Unchecking removes only the series with this category and field.
				ChartDefinition.Series.RemoveAll(series => series.FieldCategory == category && series.Field == field);
			}
			else if (node.State == NodeState.Checked)
			{
				// Checking first removes every series with this field, in any category, so each
				// field appears at most once. The new series takes its chart type from the chart
				// type box's current text.
				ChartDefinition.Series.RemoveAll(series => series.Field == field);
				ChartDefinition.DataSeries newSeries = new ChartDefinition.DataSeries
				{
					FieldCategory = category,
					Field = field,
					Type = ChartUtils.GetChartTypeFromString(m_ParentFile.Lang, chartTypeComboBox.StringValue)
				};
				ChartDefinition.Series.Add(newSeries);
			}
			RefreshPreview();
		}

		private void CancelButtonActivated(object sender, EventArgs e)
		{
			Close();
		}

		private void HelpBtn_Activated (object sender, System.EventArgs e)
		{
			MacUtils.OpenUrl (ExternalFunkLinkBuilder.GetLink(343));
		}

		private void OkButtonActivated(object sender, EventArgs e)
		{
			// OK with no checked field shows an alert and returns, and the dialog stays open.
			if (!((FieldsDataSource)fieldsOutlineView.DataSource).Nodes.Any(f => f.State == NodeState.Checked))
			{
				new NSAlert{MessageText = MyDocument.GetRibbonText("kFRM_ChartDefinition_NoFieldsSelected")}.RunModal();
				return;
			}
			if (OkWasPressed != null)
			{
				// The callback runs before Close. Close then raises windowWillClose, which ends
				// the modal loop in ShowDialog.
				OkWasPressed();
			}
			Close();
		}

		private void ChartTypeSelectedIndexChanged(object sender, EventArgs e)
		{
			// change current chart type
			foreach (ChartDefinition.DataSeries series in ChartDefinition.Series)
			{
				series.Type = ChartUtils.GetChartTypeFromString(m_ParentFile.Lang, chartTypeComboBox.items[(int)chartTypeComboBox.SelectedIndex]);
			}
			RefreshPreview();
		}

		private void FiltersSelectedIndexChanged(object sender, EventArgs e)
		{
			ChartDefinition.FilterName = filterComboBox.items[(int)filterComboBox.SelectedIndex];
			RefreshPreview();
		}

		private void GroupBySelectedIndexChanged(object sender, EventArgs e)
		{
			// A missing selection (-1) falls back to the first group.
			ChartDefinition.GroupName = groupByComboBox.items [groupByComboBox.SelectedIndex == -1 ? 0 : (int)groupByComboBox.SelectedIndex];
			RefreshPreview();
		}

		private void OutlineLevelSelectedIndexChanged(object sender, EventArgs e)
		{
			// This reverses the mapping in InitOutlineLevels. For example, index 0 gives -1, the
			// project summary, and index 4 gives level 3.
			ChartDefinition.OutlineLevel = (int)(outlineLevelComboBox.SelectedIndex - 1);
			RefreshPreview();
		}

		private void ItemTypesSelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 1 means resources, following the order set in InitItemTypes.
			ChartDefinition.IsResource = itemTypeComboBox.SelectedIndex == 1;
			// The default names are preset before the lists are rebuilt. Because FilterName and
			// GroupName are now non-empty, InitFilters and InitGroups select them by matching the
			// localized Name.
			ChartDefinition.FilterName = m_ParentFile.Lang.ValueForKey(ChartDefinition.IsResource ? "kFilter_All_Resources" : "kFilter_Active_Tasks");
			ChartDefinition.GroupName = m_ParentFile.Lang.ValueForKey(ChartDefinition.IsResource ? "kGroup_NoResource" : "kGroup_NoTask");
			InitFilters();
			InitGroups();
			// The series name fields of the previous item type, which the rebuilt lists no longer offer.
			ChartDefinition.Series.Clear();
			// Series are cleared before the category list is rebuilt, so InitFieldsCategoryList
			// sees no series and selects the name category of the new item type.
			InitFieldsCategoryList();
			InitFieldsList();
			// Outline levels apply only to tasks, so both the control and its label are hidden for
			// resources.
			outlineLevelLabel.Hidden = ChartDefinition.IsResource;
			outlineLevelComboBox.Hidden = ChartDefinition.IsResource;
			RefreshPreview();
		}

		public void ShowDialog()
		{
			// This blocks in the modal loop until WindowWillClose calls StopModal, then hides the
			// window.
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Any close, whether from OK or Cancel, ends the modal loop started by ShowDialog.
			NSApplication.SharedApplication.StopModal();
		}

		void ReleaseDesignerOutlets ()
		{
			// Each outlet is disposed and set to null. The null checks mean a second call skips
			// outlets that were already released.
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (categoryComboBox != null) {
				categoryComboBox.Dispose ();
				categoryComboBox = null;
			}

			if (categoryLabel != null) {
				categoryLabel.Dispose ();
				categoryLabel = null;
			}

			if (chartTitleLabel != null) {
				chartTitleLabel.Dispose ();
				chartTitleLabel = null;
			}

			if (chartTitleTextField != null) {
				chartTitleTextField.Dispose ();
				chartTitleTextField = null;
			}

			if (chartTypeComboBox != null) {
				chartTypeComboBox.Dispose ();
				chartTypeComboBox = null;
			}

			if (chartTypeLabel != null) {
				chartTypeLabel.Dispose ();
				chartTypeLabel = null;
			}

			if (chartView != null) {
				chartView.Dispose ();
				chartView = null;
			}

			if (fieldsBox != null) {
				fieldsBox.Dispose ();
				fieldsBox = null;
			}

			if (fieldsOutlineView != null) {
				fieldsOutlineView.Dispose ();
				fieldsOutlineView = null;
			}

			if (filterComboBox != null) {
				filterComboBox.Dispose ();
				filterComboBox = null;
			}

			if (filterLabel != null) {
				filterLabel.Dispose ();
				filterLabel = null;
			}

			if (groupByComboBox != null) {
				groupByComboBox.Dispose ();
				groupByComboBox = null;
			}

			if (groupByLabel != null) {
				groupByLabel.Dispose ();
				groupByLabel = null;
			}

			if (itemTypeComboBox != null) {
				itemTypeComboBox.Dispose ();
				itemTypeComboBox = null;
			}

			if (itemTypeLabel != null) {
				itemTypeLabel.Dispose ();
				itemTypeLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (outlineLevelComboBox != null) {
				outlineLevelComboBox.Dispose ();
				outlineLevelComboBox = null;
			}

			if (outlineLevelLabel != null) {
				outlineLevelLabel.Dispose ();
				outlineLevelLabel = null;
			}

			if (previewBox != null) {
				previewBox.Dispose ();
				previewBox = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
