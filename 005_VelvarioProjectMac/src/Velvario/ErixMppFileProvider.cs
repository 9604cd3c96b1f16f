/*
 * Holds the MPPFile passed to its constructor and hands back that same instance from GetMppFile to
 * satisfy IGraphMppFileProvider.
 */
using Velvario.Graph.Mpp;
using ValdeTra.Mpp;

namespace Velvario
{
    public class ErixMppFileProvider : IGraphMppFileProvider
    {
        private readonly MPPFile _mppFile;

        public ErixMppFileProvider(MPPFile file)
        {
            _mppFile = file;
        }

		public MPPFile GetMppFile()
		{
            return _mppFile;
        }
    }
}
