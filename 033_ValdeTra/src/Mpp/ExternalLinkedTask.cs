using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task of this file with the links it has to tasks in other projects.
    /// </summary>
    public class ExternalLinkedTask
    {
        private MPPFile file;
        private Task task;
        private ArrayList externalLinks = new ArrayList();

        public ExternalLinkedTask(MPPFile file, Task task)
        {
            this.file = file;
            this.task = task;
        }

        public Task Task
        {
            get { return task; }
        }

        public ArrayList ExternalLinks
        {
            get { return externalLinks; }
        }

        /// <summary>
        /// Records the link to the placeholder localTask and finds its differences from the
        /// external task at once.
        /// </summary>
        public void addExternalLink(Task localTask, Task externalTask, MPPRelation relation, LinkType type, bool newLink = false)
        {
            ExternalLink link = new ExternalLink(task, localTask, externalTask, relation, type, newLink);
            link.FindDifferences();
            externalLinks.Add(link);
        }
    }
}
