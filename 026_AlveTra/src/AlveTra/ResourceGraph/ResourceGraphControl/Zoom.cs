/*
 * Tracks a zoom level from 0 to 6 as a double and maps it, through the levels table, onto the top,
 * bottom and size indexes of the Unit or UnitUsage the constructor received. Whole levels are
 * table rows. Fractional levels such as 2.1 come from GetLevel and mark a state between rows.
 * Increase and Decrease assign currentLevel, which pushes the indexes to the target. Update only
 * stores the level.
 */
using System;

namespace AlveTra.ResourceGraph.ResourceGraphControl
{
	/// <summary>
	/// All the infor bout zooming
	/// </summary>
	public class Zoom
	{
		private Velvario.HPV_Solo.Screens.Resource_Graph.Unit unit;
		private Velvario.HPV_Solo.Screens.Task_Usage.UnitUsage unitUsage;

		private double m_CurrentLevel = 2;
		public double currentLevel
		{
			get
			{
				return m_CurrentLevel;
			}
			set
			{
				m_CurrentLevel = value;
				// Adding 0.1 before truncating maps a fractional level to a row: 2.1 becomes 2,
				// 3.9 becomes 4, and -0.9 becomes 0.
				var intVal = (int)(value + 0.1);
				/* Resource Loading */
				if (unit != null)
				{
					// The write order depends on direction: top is set first when the new bottom
					// is below the current top; otherwise bottom is set first.
					if (levels[intVal,1] < unit.topUnitsIndex) // Zoom out
					{
						unit.topUnitsIndex = levels[intVal,0];
						unit.bottomUnitsIndex = levels[intVal,1];
					}
					else // Zoom In
					{
						unit.bottomUnitsIndex = levels[intVal,1];
						unit.topUnitsIndex = levels[intVal,0];
					}
					unit.sizeIndex = levels[intVal,2];
				}
				/* Task Usage loading */
				else if( unitUsage != null )
				{
					if( levels[intVal,1] < unitUsage.topUnitsIndex ) // Zoom out
					{
						unitUsage.topUnitsIndex = levels[intVal,0];
						unitUsage.bottomUnitsIndex = levels[intVal,1];
					}
					else // Zoom In
					{
						unitUsage.bottomUnitsIndex = levels[intVal,1];
						unitUsage.topUnitsIndex = levels[intVal,0];
					}
					unitUsage.sizeIndex = levels[intVal,2];
				}
			}
		}
		public int viewSize = 0;
		/// <summary>
		/// Each row holds the top, bottom and size index written for the level equal to its row
		/// number. GetLevel searches the same table the other way round.
		/// </summary>
		public int[,] levels = new int[,]{
		{3, 3, 4}, // out of range
		{3, 3, 2},
		{2, 3, 2},
		{1, 2, 2},
		{0, 1, 2},
		{0, 0, 2},
		{0, 0, 0}  // IN of range
		};

		// Constructor
		public Zoom(Velvario.HPV_Solo.Screens.Resource_Graph.Unit unit_ref)
		{
			unit = unit_ref;
		}

		public Zoom(Velvario.HPV_Solo.Screens.Task_Usage.UnitUsage unitUsage_ref)
		{
			unitUsage = unitUsage_ref;
		}

		// Methods
		public bool IsLastIn()
		{
			try
			{
				return currentLevel > 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool IsLastOut()
		{
			try
			{
				return currentLevel < 6;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Increase()
		{
			try
			{
				// Only exactly 6 stops here, so 5.1 still steps to 6. A negative level such as
				// -0.9 goes to 0; plain truncation would give 0 + 1 = 1.
				if (currentLevel == 6)// Reached border
					return;
				if (currentLevel < 0) // Back to the first level
				{
					currentLevel = 0;
				}
				else
				{
					currentLevel = (int)currentLevel + 1;
				}
			}
			catch (Exception)
			{
			}

		}

		public void Decrease()
		{
			try
			{
				if (currentLevel <= 0) // Reached border
					return;
				// A whole level steps down one row, for example 3 to 2. A fractional level instead
				// snaps to its own row, for example 2.1 to 2, which writes that row's indexes
				// again.
				if (currentLevel == (int)currentLevel) // On border
						currentLevel -= 1;
				else // Idle
					{
					currentLevel = (int)currentLevel;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// An exact match on all three values returns that row. Otherwise the last row matching top
		/// and bottom becomes idleLevel and is offset by -0.9 or +0.1; for example, (2,3,5) matches
		/// row 2, whose size 2 is not larger than 5, so the result is 2.1. Rows 0 and 1, and rows 5
		/// and 6, share their top and bottom, so the special cases below place those sizes: (3,3,3)
		/// gives 0.1 and (0,0,1) gives 5.1.
		/// </summary>
		public double GetLevel(int ZoomTop, int ZoomBottom, int SizeIndex)
		{
			try
			{
				var idleLevel = 2;
				for (int i = 0; i < 7; i++)
				{
					if (levels[i, 0] == ZoomTop && levels[i, 1] == ZoomBottom)
					{
						if (levels[i, 2] == SizeIndex)
							return i;
						else
							idleLevel = i;
					}
				}
				if (idleLevel == 1)
				{
					if (SizeIndex > 4)
						return -0.9; // Really out of range
					else if (SizeIndex == 3) return 0.1; // Optimal

				}
				if (idleLevel == 6)
				{
					if (SizeIndex > 2)
						return 4.1; // Optimal
					else if (SizeIndex == 1)
						return 5.1; // Really out of range
				}
				if (levels[idleLevel, 2] > SizeIndex) // Out of range
				{
					return idleLevel - 0.9;
				}
				else // In of range
				{
					return idleLevel + 0.1;
				}
			}
			catch (Exception)
			{
				return 2;
			}
		}

		public void Update(int ZoomTop, int ZoomBottom, int SizeIndex)
		{
			// Writes the backing field directly, so nothing is pushed to the Unit or UnitUsage.
			m_CurrentLevel = GetLevel(ZoomTop, ZoomBottom, SizeIndex);
		}
	}
}
