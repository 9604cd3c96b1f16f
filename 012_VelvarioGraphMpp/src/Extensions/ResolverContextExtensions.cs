/*
 * Lets resolvers read back the file provider stored on the request and load the project file
 * through it, in that order.
 */
using Velvario.Graph.Mpp;
using HotChocolate.Resolvers;
using ValdeTra.Mpp;
namespace Velvario.Graph.Mpp.Extensions
{
    public static class ResolverContextExtensions
    {
        public static IGraphMppFileProvider GetGraphMppFileProvider(this IResolverContext resolverContext)
        {
            // The as cast yields null when the stored value is some other type.
            var graphMppFileProvider = resolverContext.ContextData[nameof(IGraphMppFileProvider)] as IGraphMppFileProvider;
            return graphMppFileProvider;
        }

        public static MPPFile GetMppFile(this IResolverContext resolverContext)
        {
            var graphMppFileProvider = resolverContext.GetGraphMppFileProvider();
            // Works only after SetGraphMppFileProvider has put a provider on the request.
            return graphMppFileProvider.GetMppFile();
        }
    }
}
