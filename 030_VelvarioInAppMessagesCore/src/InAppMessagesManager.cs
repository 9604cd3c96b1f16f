/*
 * Runs in-app messages after an optional delay through one process-wide scheduler. ScheduleMessage
 * stores a due time and a closure over the message's Execute call. A timer started in the private
 * constructor checks every second, runs each due closure and removes it. Callers and the timer
 * callback share the list only under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Velvario.InAppMessages.Core
{
    public interface IInAppMessage
    {
        void Execute();
    }

    public sealed class InAppMessagesManager
    {
        /// <summary>
        /// Lazy builds the instance, and so starts the timer, once on first access to Instance.
        /// </summary>
        private static readonly Lazy<InAppMessagesManager> _instance = new Lazy<InAppMessagesManager>(() => new InAppMessagesManager());
        public sealed class ScheduledAction
        {
            public DateTime ExecuteAt { get; set; }
            public Action Action { get; set; }

            public ScheduledAction(DateTime executeAt, Action action)
            {
                ExecuteAt = executeAt;
                Action = action ?? throw new ArgumentNullException(nameof(action));
            }
        }

        public static InAppMessagesManager Instance => _instance.Value;
        private readonly List<ScheduledAction> _actions = new List<ScheduledAction>();
        private readonly Timer _timer;
        private readonly object _lock;
        private bool _disposed;
        private const int TimerIntervalMilliseconds = 1000;

        private InAppMessagesManager()
        {
            _lock = new object();
            // A zero due time fires the first check at once, then every 1000 ms on a thread-pool
            // thread.
            _timer = new Timer(CheckAndRunActions, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(TimerIntervalMilliseconds));
        }

        public void ScheduleMessage(IInAppMessage message, TimeSpan? delay = null)
        {
            if (message == null)
            {
                LogError("Attempted to schedule a null message.");
                return;
            }

            lock (_lock)
            {
                // A null delay makes the message due at the next tick; a 2.5 s delay runs at the
                // first tick at or after that time, up to about a second late.
                var executeAt = DateTime.UtcNow.Add(delay ?? TimeSpan.Zero);
                _actions.Add(new ScheduledAction(executeAt, () => message.Execute()));
            }
        }

        private void CheckAndRunActions(object state)
        {
            lock (_lock)
            {
                var utcNow = DateTime.UtcNow;
                // Walking backwards lets RemoveAt(i) drop an item without shifting indices still
                // to visit, so due items run newest first.
                for (var i = _actions.Count - 1; i >= 0; i--)
                {
                    var scheduledAction = _actions[i];
                    if (scheduledAction.ExecuteAt <= utcNow)
                    {
                        try
                        {
                            scheduledAction.Action.Invoke();
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine("Scheduled action threw an exception: " + ex.Message);
                            // Swallow exceptions to keep the timer alive
                        }
                        // Removed whether the action succeeded or threw, so each runs at most
                        // once.
                        _actions.RemoveAt(i);
                    }
                }
            }
        }

        public void Dispose()
        {
            // Repeated calls return early; pending actions stay in the list.
            if (_disposed) return;
            _timer.Dispose();
            _disposed = true;
        }

        public void LogError(string error)
        {
            global::System.Console.WriteLine($"[ERROR] {DateTime.UtcNow}: {error}");
        }
    }
}
