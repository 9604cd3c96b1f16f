/*
 * Chooses the text style for a grid column header, a grid cell, a task or a resource. It first
 * works out what the item stands for: a fixed column, an assignment, a task or a resource. It then
 * picks an entry from the view's TextStyles array according to the view's screen type. For tasks,
 * a Format stored on the task under the view's name can replace the computed style, either for the
 * cell's field type or for all columns. When nothing is chosen, a new default Arial style is
 * returned, so the result is never null.
 */
using AlveTra;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
namespace CylaNex
{
    /// <summary>
    /// Summary description for RTextStyles.
    /// </summary>
    public class RTextStyles
    {
        /// <summary>
        /// Find out which TextStyle to give to a specific element, depending on the style of the parent (mView)
        /// </summary>
        public static TextStyle GetStyle(object mItem, ViewData mView)
        {
            // Style stays null until a branch picks one, and the null check at the end turns that
            // into the default.
            TextStyle Style = null;
            TextStyle[] TextStyles = null;
            bool bFixed = false;
            // Only a cell sets the field type. For every other item it stays 0, so a task format
            // is then looked up under key 0 before the all-columns key.
            int iColType = 0;
            Task Task = null;
            Resource Resource = null;
            ResourceAssignment ResourceAssignment = null;

            if (mItem != null)
            {
                // A column header counts as fixed, so it takes the fixed style in every screen
                // type and never reaches the task or resource rules.
                if (mItem is RColumn)
                {
                    bFixed = true;
                }
                else if (mItem is RCell)
                {
                    RCell mCell = (RCell)mItem;
                    // Recorded before the fixed test so that a non-fixed cell can later select a
                    // format entry for its own column.
                    iColType = mCell.PColumn.FieldType;
                    if (mCell.PColumn.Fixed)
                    {
                        bFixed = true;
                    }
                    else
                    {
                        // The secondary tag wins over the primary one: when Tag2 is set, Tag is
                        // not read at all. A row whose Tag2 is anything other than a
                        // ResourceAssignment resolves to no item and ends with the default style.
                        if (mCell.PRow.Tag2 != null)
                        {
                            if (mCell.PRow.Tag2 is ResourceAssignment)
                            {
                                ResourceAssignment = (ResourceAssignment)mCell.PRow.Tag2;
                            }
                        }
                        else if (mCell.PRow.Tag != null)
                        {
                            if (mCell.PRow.Tag is Task)
                            {
                                Task = (Task)mCell.PRow.Tag;
                            }
                            else
                            {
                                // Any primary tag that is not a Task is cast to Resource, so rows
                                // must carry one of those two types or the cast throws.
                                Resource = (Resource)mCell.PRow.Tag;
                            }
                        }
                    }
                }
                else if (mItem is Task)
                {
                    Task = (Task)mItem;
                }
                else
                {
                    // Likewise any other non-null item is treated as a Resource. A null item
                    // resolves to nothing and ends with the default style.
                    Resource = (Resource)mItem;
                }
            }

            // Without a view there is no style array, which also keeps the switch below from
            // reading ScreenType from a null mView.
            if (mView != null)
            {
                TextStyles = mView.TextStyles;
            }

            if (TextStyles != null)
            {
                // Screen types not listed here leave Style null and fall through to the default.
                switch (mView.ScreenType)
                {
                    case ScreenTypes.Gantt:
                        // Index 1 is the fixed-column style in all five screen types.
                        if (bFixed)
                        {
                            Style = TextStyles[1];
                        }
                        else if (Task != null)
                        {
                            // These checks are not exclusive, and each later match overwrites the
                            // earlier one. Priority therefore runs marked, then UniqueID 0 or
                            // subproject, then summary, then milestone. A task that is both
                            // summary and marked ends with index 13.
                            if (Task.Milestone.Bool)
                            {
                                Style = TextStyles[5];
                            }
                            if (Task.Summary.Bool)
                            {
                                Style = TextStyles[4];
                            }
                            // The single | evaluates IsSubproject even when UniqueID is 0. Either
                            // condition selects index 14 in this view.
                            if ((Task.UniqueID == 0) | Task.IsSubproject)
                            {
                                Style = TextStyles[14];
                            }
                            if (Task.Marked.Bool)
                            {
                                Style = TextStyles[13];
                            }
                            // The critical or normal style applies only when none of the four
                            // flags above matched.
                            if (Style == null)
                            {
                                if (Task.Critical.Bool)
                                {
                                    Style = TextStyles[3];
                                }
                                else
                                {
                                    Style = TextStyles[2];
                                }
                            }
                            // A Format saved on the task under this view's name replaces whatever
                            // was chosen above, including the marked or critical style.
                            Format mFormat = (Format)Task.Styles[mView.Name];
                            if ((mFormat != null) && mFormat.HasTextStyles)
                            {
                                TextStyleEx mStyle = null;
                                // An entry for the cell's own field type is preferred over the
                                // all-columns entry. For example, with entries for keys 5 and
                                // 65535, a cell of field type 5 gets the first and any other cell
                                // gets the second.
                                if (mFormat.TextStyles.ContainsKey(iColType))
                                {
                                    mStyle = (TextStyleEx)mFormat.TextStyles[iColType];
                                }
                                else if (mFormat.TextStyles.ContainsKey(65535))
                                {
                                    // 65535 means all columns
                                    mStyle = (TextStyleEx)mFormat.TextStyles[65535];
                                }
                                if (mStyle != null)
                                {
                                    // A new TextStyle object is built from the stored values on
                                    // every call.
                                    Style = new TextStyle(mStyle.FontName, mStyle.FontSize, mStyle.color, mStyle.backColor, mStyle.backPattern, mStyle.Bold, mStyle.Italic, mStyle.Underline);
                                }
                            }
                        }
                        break;
                    // Resource rows use index 3 when overallocated and otherwise 2. Task items
                    // reach this case with Resource null and get the default.
                    case ScreenTypes.ResourceSheet:
                        if (bFixed)
                        {
                            Style = TextStyles[1];
                        }
                        else if (Resource != null)
                        {
                            if (Resource.Overallocated.Bool)
                            {
                                Style = TextStyles[3];
                            }
                            else
                            {
                                Style = TextStyles[2];
                            }
                        }
                        break;
                    case ScreenTypes.ResourceUsage:
                        if (bFixed)
                        {
                            Style = TextStyles[1];
                        }
                        else if (ResourceAssignment != null)
                        {
                            // An assignment row takes index 4 here. A cell whose row carries an
                            // assignment never sets Resource, so the resource rule does not apply
                            // to it.
                            Style = TextStyles[4];
                        }
                        else if (Resource != null)
                        {
                            if (Resource.Overallocated.Bool)
                            {
                                Style = TextStyles[3];
                            }
                            else
                            {
                                Style = TextStyles[2];
                            }
                        }
                        break;
                    // Same priority as the Gantt case, but UniqueID 0 or subproject uses index 7
                    // and marked uses index 6.
                    case ScreenTypes.Sheet:
                        if (bFixed)
                        {
                            Style = TextStyles[1];
                        }
                        else if (Task != null)
                        {
                            if (Task.Milestone.Bool)
                            {
                                Style = TextStyles[5];
                            }
                            if (Task.Summary.Bool)
                            {
                                Style = TextStyles[4];
                            }
                            if ((Task.UniqueID == 0) | Task.IsSubproject)
                            {
                                Style = TextStyles[7];
                            }
                            if (Task.Marked.Bool)
                            {
                                Style = TextStyles[6];
                            }
                            if (Style == null)
                            {
                                if (Task.Critical.Bool)
                                {
                                    Style = TextStyles[3];
                                }
                                else
                                {
                                    Style = TextStyles[2];
                                }
                            }
                            // Same per-view format override as in the Gantt case.
                            Format mFormat = (Format)Task.Styles[mView.Name];
                            if ((mFormat != null) && mFormat.HasTextStyles)
                            {
                                TextStyleEx mStyle = null;
                                if (mFormat.TextStyles.ContainsKey(iColType))
                                {
                                    mStyle = (TextStyleEx)mFormat.TextStyles[iColType];
                                }
                                else if (mFormat.TextStyles.ContainsKey(65535))
                                {
                                    // 65535 means all columns
                                    mStyle = (TextStyleEx)mFormat.TextStyles[65535];
                                }
                                if (mStyle != null)
                                {
                                    Style = new TextStyle(mStyle.FontName, mStyle.FontSize, mStyle.color, mStyle.backColor, mStyle.backPattern, mStyle.Bold, mStyle.Italic, mStyle.Underline);
                                }
                            }
                        }
                        break;
                    case ScreenTypes.TaskUsage:
                        if (bFixed)
                        {
                            Style = TextStyles[1];
                        }
                        else
                        {
                            // Assignment and task are set by separate branches of the item logic,
                            // so at most one is non-null. An assignment row keeps index 8 and
                            // skips the task block below.
                            if (ResourceAssignment != null)
                            {
                                Style = TextStyles[8];
                            }
                            // Task rows follow the Sheet indices, including 7 for UniqueID 0 or
                            // subproject and 6 for marked.
                            if (Task != null)
                            {
                                if (Task.Milestone.Bool)
                                {
                                    Style = TextStyles[5];
                                }
                                if (Task.Summary.Bool)
                                {
                                    Style = TextStyles[4];
                                }
                                if ((Task.UniqueID == 0) | Task.IsSubproject)
                                {
                                    Style = TextStyles[7];
                                }
                                if (Task.Marked.Bool)
                                {
                                    Style = TextStyles[6];
                                }
                                if (Style == null)
                                {
                                    if (Task.Critical.Bool)
                                    {
                                        Style = TextStyles[3];
                                    }
                                    else
                                    {
                                        Style = TextStyles[2];
                                    }
                                }
                                Format mFormat = (Format)Task.Styles[mView.Name];
                                if ((mFormat != null) && mFormat.HasTextStyles)
                                {
                                    TextStyleEx mStyle = null;
                                    if (mFormat.TextStyles.ContainsKey(iColType))
                                    {
                                        mStyle = (TextStyleEx)mFormat.TextStyles[iColType];
                                    }
                                    else if (mFormat.TextStyles.ContainsKey(65535))
                                    {
                                        // 65535 means all columns
                                        mStyle = (TextStyleEx)mFormat.TextStyles[65535];
                                    }
                                    if (mStyle != null)
                                    {
                                        Style = new TextStyle(mStyle.FontName, mStyle.FontSize, mStyle.color, mStyle.backColor, mStyle.backPattern, mStyle.Bold, mStyle.Italic, mStyle.Underline);
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            // Reached when there is no item, no view, no style array, an unlisted screen type, or
            // an item for which the screen type has no rule.
            if (Style == null)
            {
                Style = new TextStyle("Arial", 7.9f, 0, 16, 1, false, false, false);
            }
            return Style;
        }		
	}
}
