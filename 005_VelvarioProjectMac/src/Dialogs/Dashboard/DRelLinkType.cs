namespace Velvario.ProjectMac.Dialogs.Dashboard
{
    /// <summary>
    /// Side of a cross-project link as ExternalTasks records it, valued as ValdeTra.Mpp.LinkType:
    /// a link to an external successor is DRelStartFinish (LinkType.Successor), a link to an
    /// external predecessor DRelFinishStart (LinkType.Predecessor).
    /// </summary>
    public enum DRelLinkType
    {
        DRelStartFinish = 1,
        DRelFinishStart = 2
    }
}
