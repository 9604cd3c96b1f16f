// Stands in for the physical fonts of Nevron.Nov.TrueType: a font file known by its path, opened on demand.
using System.IO;

namespace Nevron.Nov.TrueType
{
    public abstract class NOTPhysicalFont
    {
        public abstract Stream OpenStream();
    }

    public class NOTFileInstalledFont : NOTPhysicalFont
    {
        public NOTFileInstalledFont(string fileName, FunctionResult<Stream, string> openFile)
        {
            FileName = fileName;
            m_OpenFile = openFile;
        }

        public string FileName { get; private set; }

        public override Stream OpenStream()
        {
            return m_OpenFile(FileName);
        }

        readonly FunctionResult<Stream, string> m_OpenFile;
    }
}
