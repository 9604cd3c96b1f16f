/*
 * Builds and sends the message that sets up the calendar in the web view with its definition,
 * data, locale, filtered task ids, editability and project start date. Unlike the other commands
 * it can report back: Call takes an optional callback and, when one is given, registers a handler
 * that turns the call's result into a bool for it.
 */
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    internal class InitializeEnhancedCalendarCommand : AbstractCommand
    {
        /// <summary>
        /// Receives the bool read from the web view's reply to this command.
        /// </summary>
        public delegate void OnResultReceivedDelegate(bool success);

        #region Constructors

        private InitializeEnhancedCalendarCommand(CommandCall commandCall) : base(commandCall)
        {
        }

        #endregion Constructors

        #region Public methods

        public void Call(WebViewManager webViewManager, OnResultReceivedDelegate onResultReceived = null)
        {
            if (null == webViewManager)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            // With no callback, the command is sent with no result handler at all.
            if (null == onResultReceived)
            {
                SendCommandCall(webViewManager);
            }
            else
            {
                SendCommandCall(webViewManager,
                    commandCallResult =>
                    {
                        onResultReceived?.Invoke(commandCallResult.GetResultAs<bool>());
                    }
                );
            }
        }

        public static InitializeEnhancedCalendarCommand SetArguments(EnhancedCalendarDefinition calendarDefinition, EnhancedCalendarData calendarData, string locale, List<int> filteredTasks, bool isEditable, DateTime projectStartDate)
        {
            return new InitializeEnhancedCalendarCommand(new CommandCall()
            {
                Name = "InitializeEnhancedCalendarCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { calendarDefinition, calendarData, locale, filteredTasks, isEditable, projectStartDate }
            });
        }

        #endregion Public methods
    }
}
