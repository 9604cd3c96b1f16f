using System;

namespace ValdeTra.poifs.filesystem
{
    /// <summary>
    /// Path of a directory from the root, one name a component; equal paths compare equal.
    /// </summary>
    public class POIFSDocumentPath : NPOI.POIFS.FileSystem.POIFSDocumentPath
    {
        public POIFSDocumentPath()
        {
        }

        public POIFSDocumentPath(String[] components)
            : base(components)
        {
        }

        public POIFSDocumentPath(POIFSDocumentPath path, String[] components)
            : base(path, components)
        {
        }

        public int length()
        {
            return Length;
        }

        public String getComponent(int n)
        {
            return GetComponent(n);
        }
    }
}
