// Stands in for Nevron.Nov.IO (NPath, NFileSystem, NFileSystemService, NFolder, NFile): the toolkit's file system over System.IO.
using System.IO;

namespace Nevron.Nov.IO
{
    public class NPath
    {
        NPath(char directorySeparatorChar)
        {
            DirectorySeparatorChar = directorySeparatorChar;
        }

        public static readonly NPath Unix = new NPath('/');
        public static readonly NPath Windows = new NPath('\\');
        public static NPath Current
        {
            get { return Path.DirectorySeparatorChar == '/' ? Unix : Windows; }
        }

        public char DirectorySeparatorChar { get; private set; }

        public string Combine(params string[] parts)
        {
            string result = string.Empty;
            foreach (string part in parts)
            {
                if (string.IsNullOrEmpty(part))
                    continue;
                if (result.Length == 0 || part[0] == DirectorySeparatorChar)
                    result = part;
                else if (result[result.Length - 1] == DirectorySeparatorChar)
                    result += part;
                else
                    result += DirectorySeparatorChar + part;
            }
            return result;
        }
    }

    public class NFileSystemService
    {
        public NFileSystemService(NPath path)
        {
            Path = path;
        }

        public NPath Path { get; private set; }
    }

    public class NFileSystem
    {
        public NFileSystem(NFileSystemService service)
        {
            Service = service;
        }

        public static NFileSystem Current { get; internal set; } = new NFileSystem(new NFileSystemService(NPath.Current));

        public NFileSystemService Service { get; private set; }

        public NFolder GetFolder(string path)
        {
            return new NFolder(this, path);
        }

        public NFile GetFile(string path)
        {
            return new NFile(this, path);
        }
    }

    public abstract class NFileSystemItem
    {
        internal NFileSystemItem(NFileSystem fileSystem, string path)
        {
            FileSystem = fileSystem;
            Path = path;
        }

        public NFileSystem FileSystem { get; private set; }

        public string Path { get; private set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path.TrimEnd('/', '\\')); }
        }

        public override string ToString()
        {
            return Path;
        }
    }

    public class NFolder : NFileSystemItem
    {
        internal NFolder(NFileSystem fileSystem, string path) : base(fileSystem, path)
        {
        }
    }

    public class NFile : NFileSystemItem
    {
        internal NFile(NFileSystem fileSystem, string path) : base(fileSystem, path)
        {
        }
    }
}
