using AlveTra.PseudoInteractions;
using System.Collections.Generic;

namespace AlveTra.Collaborative_Gantt_Chart
{
    /// <summary>
    /// Dedicated to the view, later perform call to Controller depending on the implementation.
    /// </summary>
    public interface ICollaborationInfo
    {
        /// <summary>
        /// Online users shown in the collaboration panel, each with its display colour.
        /// </summary>
        List<NameAndColor> NameAndColors { get; set; }
        void SetRightText(string text);

        void RefreshOnlineUsers();
    }


}
