/*
 * When it reaches GetAnswer.Handle, this HTML replaces the whole answer: it says risk management
 * must be enabled, gives the options menu path that turns it on, and links to more information.
 */
using System;


namespace GarnoRen.src.Exceptions
{
    public class RiskManagementRequiredException : Exception
    {
        public RiskManagementRequiredException()
        {

        }

        public string GetHtmlAnswer()
        {
            return "<p>This question requires <b>Risk Management System</b> to be enabled!</p>" +
                   "<p>Go to File -> Options -> Risk Management to enable it and start assigning risk levels to your tasks!</p>" +
                   "<p><a href=\"https://www.planner.example/articles/risk-management/\">Click here for more info!</a></p>";
        }
    }
}
