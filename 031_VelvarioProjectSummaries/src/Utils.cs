/*
 * The property forwards to OthersFieldsHelper.OtherTaskFieldsList on each read, returning whatever
 * list that holds.
 */
using System.Collections.Generic;
using ValdeTra.support.CopyPasteCutDelete;

namespace Velvario.ProjectSummaries
{
    public static class Utils
    {
        public static List<int> OtherTaskFieldsList => OthersFieldsHelper.OtherTaskFieldsList;
    }
}
