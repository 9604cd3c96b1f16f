/*
 * Builds a HotChocolate GraphQL schema once, with filtering plus an extra string filter handler,
 * and runs query text against it for an MPP file provider. The constructor calls Initialize, which
 * sets both the schema and the request executor, and the query methods check that these are set
 * before building a request. Each request carries the provider so that resolvers can reach the
 * file. ExecuteQueryAsync hands back the executor's task, while ExecuteQuery also passes
 * variables, runs the query synchronously and wraps the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Velvario.Graph.Mpp.Extensions;
using Velvario.Graph.Mpp.Models;
using HotChocolate;
using HotChocolate.Data.Filters;
using HotChocolate.Data.Filters.Expressions;
using HotChocolate.Execution;

namespace Velvario.Graph.Mpp {
  public sealed class MppGraph {
    /// <summary>
    /// Attached to every request; the constructor does not check it, so a null provider only shows
    /// up when a query runs, as a NullReferenceException.
    /// </summary>
    private readonly IGraphMppFileProvider _mppFileProvider;

    private ISchema? _schema;
    private IRequestExecutor? _requestExecutor;

    public MppGraph(IGraphMppFileProvider mppFileProvider) {
      _mppFileProvider = mppFileProvider;

      Initialize();
    }

    private void Initialize() {
      // QueryableStringInvariantContainsHandler is registered as one more field handler on the
      // queryable filter provider, next to those that AddFiltering brings.
      _schema = SchemaBuilder.New()
        .AddFiltering()
        .AddConvention<IFilterConvention>(new FilterConventionExtension(
          x => x.AddProviderExtension(new QueryableFilterProviderExtension(
            y => y.AddFieldHandler<QueryableStringInvariantContainsHandler>()))))
        .AddQueryType<Query>()
        .Create();
      // The executor is built from this same schema, so GetSchema describes exactly what queries
      // run against.
      _requestExecutor = ExecutionSchemaExtensions.MakeExecutable(_schema);
    }


    /// <summary> Query for the <c>_schema</c> variable. </summary>
    public ISchema GetSchema() {
      if (_schema == null) {
        throw new InvalidOperationException("Schema must be initialized");
      }

      return _schema;
    }

    /// <summary> Query for a string representation of the <c>_schema</c>. </summary>
    public string GetSchemaAsString() {
      var schema = GetSchema();

      var schemaString = schema.ToString();

      return schemaString;
    }

    /// <summary> Execute a graph query on the provided MPP file. </summary>
    public Task<IExecutionResult> ExecuteQueryAsync(string query) {
      if (_mppFileProvider == null) {
        throw new NullReferenceException(nameof(_mppFileProvider));
      }

      if (_requestExecutor == null) {
        throw new InvalidOperationException("Request Executor must be initialized");
      }

      // An empty string is rejected too, still reported as ArgumentNullException.
      if (String.IsNullOrEmpty(query)) {
        throw new ArgumentNullException(nameof(query));
      }

      var queryRequest = OperationRequestBuilder.New()
        .SetDocument(query)
        .SetGraphMppFileProvider(_mppFileProvider)
        .Build();

      // The task is returned unawaited, so the caller observes completion and any failure when
      // awaiting it.
      var resultTask = _requestExecutor.ExecuteAsync(queryRequest);

      return resultTask;
    }

    /// <summary> Execute a graph query on the provided MPP file. </summary>
    public ExecuteQueryResult ExecuteQuery(
      string query,
      Dictionary<string, object>? variables = null
    ) {
      if (_mppFileProvider == null) {
        throw new NullReferenceException(nameof(_mppFileProvider));
      }

      if (_requestExecutor == null) {
        throw new InvalidOperationException("Request Executor must be initialized");
      }

      if (String.IsNullOrEmpty(query)) {
        throw new ArgumentNullException(nameof(query));
      }

      // A null argument becomes an empty map, so SetVariableValues always receives a dictionary.
      variables = (variables == null) ? new Dictionary<string, object>() : variables;

      var queryRequest = OperationRequestBuilder.New()
        .SetDocument(query)
        .SetGraphMppFileProvider(_mppFileProvider)
        .SetVariableValues(variables)
        .Build();

      var result = _requestExecutor.Execute(queryRequest);

      // The cast assumes the synchronous result is an IOperationResult; any other result type throws
      // InvalidCastException here.
      var queryResult = new ExecuteQueryResult((IOperationResult)result);

      return queryResult;
    }
  }
}
