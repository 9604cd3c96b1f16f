/*
 * Builds and sends a navigation message to the web view, aimed either at a date or at an integer
 * id. Both SetArguments overloads produce the same command name with a single argument, so
 * whatever reads the message can tell the two apart only by that argument's type. Call then sends
 * it through the base class.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace Velvario.EnhancedCalendarView.Commands
{
    public class GoToCommand : AbstractCommand
    {
        #region Constructors

        private GoToCommand(CommandCall commandCall) : base(commandCall)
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
        /// <param name="date"> The date to go</param>
        public static GoToCommand SetArguments(DateTime date)
        {
            return new GoToCommand(new CommandCall()
            {
                Name = "GoToCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { date }
            });
        }

        /// <summary>
        /// Overload for an integer id; the compiler picks the overload from the argument's static
        /// type, so passing a DateTime selects the other one.
        /// </summary>
        public static GoToCommand SetArguments(int id)
        {
            return new GoToCommand(new CommandCall()
            {
                Name = "GoToCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { id }
            });
        }

        #endregion Public methods
    }
}
