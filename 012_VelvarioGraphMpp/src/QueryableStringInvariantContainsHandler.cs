/*
 * Replaces the HotChocolate string Contains filter with a case-insensitive version. The generated
 * expression lower-cases both the field and the search text before calling Contains, and tests the
 * field for null first.
 */
namespace Velvario.Graph.Mpp;

using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using HotChocolate.Data.Filters;
using HotChocolate.Data.Filters.Expressions;
using HotChocolate.Language;
using HotChocolate.Types;

public class QueryableStringInvariantContainsHandler : QueryableStringOperationHandler
{
    /// <summary>
    /// Single picks the parameterless ToLower overload, which is culture-sensitive, so matching
    /// follows the current culture.
    /// </summary>
    private static readonly MethodInfo _toLowerMethod = typeof(string)
        .GetMethods()
        .Single(x => x.Name == "ToLower" && x.GetParameters().Length == 0);

    private static readonly MethodInfo _containsMethod = typeof(string)
        .GetMethod("Contains", new Type[] { typeof(string) });
    public QueryableStringInvariantContainsHandler(InputParser inputParser) : base(inputParser)
    {
    }

    protected override int Operation => DefaultFilterOperations.Contains;

    public override Expression HandleOperation(
        QueryableFilterContext context,
        IFilterOperationField field,
        IValueNode value,
        object? parsedValue)
    {
        var instance = context.GetInstance();
        
        if (parsedValue is string str)
        {
            // (string) => string.ToLower()
            MethodCallExpression left = 
                 Expression.Call(instance, _toLowerMethod);

            // (string) => string.ToLower().Contains(str.ToLower())
            MethodCallExpression invariant =
                Expression.Call(
                    left, 
                    _containsMethod,
                    Expression.Constant(str.ToLower()));
                
            // AndAlso short-circuits, so a null field yields false instead of calling ToLower on
            // null when the expression runs in memory.
            return Expression.AndAlso(
                Expression.NotEqual(instance, Expression.Constant(null, instance.Type)),
                invariant);
        }
        // Reached when the parsed filter value is not a string.
        throw new InvalidOperationException();
    }
}
