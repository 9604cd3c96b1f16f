/*
 * Picks the text style for one cell of a project grid. It starts from the item in the row (a task,
 * resource or resource assignment), the view's screen type and whether the cell is in the fixed
 * area. Both GetStyle overloads follow the same path. They take a base style from the view's
 * TextStyles array by index and let later checks overwrite earlier ones. A group style and a
 * per-view custom format, looked up first by the column's field type and then by the 65535 key,
 * can then take over. When nothing is chosen, a freshly built Arial 7.9 style is returned. No
 * state is shared between calls; each call reads only its arguments.
 */
using ValdeTra.Mpp;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Velvario.CommonAppLogic.Useful
{
    /// <summary>
    /// Static helper with no fields; its two GetStyle overloads differ in argument order, in how
    /// the column is passed and in which screen types they handle.
    /// </summary>
    public class TextStyles
    {
        /// <summary>
        /// Resolves a style by a chain of assignments to one result variable, where a later
        /// matching rule replaces an earlier one; the order of the if blocks is therefore the
        /// precedence order, and reordering them changes which style wins. Preconditions: column
        /// must not be null, because its FieldType is read without a check; view.TextStyles must be
        /// long enough for the largest index the screen type uses (15 for Gantt, 9 for the others),
        /// or indexing throws IndexOutOfRangeException.
        /// </summary>
        public static TextStyle GetStyle(ViewData view, GridColumn column, Object item, bool isFixed)
        {
            /*
             * 功能說明
             * 先處理括群組後的樣式
             * 判斷任務是否標記等等
             * 使用自訂格式
                   尋找ＦieldTypes的樣式
                   尋找Default格式的樣式
                   樣式賦值
              檢查每一個項目 
              傳回樣式
             */
            TextStyle textStyleObjs = null;
            // Stays null when view is null, which skips the whole switch and leads straight to the
            // built-in default style.
            TextStyle[] textStyleAll = null;
            int column_FieldType = 0;
            ValdeTra.Mpp.Task task = null;
            Resource resource = null;
            ResourceAssignment resourceAssignment = null;
            // Read unconditionally, so a null column throws NullReferenceException here; the other
            // overload checks for null instead.
            column_FieldType = column.FieldType;
            // Each is test runs separately, so an item of some other type leaves all three locals
            // null; then every non-fixed branch below assigns nothing except TaskForm, and the
            // default style is returned.
            if (item != null)
            {
                if (item is ValdeTra.Mpp.Task)
                    task = (ValdeTra.Mpp.Task)item;
                if (item is Resource)
                    resource = (Resource)item;
                if (item is ResourceAssignment)
                    resourceAssignment = (ResourceAssignment)item;
            }
            if (view != null)
                textStyleAll = view.TextStyles;
            // textStyleAll can only be non-null if view was non-null, so reading view.ScreenType
            // inside this block cannot hit a null view.
            if (textStyleAll != null)
            {
                // Screen types without a case here leave the result null, and it falls through to
                // the default style after the switch.
                switch (view.ScreenType)
                {
                    case ScreenTypes.Gantt:
                        {
                            // Fixed-area cells take slot 1 whatever the item is; this break leaves
                            // the whole switch, not just the if, so none of the task rules below
                            // run.
                            if (isFixed == true)
                            {
                                textStyleObjs = textStyleAll[1];
                                break;
                            }
                            // The flag checks run in order and each match overwrites the previous
                            // one, so the last matching flag wins. For a task that is both
                            // milestone and summary, slot 5 is replaced by slot 4. A marked
                            // summary ends on slot 13, and an external task ends on slot 15
                            // whatever else is set.
                            if (task != null)
                            {
                                if (task.Milestone.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[5];
                                }
                                if (task.Summary.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[4];
                                }
                                // UniqueID 0 or a subproject task uses slot 14 in Gantt; TaskUsage
                                // and Network use slot 7 for the same test.
                                if (task.UniqueID == 0 || task.IsSubproject)
                                {
                                    textStyleObjs = textStyleAll[14];
                                }
                                if (task.Marked.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[13];
                                }
                                if (task.ExternalTask.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[15];
                                }
                                // The result can only still be null here if none of the flags
                                // above matched, because it started null in this branch. So the
                                // critical/non-critical choice between slots 3 and 2 is a fallback
                                // for plain tasks, not an override.
                                if (textStyleObjs == null)
                                {
                                    if (task.Critical.Bool == true)
                                        textStyleObjs = textStyleAll[3];
                                    else
                                        textStyleObjs = textStyleAll[2];
                                }
                                // A task highlighted in this view (its Highlighted collection
                                // holds the view name) overrides every flag-based choice with slot
                                // 0.
                                if (task.Highlighted.Contains(view.Name))
                                {
                                    textStyleObjs = textStyleAll[0];
                                }
                                Format format;
                                TextStyleEx textStyle = null;
                                // The per-view format is looked up now, but it is only applied at
                                // the end, after the group style, so it outranks both highlight
                                // and group style.
                                format = (Format)task.Styles[view.Name];
                                if (format != null && format.HasTextStyles)
                                {
                                    // The entry keyed by the column's field type is preferred;
                                    // only when it is absent is the 65535 entry used, so a
                                    // column-specific style beats the general one.
                                    if (format.TextStyles.ContainsKey(column_FieldType))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[column_FieldType];
                                    }
                                    else if (format.TextStyles.ContainsKey(65535))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[65535];
                                    }
                                }
                                // Negative UniqueID rows take the group style when one is
                                // attached. A negative row with no GroupStyle keeps whatever was
                                // chosen above.
                                if (task.UniqueID < 0)
                                {
                                    if (task.GroupStyle != null)
                                    {
                                        textStyleObjs = task.GroupStyle.Style;
                                    }
                                }
                                // The custom format is applied last and wins over everything. A
                                // critical, highlighted task whose format has an entry for this
                                // column's field type goes slot 3, then slot 0, then this new
                                // style. Only this Gantt branch passes colorRGB to the
                                // constructor; the TaskUsage and Network branches and the other
                                // overload use the eight-argument form.
                                if (textStyle != null)
                                {
                                    textStyleObjs = new TextStyle(
                                        textStyle.FontName, textStyle.FontSize
                                        , textStyle.color, textStyle.backColor
                                        , textStyle.backPattern, textStyle.Bold
                                        , textStyle.Italic, textStyle.Underline
                                        , textStyle.colorRGB
                                        );
                                }
                            }
                            break;
                        }
                    // Resource rows choose between two base slots on one flag, then allow
                    // highlight and group style to override; there is no custom format lookup for
                    // resources.
                    case ScreenTypes.Resource:
                        {
                            if (isFixed == true)
                            {
                                textStyleObjs = textStyleAll[1];
                                break;
                            }
                            // A resource that reports IsNull gets nothing here and so ends on the
                            // default style, the same as a null resource.
                            if (resource != null && !resource.IsNull)
                            {
                                // Overallocated resources use slot 3, others slot 2; this is
                                // always assigned, so the null check used for tasks is not needed.
                                if (resource.Overallocated.Bool == true)
                                    textStyleObjs = textStyleAll[3];
                                else
                                    textStyleObjs = textStyleAll[2];
                                // Highlight in this view replaces the overallocation choice with
                                // slot 0.
                                if (resource.Highlighted.Contains(view.Name))
                                {
                                    textStyleObjs = textStyleAll[0];
                                }
                                // Negative UniqueID resources with a group style end on that group
                                // style, even when highlighted.
                                if (resource.UniqueID < 0)
                                {
                                    if (resource.GroupStyle != null)
                                    {
                                        textStyleObjs = resource.GroupStyle.Style;
                                    }
                                }
                            }
                            break;
                        }
                    // Usage rows can be either an assignment or a resource; each block only runs
                    // for its own item type.
                    case ScreenTypes.ResourceUsage:
                        {
                            if (isFixed == true)
                            {
                                textStyleObjs = textStyleAll[1];
                                break;
                            }
                            if (resourceAssignment != null)
                            {
                                // Assignment rows start on slot 4. The group style consulted is
                                // the one on the assignment's Task, not on the assignment itself,
                                // and it replaces slot 4 only when that task's UniqueID is
                                // negative.
                                textStyleObjs = textStyleAll[4];
                                if (resourceAssignment.Task.UniqueID < 0)
                                {
                                    if (resourceAssignment.Task.GroupStyle != null)
                                    {
                                        textStyleObjs = resourceAssignment.Task.GroupStyle.Style;
                                    }
                                }
                            }
                            // Resource rows in this view use the same rules as the Resource view:
                            // overallocation slot, then highlight, then group style.
                            if (resource != null && !resource.IsNull)
                            {
                                if (resource.Overallocated.Bool == true)
                                    textStyleObjs = textStyleAll[3];
                                else
                                    textStyleObjs = textStyleAll[2];
                                if (resource.Highlighted.Contains(view.Name))
                                {
                                    textStyleObjs = textStyleAll[0];
                                }
                                if (resource.UniqueID < 0)
                                {
                                    if (resource.GroupStyle != null)
                                    {
                                        textStyleObjs = resource.GroupStyle.Style;
                                    }
                                }
                            }
                            break;
                        }
                    // Same precedence as Gantt, but marked, subproject and external tasks map to
                    // slots 6, 7 and 8 instead of 13, 14 and 15. So this view needs only nine
                    // style slots.
                    case ScreenTypes.TaskUsage:
                        {
                            if (isFixed == true)
                            {
                                textStyleObjs = textStyleAll[1];
                                break;
                            }
                            if (task != null)
                            {
                                if (task.Milestone.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[5];
                                }
                                if (task.Summary.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[4];
                                }
                                if (task.UniqueID == 0 || task.IsSubproject)
                                {
                                    textStyleObjs = textStyleAll[7];
                                }
                                if (task.Marked.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[6];
                                }
                                if (task.ExternalTask.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[8];
                                }
                                // As in Gantt, critical and non-critical slots apply only when no
                                // flag above matched.
                                if (textStyleObjs == null)
                                {
                                    if (task.Critical.Bool == true)
                                        textStyleObjs = textStyleAll[3];
                                    else
                                        textStyleObjs = textStyleAll[2];
                                }
                                if (task.Highlighted.Contains(view.Name))
                                {
                                    textStyleObjs = textStyleAll[0];
                                }
                                Format format;
                                TextStyleEx textStyle = null;
                                format = (Format)task.Styles[view.Name];
                                // Same lookup order as Gantt: the exact field type entry first,
                                // then the 65535 entry.
                                if (format != null && format.HasTextStyles)
                                {
                                    if (format.TextStyles.ContainsKey(column_FieldType))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[column_FieldType];
                                    }
                                    else if (format.TextStyles.ContainsKey(65535))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[65535];
                                    }
                                }
                                if (task.UniqueID < 0)
                                {
                                    if (task.GroupStyle != null)
                                    {
                                        textStyleObjs = task.GroupStyle.Style;
                                    }
                                }
                                // Custom format wins last; unlike the Gantt branch, colorRGB is
                                // not passed here.
                                if (textStyle != null)
                                {
                                    textStyleObjs = new TextStyle(
                                        textStyle.FontName, textStyle.FontSize
                                        , textStyle.color, textStyle.backColor
                                        , textStyle.backPattern, textStyle.Bold
                                        , textStyle.Italic, textStyle.Underline
                                        );
                                }
                            }
                            break;
                        }
                    // Network rows use slot 8 for assignments. Tasks use the TaskUsage slot
                    // numbers, except that there is no external-task check, so external tasks fall
                    // through to the critical/non-critical choice.
                    case ScreenTypes.Network:
                        {
                            if (isFixed == true)
                            {
                                textStyleObjs = textStyleAll[1];
                                break;
                            }
                            // Only sets a base for assignment rows; if the item is not also a
                            // Task, nothing below changes it.
                            if (resourceAssignment != null)
                            {
                                textStyleObjs = textStyleAll[8];
                            }
                            if (task != null)
                            {
                                if (task.Milestone.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[5];
                                }
                                if (task.Summary.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[4];
                                }
                                if (task.UniqueID == 0 || task.IsSubproject)
                                {
                                    textStyleObjs = textStyleAll[7];
                                }
                                if (task.Marked.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[6];
                                }
                                // Reached with a null result only when no flag matched, including
                                // when the item is not an assignment.
                                if (textStyleObjs == null)
                                {
                                    if (task.Critical.Bool == true)
                                        textStyleObjs = textStyleAll[3];
                                    else
                                        textStyleObjs = textStyleAll[2];
                                }
                                if (task.Highlighted.Contains(view.Name))
                                {
                                    textStyleObjs = textStyleAll[0];
                                }
                                Format format;
                                TextStyleEx textStyle = null;
                                format = (Format)task.Styles[view.Name];
                                // Field type entry first, 65535 entry second, as in the other task
                                // views.
                                if (format != null && format.HasTextStyles)
                                {
                                    if (format.TextStyles.ContainsKey(column_FieldType))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[column_FieldType];
                                    }
                                    else if (format.TextStyles.ContainsKey(65535))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[65535];
                                    }
                                }
                                if (task.UniqueID < 0)
                                {
                                    if (task.GroupStyle != null)
                                    {
                                        textStyleObjs = task.GroupStyle.Style;
                                    }
                                }
                                // The custom text style overrides highlight and group style for
                                // this task.
                                if (textStyle != null)
                                {
                                    textStyleObjs = new TextStyle(
                                        textStyle.FontName, textStyle.FontSize
                                        , textStyle.color, textStyle.backColor
                                        , textStyle.backPattern, textStyle.Bold
                                        , textStyle.Italic, textStyle.Underline
                                        );
                                }
                            }
                            break;
                        }
                    // Form view: fixed cells use slot 9, and there is no break inside the if, so
                    // the else block is skipped by if/else rather than by leaving the switch.
                    case ScreenTypes.TaskForm:
                        {
                            if (isFixed == true)
                            {
                                textStyleObjs = textStyleAll[9];
                            }
                            else
                            {
                                // Only resource items are styled in this view; tasks, assignments
                                // and IsNull resources leave the result null and get the default
                                // style.
                                if (resource != null)
                                {
                                    // The inner if has no braces, so the else below pairs with the
                                    // Overallocated test, not with this IsNull test.
                                    if (resource.IsNull == false)
                                        if (resource.Overallocated.Bool == true)
                                        {
                                            //複製值
                                            TextStyle textStyle = textStyleAll[0];
                                            // Overallocated resources get a new style built from
                                            // slot 0 with the third constructor argument replaced
                                            // by 1. Slot 0 in the view's array is not reassigned,
                                            // so the shared array is left as it was.
                                            textStyleObjs =
                                                new TextStyle(
                                                        textStyle.FontName, textStyle.FontSize
                                                        , 1, textStyle.backColor
                                                        , textStyle.backPattern, textStyle.Bold
                                                        , textStyle.Italic, textStyle.Underline
                                                        );
                                        }
                                        else
                                        {
                                            // Non-overallocated resources use slot 0 as it is.
                                            textStyleObjs = textStyleAll[0];
                                        }
                                }
                            }
                            break;
                        }
                }
            }
            // Catches every path that chose nothing: null view, null TextStyles, unhandled screen
            // type, an item type the branch ignores, or a chosen slot that itself held null. The
            // numeric arguments are passed as they stand.
            if (textStyleObjs == null)
            {
                textStyleObjs =
                    new TextStyle("Arial", 7.9f, 0, 16, 1
                        , false, false, false
                        );
            }
            // Never null, because of the fallback above.
            return textStyleObjs;
        }
        /// <summary>
        /// Variant taking the item first and the column as Object. It must be null or a Column,
        /// since any other type makes the cast throw InvalidCastException. It handles ResourceForm
        /// explicitly but has no TaskForm case, so form views get the default style here. Index
        /// limits match the other overload: 15 for Gantt, 8 for the rest.
        /// </summary>
        public static TextStyle GetStyle(Object mItem, ViewData mView, Object mColumn, bool mFixed)
        {
            /*
             * 功能說明
             * 先處理括群組後的樣式
             * 判斷任務是否標記等等
             * 使用自訂格式
                   尋找ＦieldTypes的樣式
                   尋找Default格式的樣式
                   樣式賦值
              檢查每一個項目 
              傳回樣式
             */
            TextStyle textStyleObjs = null;
            TextStyle[] textStyleAll = null;
            int column_FieldType = 0;
            ValdeTra.Mpp.Task task = null;
            Resource resource = null;
            ResourceAssignment resourceAssignment = null;
            // A null column leaves the field type at 0. The custom format lookup then tries key 0
            // and falls back to the 65535 entry.
            if (mColumn != null)
            {
                column_FieldType = ((Column)mColumn).FieldType;
            }
            // Same independent type tests as the other overload; items of other types leave all
            // three locals null.
            if (mItem != null)
            {
                if (mItem is ValdeTra.Mpp.Task)
                    task = (ValdeTra.Mpp.Task)mItem;
                if (mItem is Resource)
                    resource = (Resource)mItem;
                if (mItem is ResourceAssignment)
                    resourceAssignment = (ResourceAssignment)mItem;
            }
            if (mView != null)
                textStyleAll = mView.TextStyles;
            // Non-null only when mView was non-null, so mView.ScreenType below is safe to read.
            if (textStyleAll != null)
            {
                // Case sections here have no braces, but each format and textStyle pair is
                // declared inside an if block, so the names do not clash across sections.
                switch (mView.ScreenType)
                {
                    case ScreenTypes.Gantt:
                        // The break inside the if exits the switch, so fixed cells take slot 1 and
                        // skip the task rules.
                        if (mFixed == true)
                        {
                            textStyleObjs = textStyleAll[1];
                            break;
                        }
                        // Same last-match-wins order as the first overload's Gantt branch:
                        // milestone 5, summary 4, root or subproject 14, marked 13, external 15.
                        if (task != null)
                        {
                            if (task.Milestone.Bool == true)
                            {
                                textStyleObjs = textStyleAll[5];
                            }
                            if (task.Summary.Bool == true)
                            {
                                textStyleObjs = textStyleAll[4];
                            }
                            if (task.UniqueID == 0 || task.IsSubproject)
                            {
                                textStyleObjs = textStyleAll[14];
                            }
                            if (task.Marked.Bool == true)
                            {
                                textStyleObjs = textStyleAll[13];
                            }
                            if (task.ExternalTask.Bool == true)
                            {
                                textStyleObjs = textStyleAll[15];
                            }
                            // Critical or plain slot only when no flag above matched.
                            if (textStyleObjs == null)
                            {
                                if (task.Critical.Bool == true)
                                    textStyleObjs = textStyleAll[3];
                                else
                                    textStyleObjs = textStyleAll[2];
                            }
                            // Highlight in this view overrides the flag choice.
                            if (task.Highlighted.Contains(mView.Name))
                            {
                                textStyleObjs = textStyleAll[0];
                            }
                            Format format;
                            TextStyleEx textStyle = null;
                            format = (Format)task.Styles[mView.Name];
                            // Exact field type entry first, then the 65535 entry.
                            if ((format != null) && (format.HasTextStyles))
                            {
                                if (format.TextStyles.ContainsKey(column_FieldType))
                                {
                                    textStyle = (TextStyleEx)format.TextStyles[column_FieldType];
                                }
                                else if (format.TextStyles.ContainsKey(65535))
                                {
                                    textStyle = (TextStyleEx)format.TextStyles[65535];
                                }
                            }
                            // Group style for negative UniqueID rows replaces highlight, and is
                            // itself replaced by a custom style below.
                            if (task.UniqueID < 0)
                            {
                                if (task.GroupStyle != null)
                                {
                                    textStyleObjs = task.GroupStyle.Style;
                                }
                            }
                            // Unlike the first overload's Gantt branch, colorRGB is not passed
                            // here, so the two overloads can return different colors for the same
                            // Gantt cell.
                            if (textStyle != null)
                            {
                                textStyleObjs = new TextStyle(
                                    textStyle.FontName, textStyle.FontSize
                                    , textStyle.color, textStyle.backColor
                                    , textStyle.backPattern, textStyle.Bold
                                    , textStyle.Italic, textStyle.Underline
                                    );

                            }
                        }
                        break;
                    // Same slot map as the first overload's TaskUsage branch: 6 marked, 7 root or
                    // subproject, 8 external.
                    case ScreenTypes.TaskUsage:
                        if (mFixed == true)
                        {
                            textStyleObjs = textStyleAll[1];
                            break;
                        }
                        if (task != null)
                        {
                            if (task.Milestone.Bool == true)
                            {
                                textStyleObjs = textStyleAll[5];
                            }
                            if (task.Summary.Bool == true)
                            {
                                textStyleObjs = textStyleAll[4];
                            }
                            if (task.UniqueID == 0 || task.IsSubproject)
                            {
                                textStyleObjs = textStyleAll[7];
                            }
                            if (task.Marked.Bool == true)
                            {
                                textStyleObjs = textStyleAll[6];
                            }
                            if (task.ExternalTask.Bool == true)
                            {
                                textStyleObjs = textStyleAll[8];
                            }
                            // Reached with null only for tasks with none of the flags set.
                            if (textStyleObjs == null)
                            {
                                if (task.Critical.Bool == true)
                                    textStyleObjs = textStyleAll[3];
                                else
                                    textStyleObjs = textStyleAll[2];
                            }
                            if (task.Highlighted.Contains(mView.Name))
                            {
                                textStyleObjs = textStyleAll[0];
                            }
                            Format format;
                            TextStyleEx textStyle = null;
                            format = (Format)task.Styles[mView.Name];
                            // Field type entry first, 65535 entry second.
                            if ((format != null) && (format.HasTextStyles))
                            {
                                if (format.TextStyles.ContainsKey(column_FieldType))
                                {
                                    textStyle = (TextStyleEx)format.TextStyles[column_FieldType];
                                }
                                else if (format.TextStyles.ContainsKey(65535))
                                {
                                    textStyle = (TextStyleEx)format.TextStyles[65535];
                                }
                            }
                            // Group style takes effect only for negative UniqueID tasks that carry
                            // one.
                            if (task.UniqueID < 0)
                            {
                                if (task.GroupStyle != null)
                                {
                                    textStyleObjs = task.GroupStyle.Style;
                                }
                            }
                            // Custom format style is built last and wins.
                            if (textStyle != null)
                            {
                                textStyleObjs = new TextStyle(
                                    textStyle.FontName, textStyle.FontSize
                                    , textStyle.color, textStyle.backColor
                                    , textStyle.backPattern, textStyle.Bold
                                    , textStyle.Italic, textStyle.Underline
                                    );

                            }
                        }
                        break;
                    // Resource rows: overallocation slot 3 or 2, then highlight slot 0, then group
                    // style for negative UniqueID.
                    case ScreenTypes.Resource:
                        if (mFixed == true)
                        {
                            textStyleObjs = textStyleAll[1];
                            break;
                        }
                        // IsNull resources are skipped and end on the default style.
                        if (resource != null && resource.IsNull == false)
                        {
                            if (resource.Overallocated.Bool == true)
                                textStyleObjs = textStyleAll[3];
                            else
                                textStyleObjs = textStyleAll[2];
                            if (resource.Highlighted.Contains(mView.Name))
                            {
                                textStyleObjs = textStyleAll[0];
                            }
                            if (resource.UniqueID < 0)
                            {
                                if (resource.GroupStyle != null)
                                {
                                    textStyleObjs = resource.GroupStyle.Style;
                                }
                            }
                        }
                        break;
                    // Assigns nothing, so every ResourceForm cell, fixed or not, gets the default
                    // style.
                    case ScreenTypes.ResourceForm:
                        break;
                    // Assignment rows start on slot 4, replaced by the assignment's task group
                    // style when that task's UniqueID is negative. Resource rows then follow the
                    // Resource view rules.
                    case ScreenTypes.ResourceUsage:
                        if (mFixed == true)
                        {
                            textStyleObjs = textStyleAll[1];
                            break;
                        }
                        if (resourceAssignment != null)
                        {
                            textStyleObjs = textStyleAll[4];
                            if (resourceAssignment.Task.UniqueID < 0)
                            {
                                if (resourceAssignment.Task.GroupStyle != null)
                                {
                                    textStyleObjs = resourceAssignment.Task.GroupStyle.Style;
                                }
                            }
                        }
                        // Runs only for resource items; assignment rows keep the result set above.
                        if (resource != null && resource.IsNull == false)
                        {
                            if (resource.Overallocated.Bool == true)
                                textStyleObjs = textStyleAll[3];
                            else
                                textStyleObjs = textStyleAll[2];
                            if (resource.Highlighted.Contains(mView.Name))
                            {
                                textStyleObjs = textStyleAll[0];
                            }
                            if (resource.UniqueID < 0)
                            {
                                if (resource.GroupStyle != null)
                                {
                                    textStyleObjs = resource.GroupStyle.Style;
                                }
                            }
                        }
                        break;
                    // Uses if/else instead of an early break, with the same outcome: fixed cells
                    // get slot 1 and nothing else runs.
                    case ScreenTypes.Network:
                        if (mFixed == true)
                        {
                            textStyleObjs = textStyleAll[1];
                        }
                        else
                        {
                            // Assignment rows get slot 8; task rows follow the rules below, which
                            // have no external-task check.
                            if (resourceAssignment != null)
                            {
                                textStyleObjs = textStyleAll[8];
                            }
                            if (task != null)
                            {
                                if (task.Milestone.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[5];
                                }
                                if (task.Summary.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[4];
                                }
                                if (task.UniqueID == 0 || task.IsSubproject)
                                {
                                    textStyleObjs = textStyleAll[7];
                                }
                                if (task.Marked.Bool == true)
                                {
                                    textStyleObjs = textStyleAll[6];
                                }
                                // Falls back to the critical or plain slot when no flag matched.
                                if (textStyleObjs == null)
                                {
                                    if (task.Critical.Bool == true)
                                        textStyleObjs = textStyleAll[3];
                                    else
                                        textStyleObjs = textStyleAll[2];
                                }
                                if (task.Highlighted.Contains(mView.Name))
                                {
                                    textStyleObjs = textStyleAll[0];
                                }
                                Format format;
                                TextStyleEx textStyle = null;
                                format = (Format)task.Styles[mView.Name];
                                // Exact field type entry first, then the 65535 entry.
                                if ((format != null) && (format.HasTextStyles))
                                {
                                    if (format.TextStyles.ContainsKey(column_FieldType))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[column_FieldType];
                                    }
                                    else if (format.TextStyles.ContainsKey(65535))
                                    {
                                        textStyle = (TextStyleEx)format.TextStyles[65535];
                                    }
                                }
                                // Negative UniqueID tasks with a group style take it, unless a
                                // custom style follows.
                                if (task.UniqueID < 0)
                                {
                                    if (task.GroupStyle != null)
                                    {
                                        textStyleObjs = task.GroupStyle.Style;
                                    }
                                }
                                // Custom text style from the per-view format is applied last.
                                if (textStyle != null)
                                {
                                    textStyleObjs = new TextStyle(
                                        textStyle.FontName, textStyle.FontSize
                                        , textStyle.color, textStyle.backColor
                                        , textStyle.backPattern, textStyle.Bold
                                        , textStyle.Italic, textStyle.Underline
                                        );
                                }
                            }
                        }
                        break;
                }
            }
            // Same fallback as the first overload, covering every path that left the result null,
            // including ResourceForm and any screen type without a case.
            if (textStyleObjs == null)
            {
                textStyleObjs =
                    new TextStyle("Arial"
                    , 7.9f, 0, 16, 1
                        , false, false, false
                        );
            }
            // Never null, because of the fallback above.
            return textStyleObjs;
        }
    }
}
