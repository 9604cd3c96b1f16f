/*
 * Page record that adds the grid rows and columns a page shows, as ordered index lists filled in
 * by the report computations.
 */
using System;
using ValdeTra.Support.Collections;

namespace CylaNex
{
	public class PageInfoSimpleReport : PageInfoBase, IDisposable
	{
		public ArrayList			GridRowsIndexes = new ArrayList();
		public ArrayList			GridColumnsIndexes = new ArrayList();
		
		/// <summary>
		/// Reads the list's last entry, so the list must be non-empty.
		/// </summary>
		public int					LastRowIndex
		{
			get
            {
                return (int)GridRowsIndexes[GridRowsIndexes.Count - 1];
            }
		}
		
		public int					LastColumnIndex
		{
			get
            {
                return (int)GridColumnsIndexes[GridColumnsIndexes.Count - 1];
            }
		}
		
		public PageInfoSimpleReport ()
		{
		}
		
		public void Dispose ()
		{
		}
	}
}
