/*
 * Keeps each task's place in a board-status column as a double, BoardStatusColumnOrderingId, where
 * ascending ids give the column order and NextAvailableBoardStatusColumnOrderingId is the free
 * value after it. Moves set a task's ids by arithmetic on its neighbours' values, so gaps shrink
 * with use. CheckForBalance finds zero, inverted or too-close ids and calls BalanceOrderingIds,
 * which rewrites every id in the list with fixed spacing.
 */
using System;
using System.Collections.Generic;
using Velvario;
using ValdeTra.Mpp;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.HPV_Solo.src.Screens.Task_Board
{
	public class BoardStatusColumnOrderingId: OrderingId
	{
		/// <summary>
		/// Reverses the caller's list in place and leaves it reversed, then assigns descending ids,
		/// so the original first task ends with the lowest id. Worked: index 1 gets
		/// 1.99866364066838 - 2 * 0.00111022302462 = 1.99644319461914, with next available
		/// 1.99755341764376.
		/// </summary>
		public override void BalanceOrderingIds(List<Task> columnTasks)
		{
			columnTasks.Reverse();

			var nextOrderingIdPass = NextOrderingIdPass;
			Task previousTask = null;
			for (var index = 0; index < columnTasks.Count; index++)
			{
				// At indexes 449, 899 and so on, the step is halved before assigning, so every
				// later task is spaced more tightly.
				if ((index + 1) % 450 == 0)
					nextOrderingIdPass = nextOrderingIdPass / 2;
				var task = columnTasks[index];
				if (index == 0)
				{
					task.BoardStatusColumnOrderingId = 1.99866364066838;
					task.NextAvailableBoardStatusColumnOrderingId = task.BoardStatusColumnOrderingId + 0.00310453276688;
				}
				else
				{
					task.BoardStatusColumnOrderingId = previousTask.BoardStatusColumnOrderingId - nextOrderingIdPass * 2;
					task.NextAvailableBoardStatusColumnOrderingId = task.BoardStatusColumnOrderingId + nextOrderingIdPass;
				}
				previousTask = task;
			}
		}

		/// <summary>
		/// Rebalances on zero ids, a next-available id below the id itself, or any task within
		/// Threshold of the previous task's id.
		/// </summary>
		public override void CheckForBalance(List<Task> columnTasks)
		{
			if (columnTasks.Count == 0)
				return;

			var firstTaskOrderingId = columnTasks[0].BoardStatusColumnOrderingId;
			var firstTaskNextAvailableOrderingId = columnTasks[0].NextAvailableBoardStatusColumnOrderingId;
			if (firstTaskOrderingId == 0.0 || firstTaskNextAvailableOrderingId == 0.0 || firstTaskOrderingId > firstTaskNextAvailableOrderingId)
			{
				BalanceOrderingIds(columnTasks);
				return;
			}


			// Only adjacent pairs in list order are compared; the first failing task triggers one
			// full rebalance and the method stops.
			for (var index = 1; index < columnTasks.Count; index++)
			{
				var task = columnTasks[index];
				if (task.BoardStatusColumnOrderingId == 0.0 || task.NextAvailableBoardStatusColumnOrderingId == 0.0 || task.BoardStatusColumnOrderingId > task.NextAvailableBoardStatusColumnOrderingId ||
				    Math.Abs(columnTasks[index - 1].BoardStatusColumnOrderingId - task.BoardStatusColumnOrderingId) <= Threshold)
				{
					BalanceOrderingIds(columnTasks);
					return;
				};
			}
		}

		/// <summary>
		/// Places the task at its neighbours' midpoint (1.0 and 1.2 give 1.1) and sets next
		/// available equal to the id, which CheckForBalance accepts; repeated moves into one gap
		/// halve it until it reaches Threshold.
		/// </summary>
		public override void MoveTaskBetween(Task task, Task aboveTask, Task belowTask)
		{
			task.BoardStatusColumnOrderingId = aboveTask.BoardStatusColumnOrderingId + (belowTask.BoardStatusColumnOrderingId - aboveTask.BoardStatusColumnOrderingId) / 2;
			task.NextAvailableBoardStatusColumnOrderingId = task.BoardStatusColumnOrderingId;
		}

		public override void MoveTaskFirst(Task task, Task firstTask)
		{
			if (firstTask == null)
			{
				task.BoardStatusColumnOrderingId = 1.99866364066838;
				task.NextAvailableBoardStatusColumnOrderingId = task.BoardStatusColumnOrderingId + 0.00310453276688;
				return;
			}

			// Reuses the first task's gap g to put the task 2g below it, with next available g
			// below. From a balanced first task: g = 0.00310453276688, next 1.9955591079015, id
			// 1.99245457513462.
			var normalFactor = firstTask.NextAvailableBoardStatusColumnOrderingId - firstTask.BoardStatusColumnOrderingId;
			task.NextAvailableBoardStatusColumnOrderingId = firstTask.BoardStatusColumnOrderingId - normalFactor;
			task.BoardStatusColumnOrderingId = 2 * task.NextAvailableBoardStatusColumnOrderingId - firstTask.BoardStatusColumnOrderingId;
		}

		public override void MoveTaskLast(Task task, Task lastTask)
		{
			// The task's id must be read from lastTask before lastTask's next is overwritten.
			// Example: last at 1.99866364066838 with next 2.00176817343526 gives the task
			// 2.00176817343526 and next 2.0039886194845, and last's next becomes 2.00021590705182.
			task.BoardStatusColumnOrderingId = lastTask.NextAvailableBoardStatusColumnOrderingId;
			task.NextAvailableBoardStatusColumnOrderingId = GetNextAvailableOrderingId(task.BoardStatusColumnOrderingId);
			lastTask.NextAvailableBoardStatusColumnOrderingId = (task.BoardStatusColumnOrderingId + lastTask.BoardStatusColumnOrderingId) / 2;
		}

		/// <summary>
		/// Same starting values as the first balanced task and as MoveTaskFirst into an empty
		/// column.
		/// </summary>
		public override void SetFirstTask(Task task)
		{
			task.BoardStatusColumnOrderingId = 1.99866364066838;
			task.NextAvailableBoardStatusColumnOrderingId = task.BoardStatusColumnOrderingId + 0.00310453276688;
		}
	};
}
