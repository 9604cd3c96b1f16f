/*
 * Builds the command that sends the web view a new set of non-working time events, working days
 * and the week's first day. SetArguments is the only way to create one, packing the three values
 * into a positional argument array, and Call then hands it to the supplied manager.
 */
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    internal class ChangeCalendarCommand : AbstractCommand
    {
        #region Constructors

        private ChangeCalendarCommand(CommandCall commandCall) : base(commandCall)
        {
        }

        #endregion Constructors

        #region Public methods

        public void Call(WebViewManager webViewManager)
        {
            if (null == webViewManager)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            SendCommandCall(webViewManager);
        }

        public static ChangeCalendarCommand SetArguments(List<EnhancedNonWorkingTimeEvent> nonWorkingEvents, List<EnhancedCalendarWorkingDay> workingDays, int weekStartsOn)
        {
            // A new GUID per call keeps each message's Id distinct, even when the arguments are
            // identical.
            return new ChangeCalendarCommand(new CommandCall()
            {
                Name = "ChangeCalendarCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { nonWorkingEvents, workingDays, weekStartsOn }
            });
        }

        #endregion Public methods
    }
}
