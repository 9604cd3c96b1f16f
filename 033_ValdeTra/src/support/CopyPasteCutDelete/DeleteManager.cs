/*
 * Clears a grid selection in the resource view or the task view. Fully selected rows are collected
 * and deleted as whole resources or tasks. Then each remaining selected cell outside those rows
 * has its field reset to an empty or neutral value. Row indices are checked against the current
 * collection size, so rows out of range are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.support.CopyPasteCutDelete;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class DeleteManager
    {
        public static void DeteleForSelection(ViewData viewData, BitMatrix bitMatrix)
        {
            // Validation runs before anything is deleted.
            ValidatorBitMatrix.ValidateAndReturnColumns(bitMatrix);
            if (Utils.IsScreenResource(viewData))
            {
                DeleteResourcesForSelection(viewData, bitMatrix);
            }

            if (Utils.IsScreenTask(viewData))
            {
                DeleteTasksForSelection(viewData, bitMatrix);
            }
        }

        static void DeleteResourcesForSelection(ViewData viewData, BitMatrix bitMatrix)
        {
            var handled = new HashSet<int>();
            var actualRows = new ArrayList();
            // Row numbers index AllResources before deletion. They are all gathered first and
            // deleted in one call, so indices do not shift while collecting.
            if (bitMatrix.GetSelectedRows() != null)
            {
                foreach (int row in bitMatrix.GetSelectedRows())
                {
                    if (row < viewData.AllResources.Count)
                    {
                        actualRows.Add(viewData.AllResources[row]);
                        handled.Add(row);
                    }
                }
            }

            viewData.DeleteResources(actualRows);
            // Cells in deleted rows are skipped through handled. Other cells index AllResources
            // after DeleteResources ran, and the row bound is checked against the new count.
            foreach (BitMatrix.Coord mCoord in bitMatrix.GetSelectedCells())
            {
                if (!handled.Contains(mCoord.row) && mCoord.row < viewData.AllResources.Count)
                {
                    var value = "";
                    // Clearing the field type 1 column assigns the next generated resource name
                    // instead of empty text.
                    if (((Column)viewData.Table.Columns[mCoord.col]).FieldType == 1)
                    {
                        value = viewData.GetNextResourceName();
                    }

                    var resource = (Resource)viewData.AllResources[mCoord.row];
                    resource.SetField(((Column)viewData.Table.Columns[mCoord.col]).FieldType, value);
                }
            }
        }

        static void DeleteTasksForSelection(ViewData viewData, BitMatrix bitMatrix)
        {
            var handled = new HashSet<int>();
            var actualRows = new ArrayList();
            if (bitMatrix.GetSelectedRows() != null)
            {
                foreach (int row in bitMatrix.GetSelectedRows())
                {
                    if (row < viewData.GetAllTasks().Count)
                    {
                        actualRows.Add(viewData.GetAllTasks()[row]);
                        handled.Add(row);
                    }
                }
            }

            viewData.DeleteTasks(actualRows);
            foreach (BitMatrix.Coord mCoord in bitMatrix.GetSelectedCells())
            {
                // Hidden tasks and null tasks are left untouched even when their cells are
                // selected.
                if (!handled.Contains(mCoord.row) && mCoord.row < viewData.GetAllTasks().Count &&
                    !((Task) viewData.GetAllTasks()[mCoord.row]).IsHidden)
                {
                    var task = (Task) viewData.GetAllTasks()[mCoord.row];
                    if (task.IsNull)
                    {
                        continue;
                    }

                    // Field types 29, 32 and 5 are reset to "1", "0%" and "0"; any other field is
                    // set to empty text.
                    var columnType = ((Column)viewData.Table.Columns[mCoord.col]).FieldType;
                    switch (columnType)
                    {
                        case 29:
                            task.SetField(columnType, "1");
                            break;
                        case 32:
                            task.SetField(columnType, "0%");
                            break;
                        case 5:
                            task.SetField(columnType, "0");
                            break;
                        default:
                            task.SetField(columnType, "");
                            break;
                    }
                }
            }
        }
    }
}
