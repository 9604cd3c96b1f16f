/*
 * Builds and sends a message carrying a list of task ids for resource-based filtering in the web
 * view. SetArguments is the only way to create one, and Call checks the manager before sending
 * through the base class.
 */
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    public class FilterByResourceCommand : AbstractCommand
    {
        #region Constructors

        private FilterByResourceCommand(CommandCall commandCall) : base(commandCall)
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
        /// <param name="taskIds"> The list of task ids</param>
        public static FilterByResourceCommand SetArguments(List<int> taskIds)
        {
            // The whole id list travels as the single positional argument, under the same command
            // name each time, and each call gets a new GUID as its Id.
            return new FilterByResourceCommand(new CommandCall()
            {
                Name = "FilterByResourceCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { taskIds }
            });
        }

        #endregion Public methods
    }
}
