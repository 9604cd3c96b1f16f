/*
 * Stores a file provider in a HotChocolate operation request's global state, keyed by the provider
 * interface's name, so resolvers can read it back later.
 */
using System;
using Velvario.Graph.Mpp;
using HotChocolate.Execution;

namespace Velvario.Graph.Mpp.Extensions
{
    public static class QueryRequestBuilderExtensions
    {
        public static OperationRequestBuilder SetGraphMppFileProvider(
            this OperationRequestBuilder queryRequestBuilder,
            IGraphMppFileProvider graphMppFileProvider)
        {
            if (queryRequestBuilder == null)
            {
                throw new ArgumentNullException(nameof(queryRequestBuilder));
            }

            // The key must match the one GetGraphMppFileProvider reads, or resolvers will not find
            // the provider.
            queryRequestBuilder.SetGlobalState(nameof(IGraphMppFileProvider), graphMppFileProvider);

            return queryRequestBuilder;
        }
    }
}
