/*
 * Holds a goal list string with its count, and offers a helper that formats a cost for a file as
 * current-culture currency.
 */
using System.Globalization;
using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectGoals;

namespace Velvario.Graph.Mpp.Models;

public class GoalModelListModel
{
    public string GoalsList { get; set; }
    public int Count { get; set; }
    
    public static string ToMppCostString(MPPFile file, decimal cost)
    {
        var mppCost = new MPPCost(file, cost);
        return mppCost.Cost.ToString("C", CultureInfo.CurrentCulture);
    }
}
