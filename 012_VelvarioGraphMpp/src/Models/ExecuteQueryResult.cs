/*
 * Wraps a HotChocolate operation result as plain dictionaries, lists and a list of error messages,
 * so callers need no HotChocolate types. The constructor walks each top-level entry of the result
 * data. Nested ObjectResult and ListResult values are converted recursively by the two static
 * helpers, which call each other, and all other values are stored as they are. Of each error, only
 * the message is kept.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;
using HotChocolate.Execution;
using HotChocolate.Execution.Processing;

namespace Velvario.Graph.Mpp.Models;

public class ExecuteQueryResult
{
    public IReadOnlyDictionary<string, object> Data => _data;
    /// <summary>
    /// Checks for null because the constructor sets _errors to null when the result has no error
    /// collection.
    /// </summary>
    public bool HasErrors => _errors != null && _errors.Count > 0;
    public IReadOnlyList<string> Errors => _errors;

    private Dictionary<string, object> _data = new Dictionary<string, object>();
    private List<string> _errors = new List<string>();

    public static Dictionary<string, object> ConvertResultMapToDictionary(ObjectResult resultMap)
    {
        var dictionary = new Dictionary<string, object>();
        
        //When key word such as setAssociatedProject,which does not have a return of the value, the result map would be null,
        if (resultMap == null)
        {
            return dictionary;
        }

        // Fields keep their response names as keys; a nested object becomes a dictionary, and a
        // nested list becomes a list of dictionaries.
        foreach (var resultValue in resultMap)
        {
            if (resultValue.Value is ListResult)
            {
                dictionary[resultValue.Name] = ConvertResultMapList(resultValue.Value as ListResult);
            }
            else if (resultValue.Value is ObjectResult)
            {
                dictionary[resultValue.Name] = ConvertResultMapToDictionary(resultValue.Value as ObjectResult);
            }
            else
                dictionary[resultValue.Name] = resultValue.Value;
        }

        return dictionary;
    }

    public static List<object> ConvertResultMapList(ListResult resultMapList)
    {
        var list = new List<object>();
        foreach (var resultValue in resultMapList)
        {
            // Each element is read as an ObjectResult; an element of any other kind converts as
            // null and so becomes an empty dictionary.
            var dictionary = ConvertResultMapToDictionary(resultValue as ObjectResult);
            list.Add(dictionary);
        }

        return list;
    }

    public ExecuteQueryResult(IOperationResult queryResult)
    {
        if (queryResult.Data == null)
        {
            // A null Data leaves the Data property null rather than empty, so callers must check
            // it before indexing.
            _data = null;
        }
        else
        {
            foreach (var item in queryResult.Data)
            {
                if (item.Value is ObjectResult)
                {
                    var resultMap = item.Value as ObjectResult;
                    _data[item.Key] = ConvertResultMapToDictionary(resultMap);
                }
                else if (item.Value is ListResult)
                {
                    var resultMapList = item.Value as ListResult;
                    _data[item.Key] = ConvertResultMapList(resultMapList);
                }
                else
                    _data[item.Key] = item.Value;
            }
        }

        if (queryResult.Errors == null)
        {
            _errors = null;
        }
        else
        {
            foreach (var error in queryResult.Errors)
            {
                _errors.Add(error.Message);
            }
        }
    }
}
