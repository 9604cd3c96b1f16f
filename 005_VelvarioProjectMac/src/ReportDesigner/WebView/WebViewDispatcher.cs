/*
 * Runs work on the main thread for the web view communication layer. Each InvokeAsync overload
 * runs the work inline when it is already on the main dispatch queue. Otherwise it queues the work
 * with BeginInvokeOnMainThread and awaits a TaskCompletionSource, which the queued block completes
 * with the result or the exception. On a failure, the exception is rethrown to the awaiting caller
 * and also posted to the main thread to be thrown again there.
 */
using AppKit;
using CoreFoundation;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Velvario.ProjectMac.ReportDesigner.WebView
{
    public class WebViewDispatcher : Dispatcher
    {
        public WebViewDispatcher()
        {
        }

        /// <summary>
        /// True only when the current dispatch queue is the main queue; each InvokeAsync uses this
        /// to decide whether to run the work inline.
        /// </summary>
        public override bool CheckAccess()
        {
            return DispatchQueue.CurrentQueue == DispatchQueue.MainQueue;
        }

        public async override Task InvokeAsync(Action workItem)
        {
            try
            {
                if (CheckAccess())
                {
                    workItem.Invoke();
                    return;
                }

                // The queued block signals completion through this source, which turns the
                // fire-and-forget main-thread call into an awaitable task. The TrySet calls ignore
                // a second completion instead of throwing.
                var tcs = new TaskCompletionSource<object>();

                // BeginInvokeOnMainThread returns at once, so the caller is not blocked while the
                // work waits its turn on the main thread.
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        workItem.Invoke();
                        tcs.TrySetResult(null);
                    }
                    catch (Exception exception)
                    {
                        tcs.TrySetException(exception);
                    }
                });

                var asyncTask = tcs.Task;
                await asyncTask;

                if(asyncTask.Exception != null)
                {
                    throw asyncTask.Exception;
                }
            }
            catch (System.Exception ex)
            {
                // Posting the rethrow makes the failure also appear on the main thread, while
                // throw keeps the original stack for the awaiting caller. This path also runs when
                // inline work fails.
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
                {
                    RethrowException(ex);
                });

                throw;
            }
        }

        public async override Task InvokeAsync(Func<Task> workItem)
        {
            try
            {
                if (CheckAccess())
                {
                    await workItem.Invoke();
                    return;
                }

                var tcs = new TaskCompletionSource<bool>();

                // The async lambda lets the queued block await the returned task, so the source
                // completes only after that task ends, not when it first yields.
                NSApplication.SharedApplication.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await workItem.Invoke();
                        tcs.TrySetResult(true);
                    }
                    catch (Exception exception)
                    {
                        tcs.TrySetException(exception);
                    }
                });

                var asyncTask = tcs.Task;
                await asyncTask;
                
                if (asyncTask.Exception != null)
                {
                    throw asyncTask.Exception;
                }
            }
            catch (System.Exception ex)
            {
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
                {
                    RethrowException(ex);
                });

                throw;
            }
        }

        public async override Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem)
        {
            try
            {
                if (CheckAccess())
                {
                    // The inline path returns the value directly, with no extra trip to the main
                    // thread.
                    return workItem();
                }

                var tcs = new TaskCompletionSource<TResult>();

                NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        var result = workItem();
                        tcs.TrySetResult(result);
                    }
                    catch (Exception exception)
                    {
                        tcs.TrySetException(exception);
                    }
                });

                var asyncTask = tcs.Task;
                var result = await asyncTask;

                if (asyncTask.Exception != null)
                {
                    throw asyncTask.Exception;
                }

                return result;
            }
            catch (System.Exception ex)
            {
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
                {
                    RethrowException(ex);
                });

                throw;
            }
        }

        public async override Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem)
        {
            try
            {
                if (CheckAccess())
                {
                    return await workItem.Invoke();
                }

                var tcs = new TaskCompletionSource<TResult>();

                // Follows the same pattern as the Func<Task> overload, with the awaited result
                // passed to the source.
                NSApplication.SharedApplication.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        var result = await workItem();
                        tcs.TrySetResult(result);
                    }
                    catch (Exception exception)
                    {
                        tcs.TrySetException(exception);
                    }
                });

                var asyncTask = tcs.Task;
                var result = await asyncTask;

                if (asyncTask.Exception != null)
                {
                    throw asyncTask.Exception;
                }

                return result;
            }
            catch (System.Exception ex)
            {
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
                {
                    RethrowException(ex);
                });

                throw;
            }
        }

        /// <summary>
        /// ExceptionDispatchInfo rethrows the captured exception with its original stack trace
        /// instead of resetting it at this throw site.
        /// </summary>
        private static Action<Exception> RethrowException = (exception) =>
        {
            ExceptionDispatchInfo
                .Capture(exception)
                .Throw();
        };
    }
}
