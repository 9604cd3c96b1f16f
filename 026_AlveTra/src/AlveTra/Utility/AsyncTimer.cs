/*
 * Runs an async callback on a pool task, first after a due time and then a fixed gap after each
 * call finishes, until cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AlveTra.Utility
{

    public sealed class AsyncTimer : CancellationTokenSource
    {
        private bool _disposed = false;

        public AsyncTimer(System.Func<Task> callback, int millisecondsDueTime, int millisecondsPeriod)
        {
            Task.Run(async () => {
                await Task.Delay(millisecondsDueTime, Token);

                // Each call is awaited before the next delay, so calls never overlap. A cancelled
                // delay throws, which ends the task.
                while (!IsCancellationRequested)
                {
                    await callback.Invoke();
                    if (!IsCancellationRequested) await Task.Delay(millisecondsPeriod, Token).ConfigureAwait(false);
                }
            });
        }

        /// <summary>
        /// Cancelling stops the loop; a repeat call returns early.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                Cancel();
                _disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
