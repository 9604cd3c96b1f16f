/*
 * Structured clipboard payload of resources and tasks; both lists start empty rather than null.
 */
using System.Collections.Generic;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class ClipboardFormat
    {
        public List<ClipboardResource> Resources = new List<ClipboardResource>();
        public List<ClipboardTask> Tasks = new List<ClipboardTask>();
    }
}
