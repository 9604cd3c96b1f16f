using System.Collections.Generic;

namespace ValdeTra.src.support.BubbleView
{
    /// <summary>
    /// What the bubble view keeps in the project file: its colouring rules, the bubbles the user
    /// collapsed (by task unique id), the filter and grouping shown, and whether the view has been
    /// opened before.
    /// </summary>
    public class BubbleViewData
    {
        public FormattingRules FormattingRules = new FormattingRules();
        public Dictionary<int, bool> CollapsedFlags = new Dictionary<int, bool>();
        public bool IsFirstTime = true;
        public string FilterName;
        public string GroupUniqueId;
    }

    /// <summary>
    /// The general rules apply in every grouping; the others belong to the grouping of that
    /// unique id.
    /// </summary>
    public class FormattingRules
    {
        public List<FormatRule> General = new List<FormatRule>();
        public Dictionary<string, List<FormatRule>> ByGroup = new Dictionary<string, List<FormatRule>>();
    }
}
