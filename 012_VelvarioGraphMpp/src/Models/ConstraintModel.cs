/*
 * Turns a task constraint type and an optional date into two strings for output, with "NA"
 * standing in when no usable date is given.
 */
using System;
using ValdeTra.Mpp;

namespace Velvario.Graph.Mpp.Models;

public class ConstraintModel
{
    public string Type { get; set; }
    public string DateTime { get; set; }

    public static ConstraintModel FromMpp(MPPConstraintType constraintType, DateTime? constraintDate)
    {
        var dateConstraint = "NA";
        // A null date and one equal to DateTime.MinValue both count as unset, so either leaves the
        // "NA" placeholder.
        if (constraintDate is not null && constraintDate > System.DateTime.MinValue)
        {
            dateConstraint = constraintDate.ToString();
        }
        
        var constraintModel = new ConstraintModel()
        {
            Type = constraintType.ToString(),
            DateTime = dateConstraint,
        };

        return constraintModel;
    }
}
