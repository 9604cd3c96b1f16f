/*
 * When it reaches GetAnswer.Handle, its single paragraph replaces the whole answer.
 */
using System;


namespace GarnoRen.src.Exceptions
{
    public class NotSignedInException : Exception
    {
        public NotSignedInException()
        {

        }

        public string GetHtmlAnswer()
        {
            return "<p>This questions requires you to be signed in!</p>";
        }
    }
}
