/*
 * Acts as the table delegate for a filtered list of command models. It builds each cell view and
 * one CustomTableRowView per row, and keeps the best option that the rows highlight. It runs the
 * command behind a row when that row is selected, or when
 * PerformClickOnBestOptionIfSearchBarReturn is called. TableViewSourceCustom replaces the filtered
 * list through SetFilteredData, so both classes index rows against the same list. A command either
 * clicks the model's button or, for models flagged with specific behaviour, opens a dialog chosen
 * by the button's ribbon type. After that the best option is cleared, the popover is hidden and
 * the selection is removed.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.TellMeMore;

namespace Velvario.ProjectMac
{
	public class TableViewCustomDelegate : NSTableViewDelegate
	{ 
		TellMeCellModel _bestOption = null;
		List<TellMeCellModel> _cellModels;
		List<TellMeCellModel> _filteredCellModels;
		NSTableView _tableView;
		MyDocument _document;
		/// <summary>
		/// Size of the full list when the delegate is built. It tells a filter that narrows the
		/// list apart from one that matches everything.
		/// </summary>
		int _allCellsCount;

		public TellMeCellModel BestOption { get => _bestOption; set => _bestOption = value; }

		public TableViewCustomDelegate(MyDocument document, NSTableView tableView, List<TellMeCellModel> cellModels)
		{
			_tableView = tableView;
			_cellModels = cellModels;
			_document = document;
			_tableView.Style = NSTableViewStyle.FullWidth;
			_filteredCellModels = cellModels;
			_allCellsCount = cellModels.Count;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// The row indexes the filtered list, so it must line up with the row count the data
			// source reports.
			var cellModel = _filteredCellModels[(int)row];
			var view = TellMeControlHelper.CreateCell(cellModel);
			if (view != null)
			{
				var isBestOption = TellMeControlHelper.IsCellModelBestOption(_bestOption, cellModel);
				// Enablement is recomputed against the document each time a cell is created. It is
				// stored on the model, where SelectionDidChange reads it.
				cellModel.IsEnabled = TellMeControlHelper.IsTableCellEnabled(cellModel.ButtonProperties, _document);
				TellMeControlHelper.UpdateCellAppearance(view, isBestOption, cellModel.IsEnabled);
			}
			return view;
			
		}

		public override NSTableRowView CoreGetRowView(NSTableView tableView, nint row)
		{
			var cellModel = _filteredCellModels[(int)row];
			return new CustomTableRowView(this, cellModel);
		}

		public void SetFilteredData(List<TellMeCellModel> filteredCellModels)
		{
			_bestOption = null;
			_filteredCellModels = filteredCellModels;
			// A best option is picked only when the filter narrows the list without emptying it.
			// With 40 models, 3 matches make the first match the best option; 40 matches or 0
			// matches leave none.
			if (_filteredCellModels.Count > 0 && _filteredCellModels.Count < _allCellsCount)
			{
				_bestOption = _filteredCellModels[0];
			}
		}

		public List<TellMeCellModel> GetFilteredCellModels()
		{
			return _filteredCellModels;
		}

		[Export("tableViewSelectionDidChange:")]
		public  void  SelectionDidChange(NSNotification n)
		{
			try
			{
				// Exits when there is no table, when a list is empty, or when the selected row
				// lies past the filtered list. A cleared selection (-1) gets past this check and
				// is caught by the range test below.
				if (_tableView == null || _cellModels.Count == 0 || _filteredCellModels.Count == 0 || _filteredCellModels.Count <= (int)_tableView.SelectedRow)
				{
					return;
				}
				var selectedIndex = (int)_tableView.SelectedRow;
				if (selectedIndex >= 0 && selectedIndex < _cellModels.Count)
				{
					// Selecting a disabled row does nothing.
					if (!_filteredCellModels[selectedIndex].IsEnabled)
					{
						return;
					}
					var button = _filteredCellModels[selectedIndex].Button;
					if (button != null)
					{
						if (_filteredCellModels[selectedIndex].HasSpecificBehaviour)
						{
							PerformClickOnSpecificBehaviourButton(button);
						}
						else
						{
							// A FontViewButton is clicked only when IsDuplicated is true.
							// Otherwise the method returns at once and leaves the best option and
							// the selection unchanged.
							if (button is FontViewButton fft)
							{
								if (!fft.IsDuplicated)
									return;							
							}
							button.PerformClick(this);
						}
						_bestOption = null;
						(_document as MyDocument)?.TellMeControlController.HideTellMePopover();
					}
				}
			}
			catch (Exception e)
			{
				// Errors are reported and swallowed so the reset below still runs.
				Tracking.TrackError(e);
			}
			_bestOption = null;
			// Clearing the selection means a later click on the same row counts as a new selection
			// change.
			_tableView.SelectRow(-1, false);
		}

		public void PerformClickOnBestOptionIfSearchBarReturn()
		{
			try
			{
				// Does nothing when there is no best option. SetFilteredData leaves it null for
				// empty filters and for filters that match everything.
				if (_filteredCellModels.Count > _allCellsCount || _bestOption == null)
				{
					return;
				}

				var button = _bestOption.Button;
				if (button != null)
				{
					if (_bestOption.HasSpecificBehaviour)
					{
						PerformClickOnSpecificBehaviourButton(button);
					}
					else
					{						
						if (button is FontViewButton fft)
						{
							if (!fft.IsDuplicated)
								return;							
						}
						button.PerformClick(this);
					}
				}
				_bestOption = null;
				(_document as MyDocument)?.TellMeControlController.HideTellMePopover();
			}
			catch (Exception e)
			{
				Tracking.TrackError(e);
			}
			_bestOption = null;
			_tableView.SelectRow(-1, false);
		}

		public void PerformClickOnSpecificBehaviourButton(NSButton button)
		{
			// Filter is the default type for buttons that are neither LockableButton nor
			// LeftImageLockableButton, so those buttons open the filter dialog.
			var buttonType = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Filter;
			if (button is LockableButton lb)
			{
				buttonType = lb.ButtonTypeProperty;
			}
			else if (button is LeftImageLockableButton llb)
			{
				buttonType = llb.ButtonTypeProperty;
			}
			switch (buttonType)
			{
				case ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Sort:
					HandleProjectSortClick();
					break;
				case ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Filter:
					HandleProjectFilterClick();
					break;
				case ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Group:
					HandleProjectGroupClick();
					break;
				case ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Table:
					HandleProjectTablesClick();
					break;
				// Any other ribbon type does nothing.
				default:
					break;
			}
		}

		private void HandleProjectSortClick()
		{
			// In the store build, the app delegate may show a prompt instead. A true result means
			// the dialog is not opened. The other three handlers follow the same pattern.
			if (AppDelegate.InStore)
			{
				if ((NSApplication.SharedApplication.Delegate as AppDelegate).ShowEditorRequiredOrGetStartedForStoreApp())
					return;
			}
			new SortByWindow(_document).showDialog();			
		}

		private void HandleProjectFilterClick()
		{
			if (AppDelegate.InStore)
			{
				if ((NSApplication.SharedApplication.Delegate as AppDelegate).ShowEditorRequiredOrGetStartedForStoreApp())
					return;
			}
			new MoreFiltersWindow(_document).showDialog();			
		}

		private void HandleProjectGroupClick()
		{
			if (AppDelegate.InStore)
			{
				if ((NSApplication.SharedApplication.Delegate as AppDelegate).ShowEditorRequiredOrGetStartedForStoreApp())
					return;
			}
			new MoreGroupsWindow(_document).showDialog();			
		}

		private void HandleProjectTablesClick()
		{
			if (AppDelegate.InStore)
			{
				if ((NSApplication.SharedApplication.Delegate as AppDelegate).ShowEditorRequiredOrGetStartedForStoreApp())
					return;
			}
			new MoreTablesWindow(_document).showDialog();
		}		
	}
}
