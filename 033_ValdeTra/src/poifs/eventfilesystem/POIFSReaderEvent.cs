/*
 * Carries one document found during a read to a listener: a stream over its data, the directory
 * path that holds it, and its name. All three are set once in the constructor and exposed
 * read-only.
 */
using System;
using ValdeTra.poifs.filesystem;

namespace ValdeTra.poifs.eventfilesystem
{
    class POIFSReaderEvent
    {
        private DocumentInputStream stream;
        private POIFSDocumentPath path;
        private String documentName;

        internal virtual DocumentInputStream Stream
        {
            get { return stream; }
        }

        internal virtual POIFSDocumentPath Path
        {
            get { return path; }
        }

        internal virtual String Name
        {
            get { return documentName; }
        }

        internal POIFSReaderEvent(DocumentInputStream stream, 
                                  POIFSDocumentPath path, String documentName)
        {
            this.stream = stream;
            this.path = path;
            this.documentName = documentName;
        }  

    }
}
