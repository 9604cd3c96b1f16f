using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrinoZa.Utils
{
    public sealed class AsyncTimer : CancellationTokenSource
    {
        private bool _disposed;

        /// <param name="millisecondsDueTime">
        /// The time to wait before executing the action the first time; 
        /// use Timeout.Infinite to prevent the action from executing.
        /// </param>
        /// <param name="millisecondsPeriod">
        /// The time to wait before executing the action following the first execution; 
        /// use Timeout.Infinite to prevent the action from executing subsequent times.
        /// </param>
        public AsyncTimer(Func<Task> callback, int millisecondsDueTime, int millisecondsPeriod)
        {
            Task.Run(async () =>
            {
                // A cancelled delay throws TaskCanceledException, which ends the task silently
                // since it is never awaited.
                await Task.Delay(millisecondsDueTime, Token);
                while (!IsCancellationRequested)
                {
                    // Runs are never overlapped: the period is measured from the end of each
                    // callback, so 1000 ms plus a 300 ms callback gives 1300 ms between starts.
                    await callback();
                    if (!IsCancellationRequested)
                        await Task.Delay(millisecondsPeriod, Token).ConfigureAwait(false);
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Cancel before the base dispose so the loop stops.
                Cancel();
                _disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
