using System;
using System.Threading.Tasks;

namespace Velvario.WebViewCommunication.WebView
{
    /// <summary>
    /// Defines a class that can be used to manage readying actions on a specific thread
    /// (IE: invoking changes in a UI class from a WebView callback)
    /// </summary>
    public abstract class Dispatcher
    {
        /// <summary>
        /// Returns a Boolean indicating whether the calling thread is the thread this dispatcher is associated with.
        /// </summary>
        public abstract bool CheckAccess();

        /// <summary>
        /// Executes the specified System.Action asynchronously on the thread the dispatcher is associated with.
        /// </summary>
        public abstract Task InvokeAsync(Action workItem);

        /// <summary>
        /// Executes the specified System.Func asynchronously on the thread the dispatcher is associated with.
        /// </summary>
        public abstract Task InvokeAsync(Func<Task> workItem);

        /// <summary>
        /// Executes the specified System.Func asynchronously on the thread the dispatcher is associated with.
        /// </summary>
        public abstract Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem);

        /// <summary>
        /// Executes the specified System.Func asynchronously on the thread the dispatcher is associated with.
        /// </summary>
        public abstract Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem);
    }
}
