/*
 * Base for column ordering strategies: each subclass applies the same move, balance and check
 * operations to its own pair of id fields on Task.
 */
using System.Collections.Generic;
using Velvario;
using ValdeTra.Mpp;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.HPV_Solo.src.Screens.Task_Board
{
	public abstract class OrderingId
	{
		public abstract void MoveTaskLast(Task task, Task lastTask);
		public abstract void MoveTaskFirst(Task task, Task firstTask);
		public abstract void MoveTaskBetween(Task task, Task aboveTask, Task belowTask);
		public abstract void BalanceOrderingIds(List<Task> columnTasks);
		public abstract void SetFirstTask(Task task);
		public abstract void CheckForBalance(List<Task> columnTasks);

		/// <summary>
		/// Neighbouring ids this close or closer make CheckForBalance rebalance the column.
		/// </summary>
		public const double Threshold = 0.000011102230246200001;

		public const double FirstOrderingId = 1.99866364066838;
		public const double FirstNextOrderingIdPass = 0.00310453276688;
		public const double NextOrderingIdPass = 0.00111022302462;

		/// <summary>
		/// Adds twice the NextOrderingIdPass value, so 1.0 gives 1.00222044604924.
		/// </summary>
		protected double GetNextAvailableOrderingId(double currentOrderingId)
		{
			return currentOrderingId + 0.00111022302462 * 2;
		}
	};
}
