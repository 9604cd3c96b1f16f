/*
 * Supplies a table view with rows from an array of divisions and re-sorts that array by name when
 * the table's sort descriptors change, keeping the selected division selected. Delete and edit
 * requests come in as row indexes and go out to the caller's callbacks as the division at that
 * index.
 */
using System;
using System.Linq;

using AppKit;
using Foundation;
using SolroTro;

namespace Velvario.ProjectMac.Unify.Divisions {
	public class DivisionsDataSource : NSTableViewDataSource {

		public Action<DivisionInformation> OnDeleteDivision;
		public Action<DivisionInformation> OnEditDivision;
		public Action OnSortDescriptorChanged;

		private DivisionInformation[] _divisionsList;

		public DivisionsDataSource (DivisionInformation[] divisionsList) {
			_divisionsList = divisionsList;
		}

		/// <summary>
		/// Sorting is always by Name, and only the first descriptor's Ascending flag is used. The
		/// array must hold at least one descriptor.
		/// </summary>
		public void Sort(NSSortDescriptor[] sortDescriptors)
		{
			string key = sortDescriptors[0].Key;
			bool ascending = sortDescriptors[0].Ascending;
			DivisionInformation[] sortedList = null;

			if (ascending)
			{
				sortedList = _divisionsList.OrderBy(division => division.Name).ToArray();
			}
			else
			{
				sortedList = _divisionsList.OrderByDescending(division => division.Name).ToArray();
			}

			if (sortedList != null)
			{
				_divisionsList = sortedList;
			}
		}

		public override void SortDescriptorsChanged (NSTableView tableView, NSSortDescriptor[] oldDescriptors)
		{
			// The selected division is captured before sorting, because its row index points to a
			// different division afterwards.
			DivisionInformation selectedDivision = (tableView.SelectedRow >= 0) ? _divisionsList[(int)tableView.SelectedRow] : null;

			NSSortDescriptor[] newDescriptors = tableView.SortDescriptors;

			Sort (newDescriptors);

			tableView.ReloadData ();

			if (OnSortDescriptorChanged != null) {
				OnSortDescriptorChanged ();
			}

			if (selectedDivision == null) {
				return;
			}

			int counter = 0;
			bool found = false;

			// Finds the division by reference, and counter ends at its new row index.
			foreach (var division in _divisionsList) {
				if (division == selectedDivision) {
					found = true;
					break;
                }
				counter++;
			}

			if (found) {
				// Passing false replaces the table's selection with this one row.
				tableView.SelectRow (counter, false);
			}
		}

		public override nint GetRowCount (NSTableView tableView) {
			return _divisionsList.Length;
		}

        public void UpdateDivisionsList(DivisionInformation[] divisionsList) {
			_divisionsList = divisionsList;
		}

        public DivisionInformation[] GetDivisions() {
			return _divisionsList;
		}

		/// <summary>
		/// The index must be valid for the current, possibly re-sorted, array, or the lookup
		/// throws.
		/// </summary>
		public void DeleteDivision (int index) {
            DivisionInformation div = _divisionsList[index];

			if (OnDeleteDivision != null) {
				OnDeleteDivision (div);
			}
		}

		public void EditDivision (int index) {
            DivisionInformation div = _divisionsList [index];

			if (OnEditDivision != null) {
				OnEditDivision (div);
			}
		}
	}
}
