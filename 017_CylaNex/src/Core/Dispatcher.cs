/*
 * Abstract thread dispatcher: CheckAccess tells whether the caller is on its thread, and
 * InvokeAsync queues sync or async work there and returns an awaitable Task.
 */
using System;
using System.Threading.Tasks;

namespace CylaNex.Core
{
    public abstract class Dispatcher
    {
		public abstract bool CheckAccess();

        public abstract Task InvokeAsync(Action workItem);
        public abstract Task InvokeAsync(Func<Task> workItem);

        public abstract Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem);
        public abstract Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem);
    }
}
