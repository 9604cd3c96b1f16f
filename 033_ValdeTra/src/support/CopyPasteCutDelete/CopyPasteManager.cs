/*
 * Copies a grid selection from a task or resource view into three clipboard forms and pastes such
 * data back into the view. The three forms are tab-separated text, an HTML table and a JSON
 * payload of whole rows. On copy, ClipboardDataForSelection builds all three through
 * UnicodeBuilder, CreateHtmlFormat and CreateClipboardFormat, and each of these picks a task or a
 * resource builder from the screen type. On paste, Paste wraps the work in one undo action and the
 * file's import flag, then prefers the JSON payload: it inserts new rows, copies their fields and
 * rebuilds predecessor links. Without JSON it writes the tab-separated text cell by cell, starting
 * at the topmost selected row. The static _numHiddenRows holds a hidden-task count for a single
 * paste, and Paste resets it every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValdeTra.Mpp;
using ValdeTra.support.SharedMPPFieldTypes;
using Task = ValdeTra.Mpp.Task;
using Resource = ValdeTra.Mpp.Resource;

namespace ValdeTra.support.CopyPasteCutDelete
{
    /// <summary>
    /// Every member is static, so callers use the class without an instance; the one piece of state
    /// kept between calls is _numHiddenRows.
    /// </summary>
    public class CopyPasteManager
    {
        /// <summary>
        /// Hidden-task count used when a text paste must append new task rows; -1 means not counted
        /// yet. Paste sets it back to -1 at the start of every paste.
        /// GetNextTaskAndCreateItIfItIsNecesarry counts once, on its first insertion, and reuses
        /// that number for every later insertion in the same paste, so tasks inserted along the way
        /// do not change it.
        /// </summary>
        private static int _numHiddenRows = -1;

        #region make same as java in copy-cut

        /// <summary>
        /// Builds the text, HTML and JSON forms of the current selection in one call. All three are
        /// computed before any of them is checked. The JSON form carries whole task or resource
        /// rows, while the text and HTML forms carry only the validated columns.
        /// copyChildsForSelectedTasks makes every selected task bring its whole subtree into the
        /// JSON form.
        /// </summary>
        public static ClipboardData ClipboardDataForSelection(ViewData viewData, BitMatrix bitMatrix, bool copyChildsForSelectedTasks = false)
        {
            ClipboardData clipboardData = new ClipboardData();
            // These column indexes limit the text and HTML forms only; CreateClipboardFormat does
            // not take them and copies whole rows.
            List<int> columns = ValidatorBitMatrix.ValidateAndReturnColumns(bitMatrix);
            StringBuilder unicodeText = UnicodeBuilder(viewData, bitMatrix, columns);
            ClipboardFormat clipboardFormat = CreateClipboardFormat(viewData, bitMatrix, copyChildsForSelectedTasks);
            StringBuilder htmlFormat = CreateHtmlFormat(viewData, bitMatrix, columns);
            // When the JSON form holds rows but the view is grouped, an empty ClipboardData is
            // returned, dropping the text and HTML already built as well. When it holds no rows,
            // as on a screen that is neither a task nor a resource screen, the text and HTML are
            // still returned and ClipboardFormatJson is left unset.
            if (((clipboardFormat.Tasks.Count > 0 || clipboardFormat.Resources.Count > 0)))
            {
                if (!viewData.HasNoGroup)
                {
                    return new ClipboardData();
                }
                clipboardData.ClipboardFormatJson = ClipboardFormatJsonConvertor.ConvertToJson(clipboardFormat);
            }
            clipboardData.UnicodeText = unicodeText.ToString();
            clipboardData.HTMLFormat = htmlFormat.ToString();
            return clipboardData;
        }

        /// <summary>
        /// Wraps an HTML fragment in a clipboard header whose four offset fields give where the
        /// full document and the fragment start and end. Offsets are taken from the builder length
        /// as each part is appended. Each placeholder is ten characters long, and each number is
        /// written right-aligned to width ten, so the replacements keep the text the same length
        /// and the recorded offsets stay correct. The header itself is 119 characters, so StartHTML
        /// reads as seven spaces followed by 119.
        /// </summary>
        public static string HtmlClipboardFormat(string html)
        {
            var header =
              "Format:HTML Format\n" +
              "Version:1.0\n" +
              "StartHTML:XXXXXXXXX1\n" +
              "EndHTML:XXXXXXXXX2\n" +
              "StartFragment:XXXXXXXXX3\n" +
              "EndFragment:XXXXXXXXX4\n";

            var startHtml =
              @"<HTML><HEAD><style>.prj0{font-size:8pt;font-family:Arial, sans-serif;border:solid #B1BBCC .5pt;border-collapse:collapse;}</style></HEAD><BODY><!--StartFragment-->";
            var endHtml = @"<!--EndFragment--></BODY></HTML>";
            var sb = new StringBuilder();
            sb.Append(header);
            // Each offset is the builder length just before the next part is appended, which is
            // where that part begins. StartFragment therefore points just past the StartFragment
            // marker, and EndFragment just before the EndFragment marker, so the fragment bounds
            // cover exactly the html argument.
            var startHTML = sb.Length;
            sb.Append(startHtml);
            var startFragment = sb.Length;
            sb.Append(html);
            var endFragment = sb.Length;
            sb.Append(endHtml);
            var endHTML = sb.Length;
            // A width of ten fits any int, since int.MaxValue has ten digits, so no offset can
            // lengthen the header after the offsets were measured.
            sb.Replace("XXXXXXXXX1", $"{startHTML,10}");
            sb.Replace("XXXXXXXXX2", $"{endHTML,10}");
            sb.Replace("XXXXXXXXX3", $"{startFragment,10}");
            sb.Replace("XXXXXXXXX4", $"{endFragment,10}");
            return sb.ToString();
        }

        /// <summary>
        /// Chooses a header title in this order. First comes the column's own Title. Next, when the
        /// file's column map for the current screen has the field, it uses that entry's custom name
        /// if HasCustom is set, else its name. After that, an extra column takes the name of its
        /// enterprise extra field, and any other column takes the built-in title table entry. Field
        /// type 65535 skips all of this and yields an empty string.
        /// </summary>
        private static string GetTitleForColumn(ViewData viewData, Column column)
        {
            MPPFile file = viewData.mFile;
            int field = column.FieldType;
            string returnTitle;
            // Stays NONE on a screen that is neither a task nor a resource screen; every ternary
            // below tests only for TASK, so NONE uses the resource maps and tables.
            ClassType typeScreen = ClassType.NONE;
            if (Utils.IsScreenTask(viewData))
                typeScreen = ClassType.TASK;
            if (Utils.IsScreenResource(viewData))
                typeScreen = ClassType.RESOURCE;
            if (field != 65535)
            {
                if (!string.IsNullOrEmpty(column.Title))
                {
                    returnTitle = column.Title;
                }

                else
                {
                    if (file != null)
                    {
                        // The same field type keys both the ContainsKey test and the indexer read
                        // below, so that read cannot miss once the test has passed.
                        if ((typeScreen == ClassType.TASK) ? file.ColumnsTask.ContainsKey(column.FieldType) : file.ColumnsResource.ContainsKey(column.FieldType))
                        {
                            var columnTitle = (typeScreen == ClassType.TASK) ? file.ColumnsTask[column.FieldType] : file.ColumnsResource[column.FieldType];
                            returnTitle = columnTitle.HasCustom ? columnTitle.CustomName : columnTitle.Name;
                        }

                        else
                        {
                            if (column.IsExtra)
                            {
                                // The extra-field collections must hold CustomField entries for
                                // these keys; an entry of another type makes this cast throw
                                // InvalidCastException.
                                returnTitle = (typeScreen == ClassType.TASK) ? ((CustomField)file.Task_Enterprise_Extra_Fields[column.FieldType]).Name : ((CustomField)file.Resource_Enterprise_Extra_Fields[column.FieldType]).Name;
                            }
                            else
                            {
                                returnTitle = (typeScreen == ClassType.TASK) ? file.Column_Titles.TASK_COLUMNS[column.FieldType] : file.Column_Titles.RESOURCE_COLUMNS[column.FieldType];
                            }
                        }
                    }
                    else
                    {
                        returnTitle = (typeScreen == ClassType.TASK) ? file.Column_Titles.TASK_COLUMNS[column.FieldType] : file.Column_Titles.RESOURCE_COLUMNS[column.FieldType];
                    }
                }
            }
            else
            {
                returnTitle = "";
            }
            return returnTitle;
        }

        #region HTML

        /// <summary>
        /// Builds an HTML table with a header row of column titles and one row per selected task. A
        /// column appears only when its index is in columns, its Width is above zero and its field
        /// type is neither 23 nor 205. The body uses the same test, so header cells and data cells
        /// stay aligned. Columns follow the table's own order, not the order of the columns list.
        /// </summary>
        private static StringBuilder HtmlTaskBuilder(ViewData viewData, List<int> columns, IOrderedEnumerable<int> orderedRows)
        {
            //definition of styles
            string tb = "<table style='" + "border:solid #B1BBCC .5pt;" + "border-collapse:collapse' border=1 cellspacing=1 cellpadding=1>";
            var endtb = "</table>";
            var trStart = "<tr>";
            var endTr = "</tr>";
            StringBuilder build = new StringBuilder();
            build.Append(tb);
            build.Append(trStart);
            for (int i = 0; i < viewData.Table.Columns.Count; i++)
            {
                Column column = (Column)viewData.Table.Columns[i];
                if (columns.Contains(i))
                {
                    if ((column.Width > 0) && (column.FieldType != 23) && (column.FieldType != 205))
                    {
                        string value1 = "<td class=prj0 bgcolor=#DFE3E8 width=514> <span style='" + "color:#363636;" + "background - color:#DFE3E8;" + "pj-pattern:1'>";
                        string value2 = "</span></td>";
                        string title = GetTitleForColumn(viewData, column);
                        var hmtlCell = value1 + title + value2;
                        build.Append(hmtlCell);
                    }
                }
            }
            build.Append(endTr);
            foreach (int row in orderedRows)
            {
                // Rows arrive in ascending order, so the first one past the end of AllTasks means
                // every later one is too, and the loop can stop.
                if (row >= viewData.AllTasks.Count) break;
                Task task = viewData.AllTasks[row] as Task;
                // Hidden tasks and entries that are not a Task produce no table row at all.
                if (task == null || task.IsHidden) continue;
                build.Append(trStart);
                for (int i = 0; i < viewData.Table.Columns.Count; i++)
                {
                    Column column = (Column)viewData.Table.Columns[i];
                    if (columns.Contains(i))
                    {
                        column.getTitle(viewData.mFile);
                        if ((column.Width > 0) && (column.FieldType != 23) && (column.FieldType != 205))
                        {
                            string taskFieldText = (task.GetTaskFieldText(column.FieldType, viewData.mFile.OptionsViewDate.Default, viewData.mFile.Lang));
                            // Each data cell starts with a non-breaking space inside an
                            // mso-spacerun span, followed by the field text as GetTaskFieldText
                            // returns it, using the file's default date option and language.
                            build.Append("<td class=prj0 bgcolor=white width=514><span style='color:black;pj-pattern:1'><span style='mso-spacerun:yes'>\u00A0</span>" + taskFieldText + "</span></td>");
                        }
                    }
                }
                build.Append(endTr);
            }
            build.Append(endtb);
            return build;
        }

        /// <summary>
        /// Same layout as HtmlTaskBuilder, but the column test excludes field types 0 and 86.
        /// Unlike the task builder, it makes no hidden check, and an entry that is not a Resource
        /// still opens and closes an empty table row.
        /// </summary>
        private static StringBuilder HtmlResourceBuilder(ViewData viewData, List<int> columns, IOrderedEnumerable<int> orderedRows)
        {
            //definition of styles
            string tb = "<table style='" + "border:solid #B1BBCC .5pt;" + "border-collapse:collapse' border=1 cellspacing=1 cellpadding=1>";
            var endtb = "</table>";
            var trStart = "<tr>";
            var endTr = "</tr>";
            StringBuilder build = new StringBuilder();
            build.Append(tb);
            build.Append(trStart);
            for (int i = 0; i < viewData.Table.Columns.Count; i++)
            {
                if (columns.Contains(i))
                {
                    Column column = (Column)viewData.Table.Columns[i];
                    if (column.Width > 0 && column.FieldType != 0 && column.FieldType != 86)
                    {
                        string value1 = "<td class=prj0 bgcolor=#DFE3E8 width=514> <span style='" + "color:#363636;" + "background - color:#DFE3E8;" + "pj-pattern:1'>";
                        string value2 = "</span></td>";
                        string title = GetTitleForColumn(viewData, column);
                        var hmtlCell = value1 + title + value2;
                        build.Append(hmtlCell);
                    }
                }
            }
            build.Append(endTr);
            foreach (int row in orderedRows)
            {
                if (row >= viewData.AllResources.Count) break;
                build.Append(trStart);
                Resource resource = viewData.AllResources[row] as Resource;
                if (resource != null)
                {
                    for (int i = 0; i < viewData.Table.Columns.Count; i++)
                    {
                        if (columns.Contains(i))
                        {
                            Column column = (Column)viewData.Table.Columns[i];
                            column.getTitle(viewData.mFile);
                            if ((column.Width > 0) && (column.FieldType != 0) && (column.FieldType != 86))
                            {
                                string resourceFieldText = (resource.GetResourceFieldText(column.FieldType, viewData.mFile.OptionsViewDate.Default, viewData.mFile.Lang));
                                build.Append("<td class=prj0 bgcolor=white width=514><span style='color:black;pj-pattern:1'><span style='mso-spacerun:yes'>\u00A0</span>" + resourceFieldText + "</span></td>");

                            }
                        }
                    }
                }
                build.Append(endTr);
            }
            build.Append(endtb);
            return build;
        }



        #endregion
        #region Create Clipboard
        /// <summary>
        /// Picks the task or resource builder for the JSON form from the screen type. Any other
        /// screen gets an empty ClipboardFormat, which makes ClipboardDataForSelection leave out
        /// the JSON form.
        /// </summary>
        private static ClipboardFormat CreateClipboardFormat(ViewData viewData, BitMatrix bitMatrix, bool copyChildsForSelectedTasks = false)
        {
            if (Utils.IsScreenTask(viewData))
            {
                var result = CreateHppFormatForTasks(viewData, bitMatrix, copyChildsForSelectedTasks);
                return result;
            }
            if (Utils.IsScreenResource(viewData))
            {
                var result = CreateHppFormatForResources(viewData, bitMatrix);
                return result;
            }
            return new ClipboardFormat(); //not implement for another screen types
        }

        /// <summary>
        /// Copies every selected row, in ascending order, as a ClipboardResource. Rows come from
        /// GetSelectedRows, not from the selected cells used by the text and HTML forms. Each entry
        /// in range is cast directly, so it must be a Resource or the cast throws.
        /// </summary>
        private static ClipboardFormat CreateHppFormatForResources(ViewData viewData, BitMatrix bitMatrix)
        {
            ClipboardFormat clipboardFormat = new ClipboardFormat();
            // A null row set yields an empty payload rather than an exception.
            if (bitMatrix.GetSelectedRows() != null)
            {
                IOrderedEnumerable<int> orderedRows = bitMatrix.GetSelectedRows().OrderBy(row => row);
                foreach (var row in orderedRows)
                {
                    if (row >= viewData.AllResources.Count) break;
                    Resource resource = (Resource)viewData.AllResources[row];
                    clipboardFormat.Resources.Add(new ClipboardResource(resource));
                }
            }
            return clipboardFormat;
        }

        /// <summary>
        /// Copies each selected task row, in ascending order, as a ClipboardTask. A task is skipped
        /// when the list already holds an entry equal to a probe that carries only its UniqueID, as
        /// judged by ClipboardTask's own equality. A collapsed summary task, or any task when
        /// copyChildsForSelectedTasks is set, is followed at once by all its descendants.
        /// </summary>
        private static ClipboardFormat CreateHppFormatForTasks(ViewData viewData, BitMatrix bitMatrix, bool copyChildsForSelectedTasks = false)
        {
            ClipboardFormat clipboardFormat = new ClipboardFormat();
            if (bitMatrix.GetSelectedRows() != null)
            {
                IOrderedEnumerable<int> orderedRows = bitMatrix.GetSelectedRows().OrderBy(row => row);
                foreach (var row in orderedRows)
                {
                    if (row >= viewData.AllTasks.Count) break;
                    Task task = (Task)viewData.AllTasks[row];
                    if (!clipboardFormat.Tasks.Contains(new ClipboardTask() { UniqueID = task.UniqueID }))
                    {
                        clipboardFormat.Tasks.Add(new ClipboardTask(task));
                        // Descendants go right after their parent in depth-first order, which lets
                        // PasteTasksFromHppFormat rebuild the hierarchy from each entry's
                        // OutlineLevel relative to the first entry.
                        if (((bool)task.Summary && task.Collapsed) | copyChildsForSelectedTasks)
                        {
                            AddAllTaskFrom(clipboardFormat, task);
                        }
                    }
                }
            }
            return clipboardFormat;
        }

        /// <summary>
        /// Takes every row holding at least one selected cell, once each, in ascending order, so a
        /// row with a single selected cell still contributes all chosen columns. UnicodeBuilder
        /// derives its rows the same way, so the HTML and text forms cover the same rows.
        /// </summary>
        private static StringBuilder CreateHtmlFormat(ViewData viewData, BitMatrix bitMatrix, List<int> columns)
        {
            var rows = bitMatrix.GetSelectedCells().Select(cell => cell.row).Distinct();
            IOrderedEnumerable<int> orderedRows = rows.OrderBy(row => row);
            if (Utils.IsScreenTask(viewData))
            {
                var result = HtmlTaskBuilder(viewData, columns, orderedRows);
                return result;
            }
            if (Utils.IsScreenResource(viewData))
            {
                var result = HtmlResourceBuilder(viewData, columns, orderedRows);
                return result;
            }
            return new StringBuilder(); //not implement for another screen types
        }
        //for unicode
        private static StringBuilder UnicodeBuilder(ViewData viewData, BitMatrix bitMatrix, List<int> columns)
        {
            var rows = bitMatrix.GetSelectedCells().Select(cell => cell.row).Distinct();
            IOrderedEnumerable<int> orderedRows = rows.OrderBy(row => row);
            if (Utils.IsScreenTask(viewData))
            {
                var result = UnicodeTaskBuilder(viewData, columns, orderedRows);
                return result;
            }
            if (Utils.IsScreenResource(viewData))
            {
                var result = UnicodeResourceBuilder(viewData, columns, orderedRows);
                return result;
            }
            return new StringBuilder(); //not implement for another screen types
        }

        /// <summary>
        /// Writes one line per visible selected task, with cells separated by tabs, using the same
        /// column test as HtmlTaskBuilder. After each row the trailing tab is dropped and a line
        /// break appended: cells A and B give A, tab, B, tab, then the last tab is removed and
        /// Environment.NewLine is added. Unlike the HTML builder, it passes the constant 2 instead
        /// of the file's OptionsViewDate.Default as the date option, so the two forms can show a
        /// date differently.
        /// </summary>
        private static StringBuilder UnicodeTaskBuilder(ViewData viewData, List<int> columns, IOrderedEnumerable<int> orderedRows)
        {
            StringBuilder clipboardText = new StringBuilder();
            foreach (int row in orderedRows)
            {
                if (row >= viewData.AllTasks.Count) break;
                Task task = viewData.AllTasks[row] as Task;
                if (task == null || task.IsHidden) continue;
                for (int i = 0; i < viewData.Table.Columns.Count; i++)
                {
                    Column column = (Column)viewData.Table.Columns[i];
                    if (columns.Contains(i))
                    {
                        column.getTitle(viewData.mFile);
                        if ((column.Width > 0) && (column.FieldType != 23) && (column.FieldType != 205))
                        {
                            string taskFieldText = (task.GetTaskFieldText(column.FieldType, 2, viewData.mFile.Lang));
                            clipboardText.Append(taskFieldText);
                            clipboardText.Append('\t');
                        }
                    }
                }
                if (clipboardText.Length > 0)
                {
                    clipboardText.Remove(clipboardText.Length - 1, 1);
                    clipboardText.Append(Environment.NewLine);
                }
            }
            return clipboardText;
        }

        /// <summary>
        /// Same tab-and-line layout as UnicodeTaskBuilder, with the resource column test that
        /// excludes field types 0 and 86. An entry that is not a Resource writes no line here,
        /// while the HTML form still writes an empty row for it.
        /// </summary>
        private static StringBuilder UnicodeResourceBuilder(ViewData viewData, List<int> columns, IOrderedEnumerable<int> orderedRows)
        {
            StringBuilder clipboardText = new StringBuilder();
            foreach (int row in orderedRows)
            {
                if (row >= viewData.AllResources.Count) break;
                Resource resource = viewData.AllResources[row] as Resource;
                if (resource != null)
                {
                    for (int i = 0; i < viewData.Table.Columns.Count; i++)
                    {
                        if (columns.Contains(i))
                        {
                            Column column = (Column)viewData.Table.Columns[i];
                            if ((column.Width > 0) && (column.FieldType != 0) && (column.FieldType != 86))
                            {
                                string resourceFieldText = (resource.GetResourceFieldText(column.FieldType, viewData.mFile.OptionsViewDate.Default, viewData.mFile.Lang));
                                clipboardText.Append(resourceFieldText);
                                clipboardText.Append('\t');
                            }
                        }
                    }
                    if (clipboardText.Length > 0)
                    {
                        clipboardText.Remove(clipboardText.Length - 1, 1);
                        clipboardText.Append(Environment.NewLine);
                    }
                }
            }
            return clipboardText;
        }


        #endregion


        /// <summary>
        /// Appends every descendant of task depth-first, with each child followed at once by its
        /// own subtree. For a task whose children are B, which has child C, and D, the order is B,
        /// C, D. It does no duplicate check.
        /// </summary>
        private static void AddAllTaskFrom(ClipboardFormat clipboardForamt, Task task)
        {
            foreach (Task child in task.ChildTasks)
            {
                clipboardForamt.Tasks.Add(new ClipboardTask(child));
                AddAllTaskFrom(clipboardForamt, child);
            }
        }
        #endregion

        #region Paste

        /// <summary>
        /// Entry point for pasting into the view. It throws SelectionException before changing
        /// anything when no cell is selected. It then marks the file as importing, registers one
        /// Row undo action and pauses undo registration for the rest of the paste. The finally
        /// block lifts both flags even when pasting throws. Only the two screen-type branches paste
        /// anything, so on other screens only these flags change.
        /// </summary>
        public static void Paste(ClipboardData clipboardData, ViewData viewData, BitMatrix bitMatrix, Dictionary<string, Dictionary<int, object>> sharedObjectsDictionary = null)
        {

            if (bitMatrix.GetSelectedCells() == null || bitMatrix.GetSelectedCells().Count == 0 )
                throw new SelectionException("At least one cell need to be selected");

            viewData.mFile.ImportIsRunning = true;
            // PasteTasksFromUnicode may call undoManager.Undo while registration is still paused,
            // so this Row action is the last one registered before that call.
            viewData.mFile.undoManager.RegisterAction(ValdeTra.Mpp.UndoRedo.ActionType.Row, null, ClassType.NONE, 65535, null);

            viewData.mFile.undoManager.IsRegisteringPaused = true;
            try
            {
                viewData.mFile.UseAlertPreviousResult = true;
                // Clears the hidden-row count left by any earlier paste, since the field is static
                // and shared by all calls.
                _numHiddenRows = -1;
                if (Utils.IsScreenTask(viewData))
                {
                    PasteTasks(clipboardData, viewData, bitMatrix, sharedObjectsDictionary);
                }
                if (Utils.IsScreenResource(viewData))
                {
                    PasteResources(clipboardData, viewData, bitMatrix);
                }
            }
            finally
            {
                viewData.mFile.undoManager.IsRegisteringPaused = false;
                viewData.mFile.ImportIsRunning = false;
            }
        }

        /// <summary>
        /// The JSON form wins whenever it is present. The tab-separated text is used only when
        /// there is no JSON, and with neither form nothing is pasted.
        /// </summary>
        private static void PasteTasks(ClipboardData clipboardData, ViewData viewData, BitMatrix bitMatrix, Dictionary<string, Dictionary<int, object>> sharedObjectsDictionary = null)
        {
            string unicodeText = clipboardData.UnicodeText;
            string hppFormatJson = clipboardData.ClipboardFormatJson;

            if (hppFormatJson != null)
            {
                PasteTasksFromHppFormat(viewData, bitMatrix, hppFormatJson);
            }
            else if (unicodeText != null)
            {
                PasteTasksFromUnicode(unicodeText, viewData, bitMatrix, sharedObjectsDictionary);
            }
        }

        /// <summary>
        /// Makes the same choice as PasteTasks for resource screens; no shared-object dictionary is
        /// passed on this path.
        /// </summary>
        private static void PasteResources(ClipboardData clipboardData, ViewData viewData, BitMatrix bitMatrix)
        {
            string unicodeText = clipboardData.UnicodeText;
            string hppFormatJson = clipboardData.ClipboardFormatJson;

            if (hppFormatJson != null)
            {
                PasteResourcesFromHppFormat(viewData, bitMatrix, hppFormatJson);
            }
            else if (unicodeText != null)
            {
                PasteResourcesFromUnicode(unicodeText, viewData, bitMatrix);
            }
        }

        /// <summary>
        /// Writes each text line into one resource row and each tab-separated value into one
        /// column. The anchor is the topmost selected row and, within that row only, the leftmost
        /// selected column: with selected cells at (3,2), (3,5) and (4,1), the paste starts at row
        /// 3, column 2. The text is split on Environment.NewLine only, so lines that end any other
        /// way stay as one line.
        /// </summary>
        private static void PasteResourcesFromUnicode(string unicode, ViewData viewData, BitMatrix bitMatrix)
        {
            String[] lines = unicode.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            int topRow = bitMatrix.GetSelectedCells().Select(cell => cell.row).Min();
            int leftColumn = bitMatrix.GetSelectedCells().Where(cell => cell.row == topRow).Select(cell => cell.col).Min();
            int indexCurrentRow = topRow;
            int indexCurrentColumn = leftColumn;
            ValdeTra.Support.Collections.ArrayList columns = viewData.Table.Columns;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (i == lines.Length - 1 && line == "") continue; //the last iteration is empty
                if (indexCurrentRow == -1) break;
                string[] cellsForThisRow = line.Split('\t');
                // Returns the resource at the current row, inserting one when needed, and advances
                // the row index through ref so the next line goes one row lower.
                Resource resourceForThisLine = GetNextResourceAndCreateItIfItIsNecesarry(viewData, ref indexCurrentRow);
                SetFieldForResource(resourceForThisLine, columns, indexCurrentColumn, cellsForThisRow);
            }
        }

        /// <summary>
        /// Maps value i to table column indexColumn + i. Empty values leave that field as it is,
        /// and values past the last column are dropped. With six columns, indexColumn 4 and three
        /// values, the values go to columns 4 and 5 and the third is ignored. Indexes count every
        /// table column, including the zero-width ones that copying skipped.
        /// </summary>
        private static void SetFieldForResource(Resource resourceForThisLine, ValdeTra.Support.Collections.ArrayList columns, int indexColumn, string[] valuesOfLine)
        {
            for (int i = 0; i < valuesOfLine.Length; i++)
            {
                if (valuesOfLine[i] != "" && i + indexColumn < columns.Count)
                {
                    resourceForThisLine.SetField(((Column)columns[indexColumn + i]).FieldType,
                                             valuesOfLine[i]);
                }
            }
        }

        /// <summary>
        /// Inserts one new resource row per copied resource, starting at the topmost selected row,
        /// so existing rows are pushed down and the pasted rows keep clipboard order. Known fields
        /// are written by field number, and then each entry in OtherFields is converted and
        /// applied.
        /// </summary>
        private static void PasteResourcesFromHppFormat(ViewData viewData, BitMatrix bitMatrix, string hppFormatJson)
        {
            ClipboardFormat hppFormat = ClipboardFormatJsonConvertor.ConvertFromJson(hppFormatJson);
            int topRow = bitMatrix.GetSelectedCells().Select(cell => cell.row).Min();
            foreach (var clpResource in hppFormat.Resources)
            {
                viewData.InsertResource(topRow);
                // Reads the row just inserted at topRow, then moves topRow past it so the next
                // resource is inserted directly below.
                Resource rowResource = (Resource)viewData.AllResources[topRow++];
                rowResource.SetField(1, clpResource.Name);
                // Only BaseCalendar and Notes are skipped when null; every other listed field is
                // written as the payload carries it.
                if (clpResource.BaseCalendar != null) rowResource.SetField(5, clpResource.BaseCalendar);
                rowResource.SetField(10, clpResource.Code);
                rowResource.SetField(18, clpResource.CostPerUse);
                rowResource.SetField(3, clpResource.Group);
                rowResource.SetField(2, clpResource.Initials);
                if (clpResource.Notes != null) rowResource.SetField(28, clpResource.Notes);
                rowResource.SetField(6, clpResource.StandardRate);
                rowResource.SetField(299, clpResource.MaterialLabel);
                rowResource.SetField(300, clpResource.Type.ToString());
                rowResource.SetField(17, clpResource.BaselineCost);
                rowResource.SetField(15, clpResource.BaselineWork);
                rowResource.SetField(4, clpResource.MaxUnits);
                rowResource.OvertimeRate = (new MPPRate(viewData.mFile, (double)clpResource.OvertimeRate));
                rowResource.Hyperlink = clpResource.Hyperlink;
                rowResource.HyperlinkAddress = clpResource.HyperlinkAddress;
                rowResource.HyperlinkSubAddress = clpResource.HyperlinkSubAddress;
                rowResource.Workgroup = (new MPPWorkgroup(viewData.mFile, clpResource.Workgroup));
                rowResource.BookingType = (new MPPBookingType(viewData.mFile, clpResource.BookingType));
                MPPFile file = rowResource.ParentFile;
                // Each extra field is first converted by GetMPPObject, and a converted date is
                // rebuilt as an MPPDate of this file from its string form. When conversion gives
                // null, a relation-list field is built from the value's text, and any other field
                // is created from that text by CreateField. The value is applied only when it is
                // not an MPPField, or when it is one marked both correct and inrange; anything
                // else is dropped without notice.
                foreach (var item in clpResource.OtherFields)
                {
                    object result = SharedMPPFieldUtils.GetMPPObject(file, item.Value, item.FieldType, false);
                    if (result != null && Mpp.GetFieldType.Resource(item.FieldType) == MPPFieldType.MPPDate)
                    {
                        // DateTime.Parse reads the text with the current culture and throws
                        // FormatException when it cannot, which ends the paste; Paste's finally
                        // block still resets its flags.
                        result = new MPPDate(file, DateTime.Parse(result.ToString()));
                    }
                    if (result == null)
                    {
                        if (Mpp.GetFieldType.Resource(item.FieldType) == MPPFieldType.MPPRelationList)
                        {
                            result = new MPPRelationList(file, item.Value.ToString(), null);
                        }
                        else
                        {
                            result = MPPField.CreateField(file, ClassType.RESOURCE, item.FieldType, item.Value.ToString(), true);
                        }
                    }
                    if (result != null && (!(result is MPPField) || ((((MPPField)result).correct) && (((MPPField)result).inrange))))
                        MPPFields.SetResourcePropertyValue(item.FieldType, rowResource, result);
                }
            }
        }

        /// <summary>
        /// Pastes full task rows in two passes. The first pass inserts one row per clipboard entry
        /// and sets its name and outline level, so the hierarchy exists before other fields are
        /// written. The second pass writes the remaining fields. Predecessors are rebuilt only
        /// after both passes, when every entry has its newTask, and the project is recalculated
        /// once at the end.
        /// </summary>
        private static void PasteTasksFromHppFormat(ViewData viewData, BitMatrix bitMatrix, string hppFormatJson)
        {
            ClipboardFormat hppFormat = ClipboardFormatJsonConvertor.ConvertFromJson(hppFormatJson);
            int topRow = bitMatrix.GetSelectedCells().Select(cell => cell.row).Min();
            // When ShowProjectSummaryTask is set, a paste anchored at row 0 starts at row 1
            // instead, so nothing is inserted above that first row.
            if (viewData.mFile.ProjectHeader.ShowProjectSummaryTask && topRow == 0)
            {
                topRow++;
            }
            // Int32.MinValue marks that no level offset has been taken yet. The first entry that
            // is not IsNull sets the offset to its copied level minus the level its new row
            // received, and records that level as the floor. Each later row targets its copied
            // level minus the offset, never below the floor. Copied levels 3, 4, 3, 2, pasted
            // where the first row gets level 1, give offset 2 and targets 1, 2, 1, then max(1, 0)
            // = 1.
            int numberOfCutedLevels = Int32.MinValue;
            int oldLevel = 0;


            Dictionary<int, Task> oldIdsNewTasksDictionary = new Dictionary<int, Task>();
            Task lastTask = null;
            foreach (var clpTask in hppFormat.Tasks)
            {
                // Each row goes below the row pasted before it, found in the view's list as it is
                // now: a level change re-lays that list (a hidden project summary comes back on top).
                if (lastTask != null) topRow = viewData.AllTasks.IndexOf(lastTask) + 1;
                Task rowTask = lastTask = viewData.InsertTask(topRow, viewData.AllTasks.Cast<Task>().ToList());
                clpTask.newTask = rowTask;
                // An IsNull entry still gets a blank row, which keeps the pasted rows in clipboard
                // order, but no name, level or offset comes from it.
                if (clpTask.IsNull) continue;
                oldIdsNewTasksDictionary[clpTask.ID] = rowTask;
                if (clpTask.Name != null) rowTask.SetField(14, clpTask.Name, false);
                if (numberOfCutedLevels == Int32.MinValue)
                {
                    numberOfCutedLevels = clpTask.OutlineLevel - rowTask.OutlineLevel;
                    oldLevel = rowTask.OutlineLevel;
                }
                else
                {
                    int newOutlineLevel = Math.Max(oldLevel, clpTask.OutlineLevel - numberOfCutedLevels);  // !!! newOutlineLevel not less than oldLevel !!! 
                    // A row already at its target level needs nothing more in this pass.
                    if (newOutlineLevel == rowTask.OutlineLevel) continue;
                    // The level changes one step at a time through field 85, each step writing the
                    // next level as text. Going from 1 to 3 writes 2, then 3; going from 3 to 1
                    // writes 2, then 1.
                    int step = newOutlineLevel < rowTask.OutlineLevel ? -1 : +1;
                    for (int lvl = rowTask.OutlineLevel; lvl != newOutlineLevel; lvl += step)
                        rowTask.SetField(85, (lvl + step).ToString(), false);
                }

            }
            // Second pass: every entry that is not IsNull now has newTask set, and its remaining
            // fields are written in this fixed order.
            foreach (var clpTask in hppFormat.Tasks)
            {
                if (clpTask.IsNull) continue;
                Task rowTask = clpTask.newTask;
                if (clpTask.ConstraintType != null) rowTask.SetField(17, new MPPConstraintType(rowTask.ParentFile, (ConstraintTypeEnum)clpTask.ConstraintType).Type.ToString(), false);
                if (clpTask.ConstraintDate != null) rowTask.SetField(18, ((DateTime)clpTask.ConstraintDate).ToString("o"), false);
                if (clpTask.Notes != null) rowTask.SetField(94, clpTask.Notes, false);
                if (clpTask.FixedCost != null) rowTask.SetField(8, clpTask.FixedCost.ToString(), false);
                // RollUp, HideBar and Milestone are cast without a null check, so the payload must
                // carry them; fields behind a null check stay as the new row has them when absent.
                rowTask.SetField(82, new MPPBool(rowTask.ParentFile, (bool)clpTask.RollUp).Bool.ToString(), false);
                rowTask.SetField(109, new MPPBool(rowTask.ParentFile, (bool)clpTask.HideBar).Bool.ToString(), false);
                rowTask.SetField(113, clpTask.ResourceGroup, false);
                if (clpTask.Calendar != null) rowTask.SetField(402, clpTask.Calendar, false);
                if (clpTask.Hyperlink != null) rowTask.SetField(217, clpTask.Hyperlink, false);
                if (clpTask.HyperlinkAddress != null) rowTask.SetField(218, clpTask.HyperlinkAddress, false);
                if (clpTask.HyperlinkSubAddress != null) rowTask.SetField(219, clpTask.HyperlinkSubAddress, false);
                if (clpTask.BaselineCost != null) rowTask.SetField(6, clpTask.BaselineCost.ToString(), false);
                if (clpTask.BaselineDuration != null) rowTask.SetField(27, clpTask.BaselineDuration.GetMPPDuration(rowTask.ParentFile).ToString(), false);
                if (clpTask.BaselineWork != null) rowTask.SetField(1, clpTask.BaselineWork.GetMPPWork(rowTask.ParentFile).ToString(), false);
                if (clpTask.BaselineStart != null) rowTask.SetField(43, ((DateTime)clpTask.BaselineStart).ToString("o"), false);
                if (clpTask.BaselineFinish != null) rowTask.SetField(44, ((DateTime)clpTask.BaselineFinish).ToString("o"), false);
                if (clpTask.Type != null) rowTask.SetField(128, new MPPTaskType(rowTask.ParentFile, (MPPTaskTypeEnum)clpTask.Type).ToString(), false);
                rowTask.SetField(24, new MPPBool(rowTask.ParentFile, (bool)clpTask.Milestone).Bool.ToString(), false);
                rowTask.SetSplitsArray(clpTask.Splits);
                // ResourceNames must not be null, since its Length is read; an empty string leaves
                // that field unset.
                if (clpTask.ResourceNames.Length > 0) rowTask.SetField(49, clpTask.ResourceNames, false);
                // Duration is written before Work. Work is skipped only when the copied task is
                // fixed-duration and also has a Duration, so a fixed-duration task without a
                // Duration still gets its Work.
                if (clpTask.Duration != null) rowTask.SetField(29, clpTask.Duration.GetMPPDuration(rowTask.ParentFile).ToString(), false);
                if (!(clpTask.Type != null && clpTask.Type == MPPTaskTypeEnum.FIXED_DURATION) || clpTask.Duration == null)
                { // Ignore work for fixed duration tasks...
                    if (clpTask.Work != null)
                    {
                        rowTask.SetField(0, clpTask.Work.GetMPPWork(rowTask.ParentFile).ToString(), false);
                    }
                }
                rowTask.SetField(32, clpTask.PercentComplete, false);
                rowTask.SetField(16, clpTask.WBS, false);
                // A missing Active value is written as true, so every pasted task has this field
                // set.
                if (clpTask.Active != null)
                {
                    rowTask.SetField(1279, clpTask.Active.ToString(), false);
                }
                else
                {
                    rowTask.SetField(1279, "true", false);
                }
                rowTask.Priority = (clpTask.Priority);
                rowTask.Recurring = (new MPPBool(viewData.mFile, clpTask.Recurring != null && (bool)clpTask.Recurring));
                rowTask.RecurringTask = (clpTask.RecurringTask);
                rowTask.ResourceGroup = (new MPPTextList(clpTask.ResourceGroup));
                // A missing status becomes NONE, and a missing mode falls back to the file's
                // default task mode.
                rowTask.Status = (new MPPStatus(viewData.mFile) { StatusType = clpTask.StatusType ?? MPPStatusTypeEnum.NONE });
                rowTask.TaskMode = (new MPPTaskMode(viewData.mFile, clpTask.Mode ?? rowTask.ParentFile.DefaultSettings.DefaultTaskMode));
                // Replaces whatever style the task had under the Gantt chart key with a new Format
                // that holds the copied bar styles and text styles. The key is looked up in the
                // file's language dictionary, so it follows the file's language. TextStyleExs is
                // read whenever bar styles are present, so it must not be null then.
                if (clpTask.BarStyleGanttChartExs != null)
                {
                    rowTask.Styles[rowTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]] = (new Format());
                    ((Format)rowTask.Styles[rowTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).BarStyles = new ValdeTra.Support.Collections.ArrayList(clpTask.BarStyleGanttChartExs);
                    ((Format)rowTask.Styles[rowTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).HasBarStyles = (clpTask.BarStyleGanttChartExs.Count > 0);
                    ((Format)rowTask.Styles[rowTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).TextStyles = (new ValdeTra.Support.Collections.Hashtable());
                    foreach (var item in clpTask.TextStyleExs)
                    {
                        ((Format)rowTask.Styles[rowTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).TextStyles[item.Key] =
                        item.Value;
                    }
                    ((Format)rowTask.Styles[rowTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).HasTextStyles = (clpTask.TextStyleExs.Count > 0);
                }

                rowTask.ManualDurationText = clpTask.ManualDuration;
                rowTask.ManualStartText = clpTask.ManualStart;
                rowTask.ManualFinishText = clpTask.ManualFinish;

                // Copied Start and Finish are applied only to manually scheduled tasks, and each
                // is written to both the date and its early counterpart; for other modes these
                // copied dates are not set here.
                if (clpTask.Mode == MPPTaskModeEnum.MANUALLY_SCHEDULED)
                {
                    if (clpTask.Start != null)
                    {
                        rowTask.Start.Date = rowTask.EarlyStart.Date = (DateTime)clpTask.Start;
                    }
                    if (clpTask.Finish != null)
                    {
                        rowTask.Finish.Date = rowTask.EarlyFinish.Date = (DateTime)clpTask.Finish;
                    }
                }
                MPPFile file = rowTask.ParentFile;
                // Uses the same conversion and validity test as PasteResourcesFromHppFormat, but
                // with task field types and true passed to GetMPPObject.
                foreach (var item in clpTask.OtherFields)
                {
                    object result = SharedMPPFieldUtils.GetMPPObject(file, item.Value, item.FieldType, true);
                    //Task adjustments
                    if (result != null && Mpp.GetFieldType.Task(item.FieldType) == MPPFieldType.MPPDate)
                    {
                        result = new MPPDate(file, DateTime.Parse(result.ToString()));
                    }
                    if (result == null)
                    {
                        if (Mpp.GetFieldType.Task(item.FieldType) == MPPFieldType.MPPRelationList)
                        {
                            result = new MPPRelationList(file, item.Value.ToString(), null);
                        }
                        else
                        {
                            result = MPPField.CreateField(file, ClassType.TASK, item.FieldType, item.Value.ToString(), true);
                        }
                    }

                    if (result != null && (!(result is MPPField) || ((((MPPField)result).correct) && (((MPPField)result).inrange))))
                        MPPFields.SetTaskPropertyValue(item.FieldType, rowTask, result);
                }
            }
            // Runs after both passes because it reads the newTask of every entry.
            SetPredecessors(viewData.mFile, hppFormat);
            viewData.mFile.CalculateProject();
        }


        /// <summary>
        /// Finds, for each clipboard entry in clipboard order, the file task with the same
        /// UniqueID, and drops entries with no match. ToDictionary throws ArgumentException if two
        /// file tasks share a UniqueID.
        /// </summary>
        private static List<Task> GetOriginalTasks(MPPFile file, ClipboardFormat hppFormat)
        {
            Dictionary<int, Task> tasksDictionary = file.AllTasks.Cast<Task>().ToDictionary(task => task.UniqueID, task => task);
            List<Task> tasks = hppFormat.Tasks.Where(clipboardTask => tasksDictionary.ContainsKey(clipboardTask.UniqueID)).Select(clipboardTask => tasksDictionary[clipboardTask.UniqueID]).ToList();
            return tasks;
        }

        private static void SetPredecessors(MPPFile file, ClipboardFormat clipboardTasks)
        {

            List<Task> tasks = GetOriginalTasks(file, clipboardTasks);
            List<int> errorPastePredecessorsTaskIDs = new List<int>();

            // Predecessors are set in one of two ways. With one entry, or when some entries no
            // longer match a task in the file, each new task gets the predecessor text stored in
            // its clipboard entry. Otherwise the original tasks' relations are rebuilt, with IDs
            // remapped to the new rows.
            if (clipboardTasks.Tasks.Count == 1 || (clipboardTasks.Tasks.Count > 1 && tasks.Count != clipboardTasks.Tasks.Count))
            {
                //In case we do not saved UniqueID or task is from .hpv
                foreach (var clipboardTask in clipboardTasks.Tasks)
                {
                    try
                    {
                        if (clipboardTask.IsNull) continue;
                        // A predecessor text that MPPRelationList or SetField rejects with
                        // MPPPredecessorsException skips only that task; the loop goes on, and
                        // this branch shows no alert.
                        MPPRelationList _rels = new MPPRelationList(file, clipboardTask.Predecessors, null);
                        clipboardTask.newTask.SetField(47, _rels.ToString(), false);
                    }
                    catch (MPPPredecessorsException)
                    {
                    }
                }
            }
            else
            {
                StringBuilder sBld = new StringBuilder();
                int index = 0;
                // In this branch tasks.Count equals the entry count, and Where keeps order, so
                // every entry matched and tasks[i] is the original of clipboard entry i. index
                // tracks that same position for the current task.
                foreach (var task in tasks)
                {
                    try
                    {
                        // Maps each original task's ID to its pasted copy's ID, skipping pairs
                        // where either side is IsNull.
                        Dictionary<int, int> oldIdsNewIdsDictionary = new Dictionary<int, int>();
                        for (int i = 0; i < tasks.Count; i++)
                        {
                            if (clipboardTasks.Tasks.Count > i)
                            {
                                var clipboardTask = clipboardTasks.Tasks[i];
                                if (!clipboardTask.IsNull && !clipboardTask.newTask.IsNull && tasks[i] != null && !tasks[i].IsNull)
                                {
                                    oldIdsNewIdsDictionary.Add(tasks[i].ID, clipboardTask.newTask.ID);
                                }
                            }
                        }
                        // Builds the predecessor text. Each relation becomes the new ID when the
                        // predecessor was among the copied tasks, else its original ID, so links
                        // to tasks outside the copy keep pointing at them. The type follows unless
                        // it is FS, and a non-zero lag follows with a sign. ID 5 mapped to 12 with
                        // type ss and lag 2d gives 12SS+2d; type FS with lag -1d gives 12FS-1d; FS
                        // with lag 0d gives just 12. Entries are joined by commas.
                        foreach (MPPRelation predecessor in task.Predecessors)
                        {
                            int predecessorId = predecessor.RelTask.ID;
                            string type = predecessor.TypeString;
                            string d = predecessor.Duration.ToString();
                            if (sBld.Length > 0)
                            {
                                sBld.Append(",");
                            }
                            if (oldIdsNewIdsDictionary.ContainsKey(predecessorId))
                            {
                                sBld.Append(oldIdsNewIdsDictionary[predecessorId]);
                            }
                            else
                            {
                                sBld.Append(predecessorId);
                            }
                            // An empty type counts as FS, and types are compared upper-cased, so
                            // fs and FS are treated alike.
                            if (string.IsNullOrEmpty(type))
                            {
                                type = "FS";
                            }
                            type = type.ToUpperInvariant();
                            if (type != "FS")
                            {
                                sBld.Append(type);
                            }

                            // A lag whose text begins with 0 is left out. FS is written only when
                            // a lag follows it.
                            if (!string.IsNullOrEmpty(d) && !d.StartsWith("0"))
                            {
                                if (type == "FS")
                                {
                                    sBld.Append(type);
                                }
                                sBld.Append(d.StartsWith("-") ? d : "+" + d);
                            }
                        }
                        // Writes the built text to the pasted copy of entry index; an IsNull
                        // entry, or a copy that is IsNull, gets nothing.
                        if (clipboardTasks.Tasks.Count > index && !clipboardTasks.Tasks[index].IsNull)
                        {
                            var newTask = clipboardTasks.Tasks[index].newTask;
                            ClipboardTask clipboardTask = clipboardTasks.Tasks[index];
                            if (newTask.IsNull) continue;
                            if (sBld.Length > 0)
                            {
                                newTask.SetField(47, sBld.ToString(), forceSet: true);
                            }
                            else
                            {
                                //by default picks old predecessors                           
                                if (task.Predecessors.Count > 0)
                                {
                                    newTask.SetField(47, task.Predecessors.ToString(), false);
                                }
                                else if (!clipboardTask.IsNull && clipboardTask.Predecessors.Length > 0 && sBld.Length == 0)
                                {
                                    // When the original has no relations, the predecessor text
                                    // stored in the clipboard entry is used instead, if it has
                                    // any.
                                    newTask.SetField(47, clipboardTask.Predecessors, false);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Only MPPPredecessorsException is recorded, by the ID of the pasted copy,
                        // for one alert after the loop; any other exception silently skips the
                        // rest of this task.
                        if (e is MPPPredecessorsException)
                        {

                            errorPastePredecessorsTaskIDs.Add(clipboardTasks.Tasks[index].newTask.ID);
                        }
                    }
                    finally
                    {
                        // The index and builder advance and reset in the finally block, so they stay
                        // aligned with the task list even when a `continue` or an exception cuts the
                        // loop short.
                        index++;
                        sBld.Clear();
                    }
                }

                // Shown only on this remapping path; the clipboard-text path above reports
                // nothing.
                ShowPastePredecessorsAlertIfNeed(errorPastePredecessorsTaskIDs, file);
            }
        }

        /// <summary>
        /// Fills in the localized alert text and passes it to the file's handler; nothing happens
        /// when there are no IDs or no handler. %1 becomes s for several IDs, %2 becomes the IDs
        /// and %3 two line breaks. IDs 4 and 7 give s and "4, 7", while ID 4 alone gives an empty
        /// %1 and 4.
        /// </summary>
        private static void ShowPastePredecessorsAlertIfNeed(List<int> ids, MPPFile file)
        {
            if (ids.Count > 0 && file.ShowPredecessorsExceptionMessageForTasks != null)
            {
                string taskIdsText = ids.Count > 1 ? string.Join(", ",  ids) : ids[0].ToString();
                string errorMessage = file.Lang.ValueForKey("kTask_Predecessor_Pasting_Alert").Replace("%1", ids.Count > 1 ? "s" : "").Replace("%2", taskIdsText).Replace("%3", "\n\n"); //% 3 -> Space for bold font of huge string
                file.ShowPredecessorsExceptionMessageForTasks?.Invoke(errorMessage);
            }
        }

        /// <summary>
        /// Pastes tab-separated text cell by cell onto existing visible task rows from the anchor,
        /// and appends new tasks past the end. The anchor is chosen as in
        /// PasteResourcesFromUnicode. Each task whose predecessor cell fails is noted once. If any
        /// failed, the alert is shown and the paste is undone rather than recalculated; otherwise
        /// the project is recalculated once.
        /// </summary>
        private static void PasteTasksFromUnicode(string unicodeText, ViewData viewData, BitMatrix bitMatrix, Dictionary<string, Dictionary<int, object>> sharedObjectsDictionary = null)
        {
            List<int> errorPastePredecessorsTaskIDs = new List<int>();
            String[] lines = unicodeText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            int topRow = bitMatrix.GetSelectedCells().Select(cell => cell.row).Min();
            int leftColumn = bitMatrix.GetSelectedCells().Where(cell => cell.row == topRow).Select(cell => cell.col).Min();
            int indexCurrentRow = topRow;
            int indexCurrentColumn = leftColumn;
            ValdeTra.Support.Collections.ArrayList columns = viewData.Table.Columns;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (i == lines.Length - 1 && line == "") continue; //the last iteration is empty
                if (indexCurrentRow == -1) break;
                string[] cellsForThisRow = line.Split('\t');
                Task taskForThisLine = GetNextTaskAndCreateItIfItIsNecesarry(viewData, ref indexCurrentRow);
                // SetFieldsForTask returns false only for a rejected predecessor value. The other
                // cells of that line are still written, and the Contains check keeps each task ID
                // in the list once.
                if (!SetFieldsForTask(taskForThisLine, columns, indexCurrentColumn, cellsForThisRow, sharedObjectsDictionary))
                {
                    if (!errorPastePredecessorsTaskIDs.Contains(taskForThisLine.ID))
                    {
                        errorPastePredecessorsTaskIDs.Add(taskForThisLine.ID);
                    }
                }
            }

            ShowPastePredecessorsAlertIfNeed(errorPastePredecessorsTaskIDs, viewData.mFile);

            if (errorPastePredecessorsTaskIDs.Count > 0)
            {
                // Runs inside Paste's try block, so undo registration is still paused and
                // ImportIsRunning is still true during this call.
                viewData.mFile.undoManager.Undo();
            }
            else
            {
                viewData.mFile.CalculateProject();
            }
        }

        /// <summary>
        /// Counts hidden tasks across the whole AllTasks list, not only those below the current
        /// row.
        /// </summary>
        private static int NumberOfHiddenTasks(ViewData viewData)
        {
            return viewData.AllTasks.Cast<Task>().Count(task => task.IsHidden);
        }

        /// <summary>
        /// Returns the task for the next pasted line and leaves indexCurrentRow just past it.
        /// Hidden tasks are stepped over, so text lands only on visible rows. When the rows run
        /// out, or the entry is null, a task is inserted at indexCurrentRow minus the hidden count
        /// and then read at indexCurrentRow. With 10 entries of which 2 are hidden and the index at
        /// 10, InsertTask receives 8, the task is read from AllTasks[10] and the index becomes 11.
        /// </summary>
        private static Task GetNextTaskAndCreateItIfItIsNecesarry(ViewData viewData, ref int indexCurrentRow)
        {
            Task taskForThisLine = null;
            if (viewData.AllTasks.Count > indexCurrentRow)
            {
                taskForThisLine = (Task)viewData.AllTasks[indexCurrentRow++];

                while (taskForThisLine != null && taskForThisLine.IsHidden)
                {
                    // If only hidden tasks remain, the index has already moved past the end by
                    // this point, and the insertion below uses that position.
                    if (viewData.AllTasks.Count > indexCurrentRow) taskForThisLine = (Task)viewData.AllTasks[indexCurrentRow++];
                    else
                    {
                        taskForThisLine = null;
                    }
                }
            }
            if (taskForThisLine == null)
            {
                if (_numHiddenRows == -1) _numHiddenRows = NumberOfHiddenTasks(viewData);
                viewData.InsertTask(indexCurrentRow - _numHiddenRows);
                taskForThisLine = (Task)viewData.AllTasks[indexCurrentRow++];
            }
            return taskForThisLine;
        }

        /// <summary>
        /// Resource rows have no hidden check. The entry at the current index is used when it
        /// exists and is not null; otherwise a resource is inserted at that index and read back.
        /// Either way the index ends one past the returned row.
        /// </summary>
        private static Resource GetNextResourceAndCreateItIfItIsNecesarry(ViewData viewData, ref int indexCurrentRow)
        {
            Resource resourceToSet = null;
            if (viewData.AllResources.Count > indexCurrentRow) resourceToSet = (Resource)viewData.AllResources[indexCurrentRow++];
            if (resourceToSet == null)
            {
                viewData.InsertResource(indexCurrentRow);
                resourceToSet = (Resource)viewData.AllResources[indexCurrentRow++];
            }
            return resourceToSet;
        }

        /// <summary>
        /// Writes one text line into a task, with value i going to table column indexColumn + i,
        /// skipping empty values and values past the last column. Returns false when a predecessor
        /// value is rejected; other exceptions from SetField propagate to the caller and end the
        /// paste.
        /// </summary>
        private static bool SetFieldsForTask(Task taskForThisLine, ValdeTra.Support.Collections.ArrayList columns, int indexColumn, string[] valuesOfLine, Dictionary<string, Dictionary<int, object>> sharedObjectsDictionary = null)
        {
            bool valid = true;
            for (int i = 0; i < valuesOfLine.Length; i++)
            {
                if (valuesOfLine[i] != "" && i + indexColumn < columns.Count)
                {
                    string cellValue = valuesOfLine[i];
                    // For field type 47 the text first goes through GetCorrectPredecessorValue,
                    // and if that throws, the raw text is kept. The correction runs before the
                    // shared-object lookup, so that lookup uses the corrected text.
                    try
                    {
                        if (((Column)columns[indexColumn + i]).FieldType == 47)
                            cellValue = FieldValuesCorrector.GetCorrectPredecessorValue(cellValue);
                    }
                    catch (Exception)
                    {
                    }
                    int fieldType = ((Column)columns[indexColumn + i]).FieldType;
                    // When the cell text is a key in sharedObjectsDictionary and that key's inner
                    // map has this field type, the stored object is converted by GetMPPObject and
                    // its string form replaces the cell text. A null object or a null result keeps
                    // the text as it was.
                    if (sharedObjectsDictionary != null && sharedObjectsDictionary.ContainsKey(cellValue) && sharedObjectsDictionary[cellValue].ContainsKey(fieldType))
                    {
                        object sharedObject = sharedObjectsDictionary[cellValue][fieldType];
                        if (sharedObject != null)
                        {
                            object result = SharedMPPFieldUtils.GetMPPObject(taskForThisLine.ParentFile, sharedObject, fieldType, true);
                            if (result != null) cellValue = result.ToString();
                        }
                    }
                    if (fieldType == 0)
                    {
                        //Skip setting the work of a fixed duration task that already has a duration.
                        if (!(taskForThisLine.Type != null && taskForThisLine.Type.TaskType == MPPTaskTypeEnum.FIXED_DURATION) || taskForThisLine.Duration == null) taskForThisLine.SetField(fieldType, cellValue);
                    }
                    else
                    {
                        try
                        {
                            taskForThisLine.SetField(fieldType, cellValue);
                        }
                        catch (MPPPredecessorsException)
                        {
                            valid = false;
                        }
                    }
                }
            }

            return valid;
        }

        #endregion
    }
}
