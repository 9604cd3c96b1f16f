/*
 * Carries the email that matched no tasks; AbstractTaskList.GetValue catches it and puts
 * GetHtmlAnswer's paragraph where the list would go.
 */
using System;

namespace GarnoRen.src.Exceptions
{
    public class NoTasksFoundForEmailException : Exception
    {
        public readonly string Email;

        public NoTasksFoundForEmailException(string email)
        {
            Email = email;
        }

        public string GetHtmlAnswer()
        {
            return $"<p>No tasks found for resource with email '{Email}'!</p>";
        }

    }
}
