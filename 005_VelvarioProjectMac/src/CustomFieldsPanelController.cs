/*
 * Drives a macOS report-designer side panel where the user chooses which fields a chart or table
 * element shows, along with its category, filter, grouping, sort, outline level and hierarchy
 * setting, for tasks, resources or goals. Initialize must run first: it stores the document and
 * project file, builds a fresh FieldsPanelModel through SetuPanel, loads the localized labels and
 * then attaches the combobox handlers. The ordered list of selected field ids in _fields is shared
 * by the checkbox tree, the reorderable list view and the model. Tree checks, list reorders and
 * list deletions all rewrite _fields, and InvokeFieldsChange then copies it into the model and
 * raises FieldsPanelModelUpdated. Each combobox handler changes one model property, returns early
 * when the value is unchanged, records a tracking event and raises the same callback. The frame
 * methods size the list at 20 points per selected field, up to 160, and give the tree the space
 * below the fields label that the list does not use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.VisualReports;
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.src.support.RiskManagement;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.support.VisualReports;
using ValdeTra.src.support.VisualReports.FieldsPanelLists;
using MppClassType = ValdeTra.Mpp.ClassType;
using MppFilterValue = ValdeTra.Mpp.FilterValue;
using ReportFilterValue = CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Registers the controller with the Objective-C runtime under this name so the nib can create
	/// it.
	/// </summary>
	[Register("CustomFieldsPanelController")]
	public class CustomFieldsPanelController : NSViewController
	{
		private MyDocument _document;
		private MPPFile _mfile;
		/// <summary>
		/// Category captured at the end of SetuPanel. Until the next SetuPanel it can differ from
		/// the model's category, and SetListAndTree and GetFieldsIdUsingName both read this field.
		/// </summary>
		private FieldCategory _category;
		private FieldTypes _classType;
		private FieldsPanelModel _fieldsPanelModel;
		private ReportVisualElement _visualElement;
		/// <summary>
		/// Ordered ids of the selected fields. It is a separate list from the model's array and
		/// reaches the model only through InvokeFieldsChange.
		/// </summary>
		private List<int> _fields;
		/// <summary>
		/// Height of one list row. The list is 20 × field count tall, capped by _listViewMaxHeight,
		/// so at most 8 rows show before the list scrolls.
		/// </summary>
		private readonly int _rowHeight = 20;
		private readonly int _listViewMaxHeight = 160;

		private bool _initialized;
		/// <summary>
		/// When true, FilterComboxSelectedIndexChanged accepts a filter without showing the
		/// filter-values dialog.
		/// </summary>
		private bool _isDuringSetContentUsingVisualElementData;
		/// <summary>
		/// Set while the filter handler reselects the previous filter itself, so the nested
		/// SelectionChanged event returns at once.
		/// </summary>
		private bool _duringRevertFilterChange;

		public FieldTypes ClassType => _classType;

		/// <summary>
		/// Raised with the same model instance after every accepted change, whether to fields,
		/// filter, group, sort, outline, hierarchy, category or timescale.
		/// </summary>
		public Action<FieldsPanelModel> FieldsPanelModelUpdated;

		public FieldsPanelModel FieldsPanelModel => _fieldsPanelModel;

		public ReportVisualElement VisualElement => _visualElement;

		/// <summary>
		/// The setter replaces the list outright. Later tree and list events then edit the new
		/// list.
		/// </summary>
		public List<int> Fields
		{
			get => _fields;
			set => _fields = value;
		}

		/// <summary>
		/// Used when the controller is unarchived from a nib.
		/// </summary>
		[Export("initWithCoder:")]
		public CustomFieldsPanelController(NSCoder coder) : base(coder)
		{
		}

		public CustomFieldsPanelController(NativeHandle handle) : base(handle)
		{
		}

		/// <summary>
		/// Loads the "CustomFieldsPanel" nib from the main bundle.
		/// </summary>
		public CustomFieldsPanelController() : base("CustomFieldsPanel", NSBundle.MainBundle)
		{
		}

		public new CustomFieldsPanel View => (CustomFieldsPanel)base.View;

		public NSOutlineView Tree => treeView;

		public CustomFieldsListView List => fieldsListView;

		public NSTextField SetFieldsLabel => setFiledsLabel;

		/// <summary>
		/// Adds a tracking area covering the view's bounds, owned by this controller, for mouse
		/// enter and exit events. The edit button stays hidden until SetEditButtonVisibility
		/// decides.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			var options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways;
			var trackingArea = new NSTrackingArea(View.Bounds, options, this, null);
			View.AddTrackingArea(trackingArea);
			editButton.Hidden = true;
		}

		public bool Initialized => _initialized;

		/// <summary>
		/// SetuPanel runs before the combobox handlers are attached. The comboboxes are therefore
		/// filled and their selections set without those handlers attached. This is the only call
		/// to InitializeComboboxesEvents, so the handlers are attached once even if SetuPanel runs
		/// again.
		/// </summary>
		public void Initialize(MyDocument document, ReportVisualElement reportVisualElement, FieldTypes classType)
		{
			_document = document;
			_mfile = _document.mppFile;
			_classType = classType;
			SetuPanel(reportVisualElement);
			InitializeLanguages();
			InitializeComboboxesEvents();
			_initialized = true;
		}

		/// <summary>
		/// Can be called again with another visual element. It rebuilds the model from defaults for
		/// that element and resets all controls from the new model.
		/// </summary>
		public void SetuPanel(ReportVisualElement visualElement)
		{
			// Read before _visualElement is replaced, so it records whether the previous element
			// was a chart. On the first call it is false because no element is set yet.
			var isDuringVisualType = _visualElement is ChartVisualElement;
			_visualElement = visualElement;
			SetFieldsPanelModel();
			SetPanelComboxesItems();
			InitPanelUsingModel();
			InitializeListsEvents();
			// `is` binds tighter than `==`, so the flag is true only when chart-ness changed. For
			// example, a table replaced by a chart gives !false == true, which is true, while a
			// chart replaced by a chart gives !true == true, which is false.
			SetTreeAndListViewsFrameAndLocation(!isDuringVisualType == _visualElement is ChartVisualElement);
			SetEditButtonVisibility();
			// Stored last so that SetListAndTree above compared the old category with the new
			// model's category.
			_category = _fieldsPanelModel.Category;
		}

		/// <summary>
		/// Builds a default model for the current class type from the file and element, and treats
		/// any type other than Task or Resource as Goal. ToList copies the fields so later edits to
		/// _fields leave the model's array alone until InvokeFieldsChange.
		/// </summary>
		private void SetFieldsPanelModel()
		{
			if (_classType == FieldTypes.Task)
			{
				_fieldsPanelModel = VisualElementHelper.CreateDefaultTaskFieldsPanelModel(_mfile, _visualElement);
			}
			else if (_classType == FieldTypes.Resource)
			{
				_fieldsPanelModel = VisualElementHelper.CreateDefaultResourceFieldsPanelModel(_mfile, _visualElement);
			}
			else
			{
				_fieldsPanelModel = VisualElementHelper.CreateDefaultGoalFieldsPanelModel(_visualElement);
			}
			_fields = _fieldsPanelModel.Fields.ToList();
		}

		/// <summary>
		/// Goal panels stop after the tree and list. Resource panels also skip the outline and
		/// hierarchy controls, which only task panels use.
		/// </summary>
		private void InitPanelUsingModel()
		{
			SetListAndTree();
			if (_classType == FieldTypes.Goal)
			{
				return;
			}
			SetSortByValueToCombox(sortCombobox, _fieldsPanelModel.SortBy);
			SetComboxSelectedElement(categoryCombobox, VisualElementHelper.GetLangTitleForCatgory(_mfile, _fieldsPanelModel.Category));
			// With no filter in the model, selects the class's "all" filter title. The Goal
			// default is an empty string, but goal panels never reach this line.
			SetComboxSelectedElement(filterCombobox, _fieldsPanelModel.Filter ?? GetDefaultFilterValue());
			SetComboxSelectedElement(groupCombobox, _fieldsPanelModel.GroupBy ?? _mfile.Lang.ValueForKey("kGroup_NoTask"));
			if (_classType == FieldTypes.Resource)
			{
				return;
			}
			SetOutlineValueToCombox(outlineCombobox, _fieldsPanelModel.OutlineLevel);
			showHierarcyCheckbox.State = _fieldsPanelModel.ShowHierarchy ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		/// <summary>
		/// Re-initializes the list every time. The tree gets a new delegate and data source on
		/// first setup, or when the category moves into or out of Time. For example, Time to Cost
		/// rebuilds the tree, while Cost to Cost keeps the data source and only rechecks its nodes.
		/// </summary>
		private void SetListAndTree()
		{
			fieldsListView.Initialize(_mfile, this);
			if (!_initialized || (_category == FieldCategory.Time || _fieldsPanelModel.Category == FieldCategory.Time) && _category != _fieldsPanelModel.Category)
			{
				treeView.Delegate = new CustomFieldsTreeViewDelegate(treeView);
				treeView.DataSource = new CustomFieldsTreeViewDataSource(this, _mfile);
				treeView.RefusesFirstResponder = true;
				treeScrollView.DocumentView = treeView;
			}
			else
			{
				if (treeView.DataSource != null)
					((CustomFieldsTreeViewDataSource)treeView.DataSource).CheckNodes();
			}
			// Reloads in both branches so the tree reflects the current check states.
			treeView.ReloadData();
		}

		private string GetDefaultFilterValue()
		{
			switch (_classType)
			{
				case FieldTypes.Goal:
					return string.Empty;
				case FieldTypes.Task:
					return _mfile.Lang.ValueForKey("kFilter_All_Tasks");
				case FieldTypes.Resource:
					return _mfile.Lang.ValueForKey("kFRMFilter_Filters_AllResources");
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Table elements hide both the edit button and the category combo. For charts in the Time
		/// category, the combo is narrowed to end 3 points before the edit button. For other
		/// categories it is stretched to the tree's right edge; with the combo at X 20 and the tree
		/// at X 10 and 200 wide, its width becomes 190 and it ends at 210.
		/// </summary>
		private void SetEditButtonVisibility()
		{
			if (_visualElement is TableVisualElement)
			{
				editButton.Hidden = true;
				categoryCombobox.Hidden = true;
			}
			else
			{
				if (_fieldsPanelModel.Category == FieldCategory.Time)
				{
					editButton.Hidden = false;
					var width = editButton.Frame.X - categoryCombobox.Frame.X - 3;
					categoryCombobox.Frame = new CoreGraphics.CGRect(categoryCombobox.Frame.Location, new CoreGraphics.CGSize(width, categoryCombobox.Frame.Height));
				}
				else 
				{
					var width = treeScrollView.Frame.Width - (categoryCombobox.Frame.X - (treeScrollView.Frame.X));
					categoryCombobox.Frame = new CoreGraphics.CGRect(categoryCombobox.Frame.Location, new CoreGraphics.CGSize(width, categoryCombobox.Frame.Height));
					editButton.Hidden = true;
				}
			}
		}

		/// <summary>
		/// Each handler is attached only when its event is still null, so repeated SetuPanel calls
		/// do not stack duplicates. A freshly rebuilt tree data source has no OnUpdateNode handler
		/// yet and gets a new one.
		/// </summary>
		private void InitializeListsEvents()
		{
			if (fieldsListView.OnUpdateFiledsOrder == null)
			{
				// After a drag reorder, _fields is rebuilt from the list's titles in their new
				// order and then pushed to the model.
				fieldsListView.OnUpdateFiledsOrder += () =>
				{
					UpdateCheckedFieldOnListItemsOrderChange();
					InvokeFieldsChange();
				};
			}
			if (fieldsListView.OnDeleteListItem == null)
			{
				// After a deletion, _fields is rebuilt from the remaining list items and the list
				// shrinks by a row. Then the field is removed by id and its tree node is
				// unchecked.
				fieldsListView.OnDeleteListItem +=
					fieldTitle =>
					{
						UpdateCheckedFieldOnListItemsOrderChange();
						ChangeTreeAndListViewsFrameAndLocation(false);
						var fieldId = GetFieldsIdUsingName(fieldTitle);
						// Titles that do not resolve to an id leave the tree and the model
						// untouched.
						if (fieldId >= 0)
						{
							UpdateFieldsListOnCheckEvent(fieldId, false);
							((CustomFieldsTreeViewDataSource)treeView.DataSource).UpdateNodeStateOnListDeleteItem(fieldId);
							InvokeFieldsChange();
						}
					};
			}
			// A tree checkbox toggle adds or removes the id, grows or shrinks the frames by one
			// row and refreshes the list before notifying.
			if (((CustomFieldsTreeViewDataSource)treeView.DataSource).OnUpdateNode == null)
			{
				((CustomFieldsTreeViewDataSource)treeView.DataSource).OnUpdateNode +=
					(fieldId, state) =>
					{
						UpdateFieldsListOnCheckEvent(fieldId, state);
						ChangeTreeAndListViewsFrameAndLocation(state);
						fieldsListView.SetListView(false);
						InvokeFieldsChange();
					};
			}
		}

		/// <summary>
		/// Only charts have a timescale. The dialog starts from the chart's current timescale, and
		/// the model changes only when the OK handler sees a timescale different from the old one.
		/// </summary>
		private void EditButtonClick(object sender, EventArgs ev)
		{
			if (_visualElement is ChartVisualElement chart)
			{
				var oldTimescale = chart.Timescale;
				var chartTimescaleDialog = new ChartTimescaleDialog(_document, chart.Timescale);
				chartTimescaleDialog.OkButtonActivated += () =>
				{
					if (oldTimescale == chartTimescaleDialog.ChartTimescale)
					{
						return;
					}

					_fieldsPanelModel.Timescale = chartTimescaleDialog.ChartTimescale;
					FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
				};
				chartTimescaleDialog.ShowDialog();
			}

		}
		 
		/// <summary>
		/// Every class type gets the category, filter, group and sort handlers and the edit button
		/// handler. Outline and hierarchy handlers are attached only for tasks.
		/// </summary>
		private void InitializeComboboxesEvents()
		{
			this.categoryCombobox.SelectionChanged += (s, e) => CategoryComboxSelectedIndexChanged();
			this.filterCombobox.SelectionChanged += (s, e) => FilterComboxSelectedIndexChanged();
			this.groupCombobox.SelectionChanged += (s, e) => GroupComboxSelectedIndexChanged();
			this.sortCombobox.SelectionChanged += (s, e) => SortComboxSelectedIndexChanged();
			editButton.Activated += EditButtonClick;
			if (_classType == FieldTypes.Task)
			{
				this.outlineCombobox.SelectionChanged += (s, e) => this.OutlineComboxSelectedIndexChanged();
				this.showHierarcyCheckbox.Activated += (s, e) => this.CheckBoxCheckedChanged();
			}
		}

		/// <summary>
		/// Hands the model an array snapshot of _fields, so later list edits need another call to
		/// reach the model.
		/// </summary>
		private void InvokeFieldsChange()
		{
			_fieldsPanelModel.Fields = _fields.ToArray();
			FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
		}

		/// <summary>
		/// Checking appends the id to the end, so the list keeps the order in which fields were
		/// checked. Duplicates are not added, and unchecking removes the id. For example, [5,9]
		/// plus a check on 3 gives [5,9,3], and checking 9 again leaves it unchanged. Negative ids
		/// are ignored.
		/// </summary>
		private void UpdateFieldsListOnCheckEvent(int fieldId, bool isChecked)
		{
			if (fieldId < 0)
			{
				return;
			}

			if (isChecked)
			{
				if (_fields.Count == 0 || !_fields.Contains(fieldId))
				{
					_fields.Add(fieldId);
				}
			}
			else
			{
				if (_fields.Count != 0 && _fields.Contains(fieldId))
				{
					_fields.Remove(fieldId);
				}
			}
		}

		/// <summary>
		/// Rebuilds _fields in the list's display order by mapping each title back to an id. Titles
		/// that do not resolve are dropped, and a null item list leaves _fields unchanged.
		/// </summary>
		private void UpdateCheckedFieldOnListItemsOrderChange()
		{
			var listItems = fieldsListView.GetListDataSourceItems();
			if (listItems == null)
			{
				return;
			}
			_fields.Clear();
			foreach (var item in listItems)
			{
				var id = GetFieldsIdUsingName(item);
				if (id >= 0)
				{
					_fields.Add(id);
				}
			}
		}

		/// <summary>
		/// Resolves a displayed title to a field id, using the class type and the stored _category.
		/// </summary>
		private int GetFieldsIdUsingName(string name)
		{
			int resultId;
			// Goal panels first try goal-specific fields. If that fails, they use task column ids
			// shifted by 2000, so a task column with id 12 becomes 2012.
			if (_classType == FieldTypes.Goal)
			{

				resultId = ProjectGoalFields.GetFieldIdByName(_mfile.Lang, name);
				if (resultId == -1)
				{
					resultId = 2000 + _mfile.Column_Titles.GetFieldIDByTitle(MppClassType.Task, name);
				}
			}
			else if (_classType == FieldTypes.Task && _category == FieldCategory.Time)
			{
				// Task fields in the Time category are timephased fields, which have their own
				// title lookup.
				resultId = _mfile.Lang.GetTaskTimephasedFieldIdByTitle(name);
			}
			else
			{
				resultId = _mfile.Column_Titles.GetFieldIDByTitle(_classType == FieldTypes.Task ? MppClassType.Task : MppClassType.Resource, name);
			}

			return resultId;
		}

		/// <summary>
		/// Lays out the list and tree from scratch, using the current field count.
		/// </summary>
		public void SetTreeAndListViewsFrameAndLocation(bool updatedVisualElementType = false)
		{
			var isDuringTableVisual = _visualElement is TableVisualElement;
			// The fields label moves only when the element type changed after setup, or on first
			// setup for a table. Table layouts hide the category row and add 35 to the label's Y;
			// other layouts subtract 35.
			if ((updatedVisualElementType && _initialized) || (!_initialized && isDuringTableVisual))
			{
				categoryLabel.Hidden = categoryCombobox.Hidden = isDuringTableVisual;
				setFiledsLabel.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(setFiledsLabel.Frame.X, setFiledsLabel.Frame.Y + (35 * (isDuringTableVisual ? 1 : -1))), setFiledsLabel.Frame.Size);
			}
			CoreGraphics.CGRect listFrame = fieldsListView.EnclosingScrollView.Frame;
			CoreGraphics.CGRect treeFrame = treeView.EnclosingScrollView.Frame;

			// For example, 3 fields give a 60-point list, and 10 fields give 200, which is capped
			// to 160.
			var tempHeight = _rowHeight * _fields.Count;
			if (tempHeight > _listViewMaxHeight)
			{
				tempHeight = _listViewMaxHeight;
			}

			// The tree's total space is the gap between the fields label and the list's current Y,
			// less a 10-point margin. With the label at 400 and the list at 40 that is 350, so 3
			// fields leave the tree 290.
			var treeHeight = (int)(setFiledsLabel.Frame.Y - fieldsListView.EnclosingScrollView.Frame.Y - 10);
			fieldsListView.EnclosingScrollView.Frame = new CoreGraphics.CGRect(listFrame.Location, new CoreGraphics.CGSize(listFrame.Width, tempHeight));
			// The tree starts 7 points past the list's new frame.
			treeView.EnclosingScrollView.Frame = new CoreGraphics.CGRect(treeFrame.X, listFrame.Y + tempHeight + 7, treeFrame.Width, treeHeight - tempHeight);
		}

		/// <summary>
		/// Adjusts the existing frames by one 20-point row instead of recomputing them. Both frames
		/// are also set to the tree scroll view's width.
		/// </summary>
		public void ChangeTreeAndListViewsFrameAndLocation(bool ischecked)
		{
			CoreGraphics.CGRect listFrame = fieldsListView.EnclosingScrollView.Frame;
			CoreGraphics.CGRect treeFrame = treeView.EnclosingScrollView.Frame;
			var width = treeScrollView.Frame.Width;
			if (ischecked)
			{
				// Grows only while the result stays within 160. A 140-point list grows to 160, and
				// a 160-point list stays as it is while the tree keeps its frame.
				if (listFrame.Height + _rowHeight <= _listViewMaxHeight)
				{
					fieldsListView.EnclosingScrollView.Frame = new CoreGraphics.CGRect(listFrame.Location.X, listFrame.Location.Y,
						width, listFrame.Height + _rowHeight);
					treeView.EnclosingScrollView.Frame = new CoreGraphics.CGRect(treeFrame.Location.X, treeFrame.Location.Y + _rowHeight,
						width, treeFrame.Height - _rowHeight);
				}
			}
			else
			{
				// The list gives up and the tree reclaims a row only when the list is now under the
				// cap. While 8 or more fields remain, the list stays at 160 and the tree never shrank for them.
				if (_rowHeight * _fields.Count < _listViewMaxHeight)
				{
					fieldsListView.EnclosingScrollView.Frame = new CoreGraphics.CGRect(listFrame.Location.X, listFrame.Location.Y,
						width, listFrame.Height - _rowHeight);
					treeView.EnclosingScrollView.Frame = new CoreGraphics.CGRect(treeFrame.Location.X, treeFrame.Location.Y - _rowHeight,
					width, treeFrame.Height + _rowHeight);
				}
			}
		}

		/// <summary>
		/// A null value, or one not found among the items, selects the first item.
		/// </summary>
		private void SetComboxSelectedElement(StrictComboBox comboBox, string value)
		{
			var index = value == null ? 0 : comboBox.items.IndexOf(value);
			comboBox.SelectItem(index >= 0 ? index : 0);
		}

		/// <summary>
		/// The helper maps the sort criteria to an item position. Positions above the item count
		/// select the first item.
		/// </summary>
		private void SetSortByValueToCombox(StrictComboBox comboBox, SortCriterion[] sort)
		{
			if (_classType == FieldTypes.Task || _classType == FieldTypes.Resource)
			{ 
				var index = _classType == FieldTypes.Task ? VisualElementHelper.GetTaskSortIndexByValue(sort) : VisualElementHelper.GetResourceSortIndexByValue(sort);
				comboBox.SelectItem(index > comboBox.items.Count ? 0 : index);
			}
		}

		/// <summary>
		/// Positions above the item count or below zero select the first item.
		/// </summary>
		private void SetOutlineValueToCombox(StrictComboBox comboBox, int level)
		{
			if (_classType == FieldTypes.Task || _classType == FieldTypes.Resource)
			{ 
				var index = VisualElementHelper.GetOutlineLevelIndexByLevel(level);
				comboBox.SelectItem(index > comboBox.items.Count || index < 0 ? 0 : index);
			}
		}

		/// <summary>
		/// Group and outline labels get a colon appended to their localized text. The other labels
		/// use the text as returned.
		/// </summary>
		private void InitializeLanguages()
		{
			categoryLabel.StringValue = MyDocument.GetRibbonText("Designer_FieldsPanel_Select_Category");
			filterLabel.StringValue = MyDocument.GetRibbonText("kFRMFilter");
			groupLabel.StringValue = MyDocument.GetRibbonText("kBubbleView_GroupBy") + ":";
			outlineLabel.StringValue = MyDocument.GetRibbonText("kInsertColumn_OutlineLevel") + ":";
			sortLabel.StringValue = MyDocument.GetRibbonText("kFRMSort_SortBy");

			showHierarcyCheckbox.Cell.Title = MyDocument.GetRibbonText("kFRM_ReportDefinition_ShowHierarchy");
			setFiledsLabel.StringValue = MyDocument.GetRibbonText("Designer_FieldsPanel_Selected_Fields_Title");

			editButton.Title = MyDocument.GetRibbonText("kNotificationSystemButtonEdit");
		}

		/// <summary>
		/// Only runs once the filter items exist. Outline items are checked separately because only
		/// task panels assign them.
		/// </summary>
		private void ClearComboboxesItems()
		{
			if (filterCombobox.items != null)
			{
				filterCombobox.items.Clear();
				groupCombobox.items.Clear();
				categoryCombobox.items.Clear();
				sortCombobox.items.Clear();
				if (outlineCombobox.items != null)
				{
					outlineCombobox.items.Clear();
				}
			}
		}

		/// <summary>
		/// Only task and resource panels enable these controls and fill them. Goal panels get
		/// disabled controls, gray labels and no items.
		/// </summary>
		private void SetPanelComboxesItems()
		{
			var isNotConnectivityMap = _classType == FieldTypes.Task || _classType == FieldTypes.Resource;
			filterCombobox.Enabled = groupCombobox.Enabled = categoryCombobox.Enabled = showHierarcyCheckbox.Enabled =
				outlineCombobox.Enabled = sortCombobox.Enabled = isNotConnectivityMap;
			categoryLabel.TextColor = filterLabel.TextColor = groupLabel.TextColor =
				outlineLabel.TextColor = sortLabel.TextColor = isNotConnectivityMap ? NSColor.Black : NSColor.LightGray;
			if (isNotConnectivityMap)
			{
				ClearComboboxesItems();
				var classType = _classType == FieldTypes.Task ? MppClassType.Task : MppClassType.Resource;
				var tempfilters = new List<string>();
				// Lists named filters of the matching class only.
				foreach (Filter filter in _mfile.Filters)
				{
					if (!string.IsNullOrEmpty(filter.Name) && filter.Type == classType)
					{
						tempfilters.Add(filter.Name);
					}
				}
				filterCombobox.items = tempfilters;

				var tempGroups = new List<string>();
				foreach (Group group in _mfile.Groups)
				{
					// Groups must be named, match the class and not group assignments. Risk groups
					// appear only when the risk feature is available and risk management is
					// enabled in the file.
					if (!string.IsNullOrEmpty(group.Name) && group.Type == classType && !group.GroupAssignments &&
						(!group.IsRisk || (RiskManagementSystem.FeatureAvailable && _mfile.RiskManagement.Enabled)))
					{
						tempGroups.Add(group.Name);
					}
				}
				groupCombobox.items = tempGroups;

				if (_classType == FieldTypes.Resource)
				{
					showHierarcyCheckbox.Enabled = outlineCombobox.Enabled = false;
					outlineLabel.TextColor = NSColor.LightGray;
				}
				else
				{
					outlineCombobox.items = VisualElementHelper.GetOutlineComboxItems(_mfile).ToArray();
				}

				if (_classType == FieldTypes.Task)
				{
					categoryCombobox.items = VisualElementHelper.GetChartCategories(_mfile, true).ToArray();
					// Item positions matter here: SortComboxSelectedIndexChanged passes the
					// selected position to GetTaskSortBy or GetResourceSortBy. Tasks have six
					// options and resources four.
					sortCombobox.items = new List<string>() { MyDocument.GetRibbonText("Designer_FieldsPanel_NO_Sort"),
					    MyDocument.GetRibbonText("kFRMSort_ByFinish"),
						MyDocument.GetRibbonText("kFRMSort_ByCost"),
						MyDocument.GetRibbonText("kFRMSort_ByStart"),
						MyDocument.GetRibbonText("kFRMSort_ByPriority"),
						MyDocument.GetRibbonText("kFRMSort_ByID")};
				}
				else
				{
					categoryCombobox.items = VisualElementHelper.GetChartCategories(_mfile, false).ToArray();
					sortCombobox.items = new List<string>() { MyDocument.GetRibbonText("Designer_FieldsPanel_NO_Sort"),
						MyDocument.GetRibbonText("kFRMSort_ByCost"),
						MyDocument.GetRibbonText("kFRMSort_ByName"),
						MyDocument.GetRibbonText("kFRMSort_ByID")};
				}
			}
		}
		
		/// <summary>
		/// For task panels with a real grouping, the outline combo is forced to its third item if
		/// there is one, and hierarchy is turned on. Those values are written to the model even
		/// when the group name is unchanged, but the callback only fires when the group name
		/// changes.
		/// </summary>
		private void GroupComboxSelectedIndexChanged()
		{
			var currentGroup = GetSelectedGroup();
			if (currentGroup == null)
			{
				return;
			}
			if (_classType == FieldTypes.Task && !currentGroup.IsNoGroup)
			{
				if (outlineCombobox.items.Count > 2)
				{
					outlineCombobox.SelectItem(2);
				}
				showHierarcyCheckbox.State = NSCellStateValue.On;
				_fieldsPanelModel.OutlineLevel = VisualElementHelper.GetSelectedOutlineLevel((int) outlineCombobox.SelectedIndex);
				_fieldsPanelModel.ShowHierarchy = showHierarcyCheckbox.State == NSCellStateValue.On;
			}

			if (currentGroup == null || currentGroup.Name == null || _fieldsPanelModel.GroupBy == currentGroup?.Name)
			{
				return;
			}

			_fieldsPanelModel.GroupBy = currentGroup?.Name;
			Tracking.Track_VisualReports(Tracking.VisulReports.BubbleView_ChartbyModelChanged);

			FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
		}

		/// <summary>
		/// Maps the selected position to sort criteria for the class and notifies only when the
		/// result differs from the model's.
		/// </summary>
		private void SortComboxSelectedIndexChanged()
		{
			var newSort = _classType == FieldTypes.Task
				? VisualElementHelper.GetTaskSortBy((int) sortCombobox.SelectedIndex)
				: VisualElementHelper.GetResourceSortBy((int) sortCombobox.SelectedIndex);

			if (_fieldsPanelModel.SortBy == newSort)
			{
				return;
			}

			_fieldsPanelModel.SortBy = newSort;
			Tracking.Track_VisualReports(Tracking.VisulReports.BubbleView_SortbyModelChanged);

			FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
		}

		private void OutlineComboxSelectedIndexChanged()
		{
			var newOutline = VisualElementHelper.GetSelectedOutlineLevel((int) outlineCombobox.SelectedIndex);
			if (_fieldsPanelModel.OutlineLevel == newOutline)
			{
				return;
			}
			_fieldsPanelModel.OutlineLevel = newOutline;
			Tracking.Track_VisualReports(Tracking.VisulReports.BubbleView_OutlineLevelModelChanged);
			FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
		}

		private void CheckBoxCheckedChanged()
		{
			var showHears = showHierarcyCheckbox.State == NSCellStateValue.On;
			if (_fieldsPanelModel.ShowHierarchy == showHears)
			{
				return;
			}

			_fieldsPanelModel.ShowHierarchy = showHears;
			Tracking.Track_VisualReports(Tracking.VisulReports.BubbleView_ShowHierarchyModelChanged);
			FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
		}

		/// <summary>
		/// Looks up the selected title among groups of the current class and returns null when none
		/// matches.
		/// </summary>
		private Group GetSelectedGroup()
		{
			var groupName = groupCombobox.items[(int)groupCombobox.SelectedIndex].ToString();
			var classType = _classType == FieldTypes.Task ? MppClassType.Task : MppClassType.Resource;

			return _mfile.Groups.Cast<Group>().Where(g => g.Type == classType).FirstOrDefault(g => g.Name == groupName);
		}

		private Filter GetSelectedFilter()
		{
			var filterName = filterCombobox.items[(int)filterCombobox.SelectedIndex].ToString();
			var classType = _classType == FieldTypes.Task ? MppClassType.Task : MppClassType.Resource;
			return _mfile.Filters.Cast<Filter>().Where(f => f.Type == classType).FirstOrDefault(f => f.Name == filterName);
		}

		/// <summary>
		/// For task charts, a switch into or out of Time replaces the model's fields with that
		/// category's defaults, resets the timescale and rebuilds the tree. _fields and _category
		/// are not touched here.
		/// </summary>
		private void CategoryComboxSelectedIndexChanged()
		{
			var isDuringTaskClass = _classType == FieldTypes.Task;
			FieldCategory newCategory;
			if (isDuringTaskClass)
			{
				newCategory = VisualElementHelper.GetTaskFieldsCategoryByIndex((int)categoryCombobox.SelectedIndex);
			}
			else
			{
				newCategory = VisualElementHelper.GetResourceFieldsCategoryByIndex((int)categoryCombobox.SelectedIndex);
			}
			if (isDuringTaskClass && _visualElement is ChartVisualElement && newCategory != _fieldsPanelModel.Category)
			{
				if (newCategory == FieldCategory.Time || _fieldsPanelModel.Category == FieldCategory.Time)
				{
					_fieldsPanelModel.Fields = TaskChartElementFieldsLists.GetDefaultFieldsByCategory(newCategory);
					_fieldsPanelModel.Timescale = new ChartTimescale();
					((CustomFieldsTreeViewDataSource)treeView.DataSource).ReinitializeTreeOnCategory(newCategory);
				}
			}
			// An unchanged category ends here, after any Time reset above. Otherwise the edit
			// button layout follows the new category.
			if (_fieldsPanelModel.Category == newCategory)
			{
				return;
			}
			_fieldsPanelModel.Category = newCategory;
			SetEditButtonVisibility();
			Tracking.Track_VisualReports(Tracking.VisulReports.BubbleView_CategoryModelChanged);
			FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
		}

		/// <summary>
		/// Collects each interactive value of a filter that requests values, tagged with its row
		/// and value index. Filters that request no values, or have no interactive values, set an
		/// empty array on the model.
		/// </summary>
		private void SetInteractiveFilterValues(Filter filter)
		{
			var filterValues = new List<ReportFilterValue>();
			if (filter.RequestValues)
			{
				for (var rowIndex = 0; rowIndex < filter.Rows.Count; rowIndex++)
				{
					var row = filter.Rows[rowIndex] as Filter.Row;
					if (row != null)
					{
						for (var valueIndex = 0; valueIndex < row.Values.Count; valueIndex++)
						{
							var filterValue = row.Values[valueIndex] as MppFilterValue;
							if (filterValue != null)
							{
								if (filterValue.IsInteractive)
								{
									var newValue = new ReportFilterValue() { FilterRowIndex = rowIndex, ValueIndex = valueIndex, Value = filterValue.Value };
									if (newValue.Value is long)
										newValue.Value = Convert.ToInt32(newValue.Value); //old existing version supports ints yet.
									filterValues.Add(newValue);
								}
							}
						}
					}
				}
			}
			_fieldsPanelModel.SetFilterValues(filterValues.ToArray());
		}

		/// <summary>
		/// Handles a filter pick. If the new filter requests values and the document's dialog
		/// reports false, the previous filter stays selected in the combo and the model is left
		/// unchanged.
		/// </summary>
		private void FilterComboxSelectedIndexChanged()
		{
			if (_duringRevertFilterChange)
				return;

			var classType = _classType == FieldTypes.Task ? MppClassType.Task : MppClassType.Resource;

			var filterValue = filterCombobox.items[(int)filterCombobox.SelectedIndex];
			var newFilter = _mfile.Filters.Cast<Filter>().FirstOrDefault(f => f.Type == classType && f.Name == filterValue.ToString());

			bool filterChangeAccepted = true;
			if (!_isDuringSetContentUsingVisualElementData && newFilter != null && newFilter.RequestValues)
			{
				if (_document?.ShowFilterValuesDialogIfNcessary(newFilter) == false)
				{
					filterChangeAccepted = false;
					if (_visualElement is ChartVisualElement)
					{
						// Elements that are not charts are cast to TableVisualElement to read
						// their current filter.
						filterValue = ((ChartVisualElement)_visualElement).Filter;
					}
					else
					{
						filterValue = ((TableVisualElement)_visualElement).Filter;
					}
				}
			}
			if (filterChangeAccepted)
			{
				// A null title, or one equal to the model's current filter, changes nothing.
				if (filterValue == null || _fieldsPanelModel.Filter == filterValue)
				{
					return;
				}

				SetInteractiveFilterValues(newFilter);
				_fieldsPanelModel.Filter = filterValue?.ToString();

				Tracking.Track_VisualReports(Tracking.VisulReports.BubbleView_FilterbyModelChanged);

				FieldsPanelModelUpdated?.Invoke(_fieldsPanelModel);
			}
			else
			{
				// Reselecting raises SelectionChanged again, and the flag makes that nested call
				// return at once. A previous filter that is not among the items leaves the combo
				// as it is.
				_duringRevertFilterChange = true;
				int index = filterCombobox.items.IndexOf(filterValue);
				if (index > -1)
					filterCombobox.SelectItem(index);

				_duringRevertFilterChange = false;
			}
		}

		/// <summary>
		/// Outlets are connected by the nib when the view loads.
		/// </summary>
		[Outlet]
		StrictComboBox categoryCombobox { get; set; }

		[Outlet]
		NSTextField categoryLabel { get; set; }

		[Outlet]
		NSButton editButton { get; set; }

		[Outlet]
		CustomFieldsListView fieldsListView { get; set; }

		[Outlet]
		StrictComboBox filterCombobox { get; set; }

		[Outlet]
		NSTextField filterLabel { get; set; }

		[Outlet]
		StrictComboBox groupCombobox { get; set; }

		[Outlet]
		NSTextField groupLabel { get; set; }

		[Outlet]
		StrictComboBox outlineCombobox { get; set; }

		[Outlet]
		NSTextField outlineLabel { get; set; }

		[Outlet]
		NSTextField setFiledsLabel { get; set; }

		[Outlet]
		NSButton showHierarcyCheckbox { get; set; }

		[Outlet]
		StrictComboBox sortCombobox { get; set; }

		[Outlet]
		NSTextField sortLabel { get; set; }

		[Outlet]
		NSScrollView treeScrollView { get; set; }

		[Outlet]
		NSOutlineView treeView { get; set; }

		/// <summary>
		/// Disposes each outlet and clears its reference. The null checks let this run when an
		/// outlet was never connected or was already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (categoryCombobox != null)
			{
				categoryCombobox.Dispose();
				categoryCombobox = null;
			}

			if (categoryLabel != null)
			{
				categoryLabel.Dispose();
				categoryLabel = null;
			}

			if (fieldsListView != null)
			{
				fieldsListView.Dispose();
				fieldsListView = null;
			}

			if (filterCombobox != null)
			{
				filterCombobox.Dispose();
				filterCombobox = null;
			}

			if (filterLabel != null)
			{
				filterLabel.Dispose();
				filterLabel = null;
			}

			if (groupCombobox != null)
			{
				groupCombobox.Dispose();
				groupCombobox = null;
			}

			if (groupLabel != null)
			{
				groupLabel.Dispose();
				groupLabel = null;
			}

			if (outlineCombobox != null)
			{
				outlineCombobox.Dispose();
				outlineCombobox = null;
			}

			if (outlineLabel != null)
			{
				outlineLabel.Dispose();
				outlineLabel = null;
			}

			if (setFiledsLabel != null)
			{
				setFiledsLabel.Dispose();
				setFiledsLabel = null;
			}

			if (showHierarcyCheckbox != null)
			{
				showHierarcyCheckbox.Dispose();
				showHierarcyCheckbox = null;
			}

			if (sortCombobox != null)
			{
				sortCombobox.Dispose();
				sortCombobox = null;
			}

			if (sortLabel != null)
			{
				sortLabel.Dispose();
				sortLabel = null;
			}

			if (treeScrollView != null)
			{
				treeScrollView.Dispose();
				treeScrollView = null;
			}

			if (treeView != null)
			{
				treeView.Dispose();
				treeView = null;
			}

			if (editButton != null)
			{
				editButton.Dispose();
				editButton = null;
			}
		}

		/// <summary>
		/// Root view class of the nib, registered under its own name so the nib can create it. Its
		/// constructors only pass through to NSView.
		/// </summary>
		[Register("CustomFieldsPanel")]
		public class CustomFieldsPanel : NSView
		{
			[Export("initWithCoder:")]
			public CustomFieldsPanel(NSCoder coder) : base(coder)
			{
			}

			public CustomFieldsPanel(NativeHandle handle) : base(handle)
			{
			}
		}
	}
}
