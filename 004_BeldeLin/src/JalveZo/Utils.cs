/*
 * Turns column ids from a project file, read through ValdeTra.Mpp's MPPFile, into display names,
 * and then into names usable as Excel column headers. The three Get*ColumnNames methods look each
 * id up in the file's ColumnsTask or ColumnsResource table. They keep the input order and skip ids
 * the file lacks, apart from the two fixed assignment ids. Their string lists match the input of
 * GetColumnNamesListForExcel, which rewrites each name through GetColumnNameForExcel. The public
 * static lists at the end hold id sets for these lookups: plain int lists for tasks and resources,
 * and id/type pairs for assignments, where the type picks the table. These lists are shared,
 * mutable static state, so any change made through them is seen by every later caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace JalveZo
{
    public static class Utils
    {
        /// <summary>
        /// Only spaces and percent signs are rewritten; every other character passes through
        /// unchanged. A null argument throws NullReferenceException on the first Replace.
        /// </summary>
        public static string GetColumnNameForExcel(string columnNameFromProject)
        {
            // Spaces are replaced before the percent check, so the two rewrites never interact.
            // For "% Work Complete" this step gives "%_Work_Complete" and the next gives
            // "Percent_Work_Complete".
            string c = columnNameFromProject.Replace(" ", "_");
            if (c.Contains("%"))
                c = c.Replace("%", "Percent");

            return c;
        }

        /// <summary>
        /// The output has exactly one entry per input, in the same order and with duplicates kept,
        /// so position i of the result is the header for position i of the input. An empty list
        /// gives an empty list; a null list or a null element throws.
        /// </summary>
        public static List<string> GetColumnNamesListForExcel(List<string> columnNamesFromProjectList)
        {
            List<string> list = new List<string>();
            foreach (var name in columnNamesFromProjectList)
            {
                list.Add(GetColumnNameForExcel(name));
            }

            return list;
        }

        /// <summary>
        /// Returns the Name of each id found in file.ColumnsTask, in the order of columnIds. Ids
        /// missing from the table are dropped without notice, so the result can be shorter than
        /// columnIds and its positions then no longer line up with the input ids. Duplicated ids
        /// produce duplicated names.
        /// </summary>
        public static List<string> GetTasksColumnNames(MPPFile file, List<int> columnIds)
        {
            List<string> list = new List<string>();
            foreach (var id in columnIds)
            {
                // The check turns an unknown id into a skip instead of an indexer lookup on a key
                // the table does not hold.
                if (file.ColumnsTask.ContainsKey(id))
                {
                    list.Add(file.ColumnsTask[id].Name);
                }
            }

            return list;
        }

        /// <summary>
        /// Works like GetTasksColumnNames but resolves ids against file.ColumnsResource, so the
        /// same number can yield a different name here than in the task table, or none at all.
        /// </summary>
        public static List<string> GetResourcesColumnNames(MPPFile file, List<int> columnIds)
        {
            List<string> list = new List<string>();
            foreach (var id in columnIds)
            {
                if (file.ColumnsResource.ContainsKey(id))
                {
                    list.Add(file.ColumnsResource[id].Name);
                }
            }

            return list;
        }

        /// <summary>
        /// Each pair is resolved in list order. Ids 14 and 1 are tested before Type, so they always
        /// produce the fixed labels "Task Name" and "Resource Name", whatever their type and
        /// without consulting the file. Any other id goes to ColumnsTask or ColumnsResource
        /// according to Type. It is dropped when that table lacks it, or when Type is neither Task
        /// nor Resource.
        /// </summary>
        public static List<string> GetAssignmentsColumnNames(MPPFile file, List<ColumnIdAndType> columnIdsAndClassType)
        {
            List<string> list = new List<string>();
            foreach (var item in columnIdsAndClassType)
            {
                // Example: DefaultAssignmentsColumns starts with (14, Task) and (1, Resource),
                // which give "Task Name" and "Resource Name" here. (29, Resource) then falls
                // through to the Resource branch below.
                if(item.ColumnId == 14)
                {
                    list.Add("Task Name");
                }
                else if (item.ColumnId == 1)
                {
                    list.Add("Resource Name");
                }
                else if (item.Type == ClassType.Task)
                {
                    // Only the task table is searched for a Task pair; an id present only in
                    // ColumnsResource yields nothing here.
                    if (file.ColumnsTask.ContainsKey(item.ColumnId))
                    {
                        list.Add(file.ColumnsTask[item.ColumnId].Name);
                    }
                }
                else if (item.Type == ClassType.Resource)
                {
                    // Mirrors the Task branch but searches ColumnsResource only.
                    if (file.ColumnsResource.ContainsKey(item.ColumnId))
                    {
                        list.Add(file.ColumnsResource[item.ColumnId].Name);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Pairs each column id with the table its name is read from when the list is passed to
        /// GetAssignmentsColumnNames. Most entries are Resource. A few ids, such as 24, 25, 16 and
        /// 3, appear once under each type and resolve to separate names from the two tables. Id 14
        /// also appears under both types but always becomes "Task Name". The name methods keep list
        /// order, so reordering entries reorders the resulting headers.
        /// </summary>
        public static List<ColumnIdAndType> AssignmentColumns = new List<ColumnIdAndType>()
        {
            new ColumnIdAndType(29, ClassType.Resource), new ColumnIdAndType(11, ClassType.Resource), new ColumnIdAndType(271, ClassType.Resource), new ColumnIdAndType(48, ClassType.Resource), new ColumnIdAndType(39, ClassType.Resource), new ColumnIdAndType(270, ClassType.Resource), new ColumnIdAndType(14, ClassType.Resource),
            new ColumnIdAndType(53, ClassType.Resource), new ColumnIdAndType(144, ClassType.Resource), new ColumnIdAndType(757, ClassType.Resource), new ColumnIdAndType(756, ClassType.Resource), new ColumnIdAndType(17, ClassType.Resource), new ColumnIdAndType(259, ClassType.Resource), new ColumnIdAndType(260, ClassType.Resource), 
            new ColumnIdAndType(15, ClassType.Resource), new ColumnIdAndType(761, ClassType.Resource), new ColumnIdAndType(760, ClassType.Resource), new ColumnIdAndType(343, ClassType.Resource), new ColumnIdAndType(348, ClassType.Resource), new ColumnIdAndType(349, ClassType.Resource), new ColumnIdAndType(342, ClassType.Resource),
            new ColumnIdAndType(765, ClassType.Resource), new ColumnIdAndType(764, ClassType.Resource), new ColumnIdAndType(353, ClassType.Resource), new ColumnIdAndType(358, ClassType.Resource), new ColumnIdAndType(359, ClassType.Resource), new ColumnIdAndType(352, ClassType.Resource), new ColumnIdAndType(769, ClassType.Resource), new ColumnIdAndType(768, ClassType.Resource),
            new ColumnIdAndType(363, ClassType.Resource), new ColumnIdAndType(368, ClassType.Resource), new ColumnIdAndType(369, ClassType.Resource), new ColumnIdAndType(362, ClassType.Resource), new ColumnIdAndType(773, ClassType.Resource), new ColumnIdAndType(772, ClassType.Resource), new ColumnIdAndType(373, ClassType.Resource), 
            new ColumnIdAndType(378, ClassType.Resource), new ColumnIdAndType(379, ClassType.Resource), new ColumnIdAndType(372, ClassType.Resource), new ColumnIdAndType(777, ClassType.Resource), new ColumnIdAndType(776, ClassType.Resource), new ColumnIdAndType(383, ClassType.Resource), new ColumnIdAndType(388, ClassType.Resource), new ColumnIdAndType(389, ClassType.Resource),
            new ColumnIdAndType(382, ClassType.Resource), new ColumnIdAndType(781, ClassType.Resource), new ColumnIdAndType(780, ClassType.Resource), new ColumnIdAndType(393, ClassType.Resource), new ColumnIdAndType(398, ClassType.Resource), new ColumnIdAndType(399, ClassType.Resource), new ColumnIdAndType(392, ClassType.Resource),
            new ColumnIdAndType(785, ClassType.Resource), new ColumnIdAndType(784, ClassType.Resource), new ColumnIdAndType(403, ClassType.Resource), new ColumnIdAndType(408, ClassType.Resource), new ColumnIdAndType(409, ClassType.Resource), new ColumnIdAndType(402, ClassType.Resource), 
            new ColumnIdAndType(789, ClassType.Resource), new ColumnIdAndType(788, ClassType.Resource), new ColumnIdAndType(413, ClassType.Resource), new ColumnIdAndType(418, ClassType.Resource), new ColumnIdAndType(419, ClassType.Resource), new ColumnIdAndType(412, ClassType.Resource),
            new ColumnIdAndType(793, ClassType.Resource), new ColumnIdAndType(792, ClassType.Resource), new ColumnIdAndType(423, ClassType.Resource), new ColumnIdAndType(428, ClassType.Resource), new ColumnIdAndType(429, ClassType.Resource), new ColumnIdAndType(422, ClassType.Resource),
            new ColumnIdAndType(797, ClassType.Resource), new ColumnIdAndType(796, ClassType.Resource), new ColumnIdAndType(433, ClassType.Resource), new ColumnIdAndType(438, ClassType.Resource), new ColumnIdAndType(439, ClassType.Resource), new ColumnIdAndType(432, ClassType.Resource), new ColumnIdAndType(52, ClassType.Resource), new ColumnIdAndType(51, ClassType.Resource),
            new ColumnIdAndType(754, ClassType.Resource), new ColumnIdAndType(753, ClassType.Resource), new ColumnIdAndType(12, ClassType.Resource), new ColumnIdAndType(269, ClassType.Resource), new ColumnIdAndType(24, ClassType.Resource), new ColumnIdAndType(123, ClassType.Resource), new ColumnIdAndType(124, ClassType.Resource), new ColumnIdAndType(125, ClassType.Resource),
            new ColumnIdAndType(166, ClassType.Resource), new ColumnIdAndType(167, ClassType.Resource), new ColumnIdAndType(168, ClassType.Resource), new ColumnIdAndType(169, ClassType.Resource), new ColumnIdAndType(170, ClassType.Resource), new ColumnIdAndType(171, ClassType.Resource), new ColumnIdAndType(172, ClassType.Resource), new ColumnIdAndType(726, ClassType.Resource),
            new ColumnIdAndType(19, ClassType.Task), new ColumnIdAndType(268, ClassType.Resource), new ColumnIdAndType(173, ClassType.Resource), new ColumnIdAndType(174, ClassType.Resource), new ColumnIdAndType(175, ClassType.Resource), new ColumnIdAndType(176, ClassType.Resource), new ColumnIdAndType(177, ClassType.Resource), new ColumnIdAndType(178, ClassType.Resource),
            new ColumnIdAndType(179, ClassType.Resource), new ColumnIdAndType(180, ClassType.Resource), new ColumnIdAndType(181, ClassType.Resource), new ColumnIdAndType(182, ClassType.Resource), new ColumnIdAndType(257, ClassType.Resource), new ColumnIdAndType(117, ClassType.Resource), new ColumnIdAndType(118, ClassType.Resource), new ColumnIdAndType(119, ClassType.Resource),
            new ColumnIdAndType(183, ClassType.Resource), new ColumnIdAndType(184, ClassType.Resource), new ColumnIdAndType(185, ClassType.Resource), new ColumnIdAndType(186, ClassType.Resource), new ColumnIdAndType(187, ClassType.Resource), new ColumnIdAndType(188, ClassType.Resource), new ColumnIdAndType(189, ClassType.Resource), new ColumnIdAndType(262, ClassType.Resource),
            new ColumnIdAndType(46, ClassType.Task), new ColumnIdAndType(107, ClassType.Resource), new ColumnIdAndType(108, ClassType.Resource), new ColumnIdAndType(109, ClassType.Resource), new ColumnIdAndType(110, ClassType.Resource), new ColumnIdAndType(111, ClassType.Resource), new ColumnIdAndType(190, ClassType.Resource), new ColumnIdAndType(191, ClassType.Resource),
            new ColumnIdAndType(192, ClassType.Resource), new ColumnIdAndType(193, ClassType.Resource), new ColumnIdAndType(194, ClassType.Resource), new ColumnIdAndType(127, ClassType.Resource), new ColumnIdAndType(128, ClassType.Resource), new ColumnIdAndType(129, ClassType.Resource), new ColumnIdAndType(130, ClassType.Resource), new ColumnIdAndType(131, ClassType.Resource), new ColumnIdAndType(132, ClassType.Resource),
            new ColumnIdAndType(133, ClassType.Resource), new ColumnIdAndType(134, ClassType.Resource), new ColumnIdAndType(135, ClassType.Resource), new ColumnIdAndType(126, ClassType.Resource), new ColumnIdAndType(195, ClassType.Resource), new ColumnIdAndType(196, ClassType.Resource), new ColumnIdAndType(197, ClassType.Resource), new ColumnIdAndType(198, ClassType.Resource), new ColumnIdAndType(199, ClassType.Resource), new ColumnIdAndType(200, ClassType.Resource),
            new ColumnIdAndType(201, ClassType.Resource), new ColumnIdAndType(202, ClassType.Resource), new ColumnIdAndType(203, ClassType.Resource), new ColumnIdAndType(204, ClassType.Resource), new ColumnIdAndType(728, ClassType.Resource), new ColumnIdAndType(138, ClassType.Resource), new ColumnIdAndType(139, ClassType.Resource), new ColumnIdAndType(141, ClassType.Resource), new ColumnIdAndType(140, ClassType.Resource),
            new ColumnIdAndType(263, ClassType.Resource), new ColumnIdAndType(34, ClassType.Resource), new ColumnIdAndType(71, ClassType.Task), new ColumnIdAndType(24, ClassType.Task), new ColumnIdAndType(28, ClassType.Resource), new ColumnIdAndType(112, ClassType.Resource), new ColumnIdAndType(113, ClassType.Resource), new ColumnIdAndType(114, ClassType.Resource),
            new ColumnIdAndType(115, ClassType.Resource), new ColumnIdAndType(116, ClassType.Resource), new ColumnIdAndType(205, ClassType.Resource), new ColumnIdAndType(206, ClassType.Resource), new ColumnIdAndType(207, ClassType.Resource), new ColumnIdAndType(208, ClassType.Resource), new ColumnIdAndType(209, ClassType.Resource), new ColumnIdAndType(210, ClassType.Resource),
            new ColumnIdAndType(211, ClassType.Resource), new ColumnIdAndType(212, ClassType.Resource), new ColumnIdAndType(213, ClassType.Resource), new ColumnIdAndType(214, ClassType.Resource), new ColumnIdAndType(215, ClassType.Resource), new ColumnIdAndType(216, ClassType.Resource), new ColumnIdAndType(217, ClassType.Resource), new ColumnIdAndType(218, ClassType.Resource),
            new ColumnIdAndType(219, ClassType.Resource), new ColumnIdAndType(25, ClassType.Resource), new ColumnIdAndType(47, ClassType.Resource), new ColumnIdAndType(16, ClassType.Resource), new ColumnIdAndType(26, ClassType.Resource), new ColumnIdAndType(25, ClassType.Task), new ColumnIdAndType(273, ClassType.Resource), new ColumnIdAndType(38, ClassType.Resource), new ColumnIdAndType(21, ClassType.Resource),
            new ColumnIdAndType(49, ClassType.Resource), new ColumnIdAndType(40, ClassType.Resource), new ColumnIdAndType(22, ClassType.Resource), new ColumnIdAndType(690, ClassType.Resource), new ColumnIdAndType(3, ClassType.Resource), new ColumnIdAndType(728, ClassType.Resource), new ColumnIdAndType(0, ClassType.Resource), new ColumnIdAndType(2, ClassType.Resource), new ColumnIdAndType(1, ClassType.Resource),
            new ColumnIdAndType(300, ClassType.Resource), new ColumnIdAndType(265, ClassType.Resource), new ColumnIdAndType(102, ClassType.Resource), new ColumnIdAndType(103, ClassType.Resource), new ColumnIdAndType(104, ClassType.Resource), new ColumnIdAndType(105, ClassType.Resource), new ColumnIdAndType(106, ClassType.Resource), new ColumnIdAndType(220, ClassType.Resource),
            new ColumnIdAndType(221, ClassType.Resource), new ColumnIdAndType(222, ClassType.Resource), new ColumnIdAndType(223, ClassType.Resource), new ColumnIdAndType(224, ClassType.Resource), new ColumnIdAndType(737, ClassType.Resource), new ColumnIdAndType(54, ClassType.Resource), new ColumnIdAndType(1143, ClassType.Task), new ColumnIdAndType(23, ClassType.Task), new ColumnIdAndType(14, ClassType.Task),
            new ColumnIdAndType(159, ClassType.Resource), new ColumnIdAndType(86, ClassType.Task), new ColumnIdAndType(8, ClassType.Resource), new ColumnIdAndType(9, ClassType.Resource), new ColumnIdAndType(30, ClassType.Resource), new ColumnIdAndType(31, ClassType.Resource), new ColumnIdAndType(32, ClassType.Resource), new ColumnIdAndType(97, ClassType.Resource),
            new ColumnIdAndType(98, ClassType.Resource), new ColumnIdAndType(99, ClassType.Resource), new ColumnIdAndType(100, ClassType.Resource), new ColumnIdAndType(101, ClassType.Resource), new ColumnIdAndType(225, ClassType.Resource), new ColumnIdAndType(226, ClassType.Resource), new ColumnIdAndType(227, ClassType.Resource), new ColumnIdAndType(228, ClassType.Resource),
            new ColumnIdAndType(229, ClassType.Resource), new ColumnIdAndType(230, ClassType.Resource), new ColumnIdAndType(231, ClassType.Resource), new ColumnIdAndType(232, ClassType.Resource), new ColumnIdAndType(233, ClassType.Resource), new ColumnIdAndType(234, ClassType.Resource), new ColumnIdAndType(235, ClassType.Resource), new ColumnIdAndType(236, ClassType.Resource),
            new ColumnIdAndType(237, ClassType.Resource), new ColumnIdAndType(238, ClassType.Resource), new ColumnIdAndType(239, ClassType.Resource), new ColumnIdAndType(240, ClassType.Resource), new ColumnIdAndType(241, ClassType.Resource), new ColumnIdAndType(242, ClassType.Resource), new ColumnIdAndType(243, ClassType.Resource), new ColumnIdAndType(244, ClassType.Resource),
            new ColumnIdAndType(258, ClassType.Resource), new ColumnIdAndType(301, ClassType.Resource), new ColumnIdAndType(16, ClassType.Task), new ColumnIdAndType(13, ClassType.Resource), new ColumnIdAndType(164, ClassType.Resource), new ColumnIdAndType(3, ClassType.Task)
        };

        /// <summary>
        /// Twelve task column ids in the shape GetTasksColumnNames takes. Ids absent from a given
        /// file's ColumnsTask are dropped, so fewer than twelve names can come back.
        /// </summary>
        public static List<int> DefaultTaskColumns = new List<int>() { 23, 14, 49, 29, 35, 36, 47, 32, 85, 94, 1279, 1280 };
        /// <summary>
        /// Eleven resource column ids in the shape GetResourcesColumnNames takes. At most eleven
        /// names come back, and fewer when the file's ColumnsResource lacks some of these ids.
        /// </summary>
        public static List<int> DefaultResourcesColumns = new List<int>() { 0, 1, 35, 300, 299, 2, 3, 4, 6, 18, 28 };
        /// <summary>
        /// Through GetAssignmentsColumnNames this yields "Task Name" and "Resource Name", then the
        /// ColumnsResource names of 29, 13 and 258 when the file has them, so three to five headers
        /// in that order.
        /// </summary>
        public static List<ColumnIdAndType> DefaultAssignmentsColumns = new List<ColumnIdAndType>()
        {
            new ColumnIdAndType(14, ClassType.Task), new ColumnIdAndType(1, ClassType.Resource), new ColumnIdAndType(29, ClassType.Resource), new ColumnIdAndType(13, ClassType.Resource), new ColumnIdAndType(258, ClassType.Resource)
        };
    }
}
