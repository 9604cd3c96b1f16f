/*
 * Checks that a message scheduled with a 1.5-second delay is not executed within 1.2 seconds, but
 * is executed within a further 5 seconds.
 */
using System;
using System.Threading;
using Velvario.InAppMessages.Core;
using Xunit;

namespace Velvario.Tests.InAppMessages030
{
    public class InAppMessagesManagerTests
    {
        sealed class Message : IInAppMessage
        {
            /// <summary>
            /// Execute sets this event, so the test can wait for delivery from whichever thread
            /// runs the message.
            /// </summary>
            public readonly ManualResetEventSlim Delivered = new ManualResetEventSlim();
            public void Execute() => Delivered.Set();
        }

        [Fact]
        public void ScheduledMessageIsDeliveredAfterItsDelay()
        {
            var message = new Message();

            InAppMessagesManager.Instance.ScheduleMessage(message, TimeSpan.FromSeconds(1.5));

            Assert.False(message.Delivered.Wait(TimeSpan.FromSeconds(1.2)));
            Assert.True(message.Delivered.Wait(TimeSpan.FromSeconds(5)));
        }
    }
}
