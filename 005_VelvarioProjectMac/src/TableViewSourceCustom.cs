/*
 * Supplies the table's rows from a list of command models. It keeps a filtered subset and a best
 * option that keyboard navigation moves through. Filter rebuilds the subset by prefix matching,
 * passes it to the TableViewCustomDelegate so both classes index the same list, and reloads the
 * table. MoveUpBestOption and MoveDownBestOption step the best option, copy it to the delegate's
 * BestOption so rows repaint with the highlight, reload, and scroll to it. The table's Delegate
 * must be a TableViewCustomDelegate for these calls.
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
	public class TableViewSourceCustom : NSTableViewDataSource
	{
		TellMeCellModel _bestOption = null;
		List<TellMeCellModel> _cellModels;
		List<TellMeCellModel> _filteredCellModels;
		NSTableView _tableView;
		MyDocument _document;
		int _allCellsCount;

		public TableViewSourceCustom(MyDocument document, NSTableView tableView, List<TellMeCellModel> cellModels)
		{
			_tableView = tableView;
			_cellModels = cellModels;
			_document = document;
			_filteredCellModels = cellModels;
			_allCellsCount = cellModels.Count;
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			// The row count follows the filtered list, so after each Filter the table shows only
			// the matches.
			return _filteredCellModels.Count;
		}

		public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{			
			var cellModel = _filteredCellModels[(int)row];
			// Builds the cell the same way as the delegate's GetViewForItem, including the
			// best-option styling and the enablement check.
			var view = TellMeControlHelper.CreateCell(cellModel);
			if (view != null)
			{
				var isBestOption = TellMeControlHelper.IsCellModelBestOption(_bestOption, cellModel);
				cellModel.IsEnabled = TellMeControlHelper.IsTableCellEnabled(cellModel.ButtonProperties, _document);
				TellMeControlHelper.UpdateCellAppearance(view, isBestOption, cellModel.IsEnabled);
			}
			return view;			
		}

		public void Filter(string searchText)
		{
			_bestOption = null;
			// An empty or null search brings back the full list with no best option.
			if (string.IsNullOrEmpty(searchText))
			{
				_filteredCellModels = _cellModels;
			}
			else
			{
				_filteredCellModels = _cellModels.FindAll(cell => MatchesFilter(cell, searchText));
				// Uses the same narrowing rule as SetFilteredData, which the call below applies
				// again.
				if(_filteredCellModels.Count > 0 && _filteredCellModels.Count < _allCellsCount)
				{
					_bestOption = _filteredCellModels[0];
				}
			}
			((_tableView.Delegate as TableViewCustomDelegate)).SetFilteredData(_filteredCellModels);
			_tableView.ReloadData();
		}

		private bool MatchesFilter(TellMeCellModel cellModel, string filter)
		{
			// A model with an empty title never matches.
			if (string.IsNullOrEmpty(cellModel.Title))
				return false;

			// Trimming makes a filter of "  sort " match the same titles as "sort".
			filter = filter.Trim();

			// Get the words in the title
			string title = cellModel.Title;
			// A title matches when any space-separated word starts with the trimmed filter,
			// ignoring case. For example, "Sort By Date" matches "da" and "by" but not "ate".
			var words = title.Split(' ', StringSplitOptions.None);

			// Check if any of the words start with the search text
			foreach (var word in words)
			{
				if (word.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			// Also check if the entire string starts with the search term
			if (title.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}

		public void MoveUpBestOption()
		{
			try
			{
				// Stays -1 when no row should be scrolled into view.
				var index = -1;
				if (_bestOption == null)
				{
					if (_filteredCellModels.Count > 0 && _filteredCellModels.Count <= _allCellsCount)
					{
						_bestOption = _filteredCellModels[_allCellsCount - 1];
						index = _allCellsCount - 1;
					}
				}
				else if (_bestOption.ButtonProperties != null && _filteredCellModels.Count > 0)
				{
					// When the best option has button properties, its position is found by
					// ButtonType; otherwise it is found by title in the branch below. If several
					// models share a type, the first one is taken.
					var currentIndex = _filteredCellModels.FindIndex(c => c.ButtonProperties != null && c.ButtonProperties.ButtonType == _bestOption.ButtonProperties.ButtonType);
					// Moving up from index 0 wraps to the last row: with 5 rows, index 0 goes to 4
					// and index 3 goes to 2. A best option that is no longer in the list (index
					// -1) also jumps to the last row.
					if (currentIndex == 0)
					{
						_bestOption = _filteredCellModels[_filteredCellModels.Count - 1];
						index = _filteredCellModels.Count - 1;
					}
					if (currentIndex < 0 || currentIndex >= _filteredCellModels.Count)
					{
						_bestOption = _filteredCellModels[_filteredCellModels.Count - 1];
						index = _filteredCellModels.Count - 1;
					}
					else if (currentIndex > 0)
					{
						_bestOption = _filteredCellModels[currentIndex - 1];
						index = currentIndex - 1;
					}
				}
				else
				{
					var currentIndex = _filteredCellModels.FindIndex(c => TellMeControlHelper.IsTitleEqual(c, _bestOption));
					if (currentIndex == 0)
					{
						_bestOption = _filteredCellModels[_filteredCellModels.Count - 1];
						index = _filteredCellModels.Count - 1;
					}
					if (currentIndex < 0 || currentIndex >= _filteredCellModels.Count)
					{
						_bestOption = _filteredCellModels[_filteredCellModels.Count - 1];
						index = _filteredCellModels.Count - 1;
					}
					else if (currentIndex > 0)
					{
						_bestOption = _filteredCellModels[currentIndex - 1];
						index = currentIndex - 1;
					}
				}

				((_tableView.Delegate as TableViewCustomDelegate)).BestOption = _bestOption;
				// ReloadData rebuilds the cells, so both the old and the new best option are
				// restyled.
				_tableView.ReloadData();
				if (index >= 0)
					_tableView.ScrollRowToVisible(index);
			}
			catch (Exception e)
			{
				// Errors are reported and swallowed so a key press never raises an exception to
				// the caller.
				Tracking.TrackError(e);
			}
		}

		public void MoveDownBestOption()
		{
			try
			{
				var index = -1;
				if (_bestOption == null)
				{
					// Moving down with no best option starts at row 0 and does not scroll, because
					// index stays -1.
					if (_filteredCellModels.Count > 0 && _filteredCellModels.Count <= _allCellsCount)
					{
						_bestOption = _filteredCellModels[0];
					}
				}
				else if (_bestOption.ButtonProperties != null && _filteredCellModels.Count > 0)
				{
					var currentIndex = _filteredCellModels.FindIndex(c => c.ButtonProperties != null && c.ButtonProperties.ButtonType == _bestOption.ButtonProperties.ButtonType);
					// Moving down from the last row wraps to 0. With 5 rows, index 4 goes to 0 and
					// index 1 goes to 2. An index of -1 goes to row 0.
					if (currentIndex == _filteredCellModels.Count - 1)
					{
						_bestOption = _filteredCellModels[0];
						index = 0;
					}
					else if (currentIndex < 0 || currentIndex > _filteredCellModels.Count)
					{
						_bestOption = _filteredCellModels[0];
						index = 0;
					}
					else if (currentIndex < _filteredCellModels.Count)
					{
						_bestOption = _filteredCellModels[currentIndex + 1];
						index = currentIndex + 1;
					}
				}
				else
				{
					var currentIndex = _filteredCellModels.FindIndex(c => TellMeControlHelper.IsTitleEqual(c, _bestOption));
					if (currentIndex == _filteredCellModels.Count - 1)
					{
						_bestOption = _filteredCellModels[0];
						index = 0;
					}
					else if (currentIndex < 0 || currentIndex > _filteredCellModels.Count)
					{
						_bestOption = _filteredCellModels[0];
						index = 0;
					}
					else if (currentIndex < _filteredCellModels.Count)
					{
						_bestOption = _filteredCellModels[currentIndex + 1];
						index = currentIndex + 1;
					}
				}

				((_tableView.Delegate as TableViewCustomDelegate)).BestOption = _bestOption;
				_tableView.ReloadData();
				if (index >= 0)
					_tableView.ScrollRowToVisible(index);
			}
			catch (Exception e)
			{
				Tracking.TrackError(e);
			}
		}
	}
}
