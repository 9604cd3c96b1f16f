/*
 * Defines which ribbon buttons exist and on which screens each one appears. The screen-type lists
 * are built first, then each dictionary entry pairs its enum key with a label, an icon file name,
 * an empty string argument and one of those lists.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;
using static ValdeTra.src.util.RibbonButtonItemsManager;

namespace ValdeTra.src.util
{
    public static partial class RibbonButtonItemsManager
    {
        public static List<ScreenTypes> TaskScreenTypes = new List<ScreenTypes>() { ScreenTypes.Network, ScreenTypes.Task, ScreenTypes.Timeline, ScreenTypes.Outline };
        public static List<ScreenTypes> ResourceScreenTypes = new List<ScreenTypes>() { ScreenTypes.ResDetails, ScreenTypes.ResourceForm, ScreenTypes.Resource, };
        /// <summary>
        /// Repeats the resource and task lists element by element instead of combining them, so a
        /// screen added to either list must also be added here.
        /// </summary>
        public static List<ScreenTypes> TaskResourceScreenTypes = new List<ScreenTypes>() { ScreenTypes.ResDetails, ScreenTypes.ResourceForm, ScreenTypes.Resource, ScreenTypes.Network, ScreenTypes.Task, ScreenTypes.Timeline, ScreenTypes.Outline };

        public static List<ScreenTypes> TimelineScreenType = new List<ScreenTypes>() { ScreenTypes.Timeline };
        public static List<ScreenTypes> DesignerScreenType = new List<ScreenTypes>() { ScreenTypes.Designer };

        /// <summary>
        /// Static initializers run in textual order, so the lists above must stay before this field
        /// or the entries would receive null. A duplicate key makes Add throw when the type
        /// initializes.
        /// </summary>
        public static Dictionary<RibbonButtonItemType, RibbonButtonItem> RibbonButtonItemsDictionary = new Dictionary<RibbonButtonItemType, RibbonButtonItem>()
        {
            { RibbonButtonItemType.New, new RibbonButtonItem("New", RibbonButtonItemType.New, "ic_add_html.png", "", TaskResourceScreenTypes)},
            { RibbonButtonItemType.Formatting, new RibbonButtonItem("Formatting", RibbonButtonItemType.Formatting, "ic_format_html.png", "", ResourceScreenTypes)},
            { RibbonButtonItemType.Support, new RibbonButtonItem("Support", RibbonButtonItemType.Support, "ic_support_html.png", "", TaskScreenTypes)},
            { RibbonButtonItemType.Rank, new RibbonButtonItem("Rank", RibbonButtonItemType.Rank, "ic_rank_html.png", "", TaskScreenTypes)},
            { RibbonButtonItemType.Edit, new RibbonButtonItem("Edit", RibbonButtonItemType.Edit, "ic_edit_add_html.png", "", TimelineScreenType)},
            { RibbonButtonItemType.GanttSettings, new RibbonButtonItem("Settings", RibbonButtonItemType.GanttSettings, "ic_gantt_settings.png", "", TimelineScreenType)},
            { RibbonButtonItemType.DesignerView, new RibbonButtonItem("View", RibbonButtonItemType.DesignerView, "ic_timeline.png", "", DesignerScreenType)},
        };
    }
}
