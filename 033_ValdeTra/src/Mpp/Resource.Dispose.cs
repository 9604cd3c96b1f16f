namespace ValdeTra.Mpp
{
    public partial class Resource
    {
        /// <summary>
        /// Releases the assignment, interval and group lists so the resource no longer holds the
        /// graph of its file; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            if (m_assignments != null) { m_assignments.Clear(); m_assignments = null; }
            if (intervals != null) { intervals.Clear(); intervals = null; }
            if (Children != null) { Children.Clear(); Children = null; }
            if (RollupAssignmentsGroup != null) { RollupAssignmentsGroup.Clear(); RollupAssignmentsGroup = null; }
        }
    }
}
