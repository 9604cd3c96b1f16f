/*
 * Declares the one operation resolvers use to obtain the project file.
 */
using ValdeTra.Mpp;
namespace Velvario.Graph.Mpp
{
    public interface IGraphMppFileProvider
    {
        MPPFile GetMppFile();
    }
}
