/*
 * Builds and sends a message that gives the web view a list of calendar tasks to filter to.
 * Creation goes only through SetArguments, and Call refuses a null manager before sending the
 * wrapped call through the base class.
 */
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    public class FilterCommand : AbstractCommand
    {
        #region Constructors

        private FilterCommand(CommandCall commandCall) : base(commandCall)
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
        public static FilterCommand SetArguments(List<EnhancedCalendarTask> tasks)
        {
            // The task list is the lone positional argument, sent under the same command name
            // every time with a new GUID as Id.
            return new FilterCommand(new CommandCall()
            {
                Name = "FilterCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { tasks }
            });
        }

        #endregion Public methods
    }
}
