/*
 * Builds and sends a message asking the web view to insert one calendar task. SetArguments is the
 * only way to create it, and Call refuses a null manager before sending through the base class.
 */
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands
{
    public class InsertTaskCommand : AbstractCommand
    {
        #region Constructors

        private InsertTaskCommand(CommandCall commandCall) : base(commandCall)
        {
        }

        #endregion Constructors

        #region Public methods

        /// <summary>Posts a message to the WebView controller.</summary>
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
        /// <param name="task"> The task</param>
        public static InsertTaskCommand SetArguments(EnhancedCalendarTask task, bool exception)
        {
            // The task goes first and the flag second in the positional argument array, and each
            // call gets its own GUID as Id.
            return new InsertTaskCommand(new CommandCall()
            {
                Name = "InsertTaskCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { task, exception }
            });
        }

        #endregion Public methods
    }
}
