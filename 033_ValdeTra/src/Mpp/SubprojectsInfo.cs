/*
 * Declares SubprojectsInfo, an empty subclass of the support SortedList, and an exception that
 * carries such a list in Projects while always reporting the same fixed message, whatever the list
 * holds.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public class SubprojectsInfo : ValdeTra.Support.Collections.SortedList
    {
        public SubprojectsInfo()
        {
        }
    }

    public class SubprojectNotFoundException : System.Exception
    {
        public SubprojectsInfo Projects;

        public SubprojectNotFoundException(SubprojectsInfo projects)
        {
            this.Projects = projects;
        }

        public override string Message
        {
            get
            {
                return "Subrojects not found";
            }
        }

    }
}
