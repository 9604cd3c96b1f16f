/*
 * Applies the board-status ordering scheme to SprintColumnOrderingId and
 * NextAvailableSprintColumnOrderingId: ascending ids give the column order, moves set ids from
 * neighbours' values, and CheckForBalance calls BalanceOrderingIds when ids are zero, inverted or
 * within Threshold of each other.
 */
using System;
using System.Collections.Generic;
using Velvario;
using ValdeTra.Mpp;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.HPV_Solo.src.Screens.Task_Board
{
	public class SprintColumnOrderingId: OrderingId
	{
		/// <summary>
		/// The list is reversed in place and stays reversed for the caller; the original first task
		/// gets the lowest id, each step down being twice the current pass.
		/// </summary>
		public override void BalanceOrderingIds(List<Task> columnTasks)
		{
			columnTasks.Reverse();

			var nextOrderingIdPass = NextOrderingIdPass;
			Task previousTask = null;
			for(var index = 0; index < columnTasks.Count; index++)
			{
				// Halving at every 450th position narrows spacing for the rest of the list; a
				// 900-task list halves it twice.
				if ((index + 1) % 450 == 0)
					nextOrderingIdPass = nextOrderingIdPass / 2;
				var task = columnTasks[index];
				if (index == 0)
				{
					task.SprintColumnOrderingId = 1.99866364066838;
					task.NextAvailableSprintColumnOrderingId = task.SprintColumnOrderingId + 0.00310453276688;
				}
				else
				{
					task.SprintColumnOrderingId = previousTask.SprintColumnOrderingId - nextOrderingIdPass * 2;
					task.NextAvailableSprintColumnOrderingId = task.SprintColumnOrderingId + nextOrderingIdPass;
				}
				previousTask = task;
			}
		}

		public override void CheckForBalance(List<Task> columnTasks)
		{
			if (columnTasks.Count == 0)
				return;

			var firstTaskOrderingId = columnTasks[0].SprintColumnOrderingId;
			var firstTaskNextAvailableOrderingId = columnTasks[0].NextAvailableSprintColumnOrderingId;
			// The first task is checked on its own because the loop below starts at index 1 and
			// measures each task against the one before.
			if ((firstTaskOrderingId == 0.0 || firstTaskNextAvailableOrderingId == 0.0 || firstTaskOrderingId > firstTaskNextAvailableOrderingId))
			{
				BalanceOrderingIds(columnTasks);
				return;
			}


			for(var index = 1; index < columnTasks.Count; index++)
			{
				var task = columnTasks[index];
				if (task.SprintColumnOrderingId == 0.0 || task.NextAvailableSprintColumnOrderingId == 0.0 || task.SprintColumnOrderingId > task.NextAvailableSprintColumnOrderingId
					|| Math.Abs(columnTasks[index - 1].SprintColumnOrderingId - task.SprintColumnOrderingId) <= Threshold)
				{
					BalanceOrderingIds(columnTasks);
					return;
				};
			}
		}

		/// <summary>
		/// Next available is set equal to the id, so if this task later becomes lastTask,
		/// MoveTaskLast gives the new task the same id and the next CheckForBalance rebalances.
		/// </summary>
		public override void MoveTaskBetween(Task task, Task aboveTask, Task belowTask)
		{
			task.SprintColumnOrderingId = aboveTask.SprintColumnOrderingId + (belowTask.SprintColumnOrderingId - aboveTask.SprintColumnOrderingId) / 2;
			task.NextAvailableSprintColumnOrderingId = task.SprintColumnOrderingId;
		}

		public override void MoveTaskFirst(Task task, Task firstTask)
		{
			if(firstTask == null)
			{
				task.SprintColumnOrderingId = 1.99866364066838;
				task.NextAvailableSprintColumnOrderingId = task.SprintColumnOrderingId + 0.00310453276688;
				return;
			}

			// The task lands two gaps below the first task, with next available one gap below; a
			// zero gap would give it the first task's id.
			var normalFactor = firstTask.NextAvailableSprintColumnOrderingId - firstTask.SprintColumnOrderingId;
			task.NextAvailableSprintColumnOrderingId = firstTask.SprintColumnOrderingId - normalFactor;
			task.SprintColumnOrderingId = 2 * task.NextAvailableSprintColumnOrderingId - firstTask.SprintColumnOrderingId;
		}

		public override void MoveTaskLast(Task task, Task lastTask)
		{
			// lastTask's next is read before it is overwritten; afterwards it holds the midpoint
			// of the two tasks' ids.
			task.SprintColumnOrderingId = lastTask.NextAvailableSprintColumnOrderingId;
			task.NextAvailableSprintColumnOrderingId = GetNextAvailableOrderingId(task.SprintColumnOrderingId);
			lastTask.NextAvailableSprintColumnOrderingId = (task.SprintColumnOrderingId + lastTask.SprintColumnOrderingId) / 2;
		}

		/// <summary>
		/// Gives a lone task the initial id pair used by balancing and by MoveTaskFirst on an empty
		/// column.
		/// </summary>
		public override void SetFirstTask(Task task)
		{
			task.SprintColumnOrderingId = 1.99866364066838;
			task.NextAvailableSprintColumnOrderingId = task.SprintColumnOrderingId + 0.00310453276688;
		}
	};
}
