/*
 * Builds and sends a message that tells the web view to delete a list of calendar tasks. An
 * instance exists only through SetArguments, which wraps the tasks and a flag in a command call.
 * Call checks the manager and passes the call to the base class's send routine.
 */
using System;
using System.Collections.Generic;
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace Velvario.EnhancedCalendarView.Commands
{
    public class DeleteTaskCommand : AbstractCommand
    {
        #region Constructors

        private DeleteTaskCommand(CommandCall commandCall) : base(commandCall)
        {
        }

        #endregion Constructors

        #region Public methods

        /// <summary>Posts a message to the <see cref="Microsoft.Web.WebView2.Core.CoreWebView2" />.</summary>
        /// <param name="webViewManager"> The web view controller.</param>
        public void Call(WebViewManager webViewManager)
        {
            if (null == webViewManager)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            SendCommandCall(webViewManager);
        }

        /// <summary>Sets the message arguments.</summary>
        /// <param name="tasks"> The list of task</param>
        public static DeleteTaskCommand SetArguments(List<EnhancedCalendarTask> tasks, bool exception)
        {
            // The arguments are positional, tasks first and the flag second, so their order is
            // part of the message format; a fresh GUID gives every call its own Id.
            return new DeleteTaskCommand(new CommandCall()
            {
                Name = "DeleteTaskCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { tasks, exception }
            });
        }

        #endregion Public methods
    }
}
