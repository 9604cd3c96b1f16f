/*
 * Raised by GetAnswer.Handle when a template names a placeholder with no registered handler; its
 * HTML asks the user to update the application through a download link.
 */
using System;


namespace GarnoRen.src.Exceptions
{
    public class NotAvailableInCurrentAppVersionException : Exception
    {
        public NotAvailableInCurrentAppVersionException()
        {

        }

        public string GetHtmlAnswer()
        {
            return "<p>This question requires the latest version of our application.<br /><br />" +
                    "Please <a href=\"https://www.planner.example/download/\">update your application</a> and try again!</p>";
        }
    }
}
