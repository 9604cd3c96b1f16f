using System;
using System.Collections.Generic;
using System.IO;
using ValdeTra.poifs.filesystem;
using ValdeTra.poifs.property;
using ValdeTra.poifs.storage;

namespace ValdeTra.poifs.eventfilesystem
{
    /// <summary>
    /// Event-driven reader: listeners are registered first, then read() walks the container once
    /// and hands each matching stream to its listeners.
    /// </summary>
    class POIFSReader
    {
        private POIFSReaderRegistry registry;
        /// <summary>
        /// Set by read(); once true, every registerListener overload throws, so all registrations
        /// must come before reading.
        /// </summary>
        private Boolean registryClosed;

        internal POIFSReader()
        {
            registry = new POIFSReaderRegistry();
            registryClosed = false;
        }

        /// <summary>
        /// The steps depend on each other in order: the header locates the allocation and property
        /// tables, the raw blocks must exist before the allocation table can chain them, and the
        /// small-block table needs both the root property and the big blocks.
        /// </summary>
        internal virtual void read(Stream stream)
        {
            // mark the registry as closed - no more changes allowed
            registryClosed = true;

            // Read the header block and block allocation table
            HeaderBlockReader headerBlockReader = new HeaderBlockReader(stream);

            // Read the rest of the stream into blocks
            RawDataBlockList data_blocks = new RawDataBlockList(stream);
            // set up the block allocation table (necessary for the
            // data_blocks to be manageable
            BlockAllocationTableReader bat = new BlockAllocationTableReader(headerBlockReader.BATCount, 
                                                                            headerBlockReader.BATArray, 
                                                                            headerBlockReader.XBATCount,
                                                                            headerBlockReader.XBATIndex, 
                                                                            data_blocks);

            // get property table from the document
            PropertyTable properties = new PropertyTable(headerBlockReader.PropertyStart,
                    data_blocks);
            // process documents

            ProcessProperties(SmallBlockTableReader.getSmallDocumentBlocks(data_blocks,
                    properties.Root, headerBlockReader.SBATStart), data_blocks, properties.Root
                    .Children, new POIFSDocumentPath());
        }

        /**
        * register someone to receive events for any document.
        *<p>
        * The POIFSReaderListener which should be notified of any
        * events should be provided.
        *
        * @param listener the listener we want notified of document
        *                 related events; may not be null
        * @exception NullPointerException if listener is null
        * @exception IllegalStateException if we're past the document
        *            reading stage
        */
        internal virtual void registerListener(POIFSReaderListener listener)
        {
            if (listener == null)
            {
                throw new System.NullReferenceException();
            }
            // A reader cannot be re-armed; registering after read() has started always throws.
            if (registryClosed)
            {
                throw new System.Exception();
            }
            registry.registerListener(listener);
        }

        /**
        * register someone to receive events for a particular file or directory.
        *<p>
        * The name of the document of interest should be provided, along
        * with the POIFSReaderListener which should be notified of any
        * events related to that document.
        *
        * @param name name of the document of interest; may not be null,
        *             and must be > 0 in length
        * @param listener the listener we want notified of document
        *                 related events; may not be null
        * @exception NullPointerException if either name or listener is
        *            null
        * @exception IllegalStateException if we're past the document
        *            reading stage
        */
        internal virtual void registerListener(POIFSReaderListener listener, String name)
        {
            registerListener(listener, (POIFSDocumentPath)null, name);
        }

        /**
        * register someone to receive events for a particular file or directory.
        *<p>
        * The name of the document of interest should be provided, along
        * with the POIFSReaderListener which should be notified of any
        * events related to that document.
        *
        * @param listener the listener we want notified of document
        *                 related events; may not be null
        * @param path  the desired path; if null is provided, the root path
        *      will be used.
        * @param name name of the document of interest; may not be null,
        *             and must be > 0 in length
        * @exception NullPointerException if either name or listener is
        *            null
        * @exception IllegalStateException if we're past the document
        *            reading stage
        */
        internal virtual void registerListener(POIFSReaderListener listener, 
                                               POIFSDocumentPath path, String name)
        {
            // An empty name is rejected with the same exception as a null one.
            if (listener == null || name == null || name.Length == 0)
            {
                throw new System.NullReferenceException();
            }
            if (registryClosed)
            {
                throw new System.Exception();
            }
            // A null path is replaced by an empty path, so passing null and passing the root path
            // register the same way.
            registry.registerListener(
                    listener,
                    (path == null) ? new POIFSDocumentPath() : path,
                            name);
        }


        class SampleListener : POIFSReaderListener
        {
            // process POIFSReaderEvent; reads the document data
            public virtual void processPOIFSReaderEvent(POIFSReaderEvent event_Renamed)
            {
                DocumentInputStream data = event_Renamed.Stream;
                POIFSDocumentPath path = event_Renamed.Path;
                String name = event_Renamed.Name;
                
                try
                {
                    // available() sizes the buffer, so the whole document is read in one call.
                    byte[] dataBytes = new byte[data.available()];
                    POISupportClass.ReadInput(data, ref dataBytes, 0, dataBytes.Length);
                    int depth = path.length();
                    
                    int j = 0;
                    while (j < depth)
                    {
                        j++;
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Depth-first walk of the property tree: directories recurse with their name added to the
        /// path, and streams go to the listeners registered for that path and name.
        /// </summary>
        private void ProcessProperties(BlockList small_blocks, BlockList big_blocks,
                                       IEnumerator<Object> properties, 
                                       POIFSDocumentPath path)
        {
            while (properties.MoveNext())
            {
                Property property = (Property)properties.Current;
                String name = property.Name;
                // Directory entries never reach listeners; only the streams under them do.
                if (property.Directory)
                {
                    POIFSDocumentPath new_path = new POIFSDocumentPath(path, new String[]{name});
                    ProcessProperties(small_blocks, big_blocks, ((DirectoryProperty)property)
                            .Children, new_path);
                }
                else
                {
                    int startBlock = property.StartBlock;
                    // The lookup uses the parent path plus the entry name, so streams with equal
                    // names in different directories are kept apart.
                    IEnumerator<Object> listeners = registry.getListeners(path, name);
                    
                    // The first MoveNext both tests for a listener and positions on it, which is
                    // why the loop below is a do/while.
                    if (listeners.MoveNext())
                    {
                        int size = property.Size;

                        // This property has a listener

                        // Generate a DocumentInputStream for it, and tell
                        // them all about it
                        POIFSDocument pDoc = null;

                        // Need to have it in blocks, not raw
                        if (property.shouldUseSmallBlocks())
                        {
                            // The start block is an index into whichever block list the property
                            // selects, so the same number reads different data from each list.
                            pDoc = new POIFSDocument(name, small_blocks.fetchBlocks(startBlock), size);
                        }
                        else
                        {
                            pDoc = new POIFSDocument(name, big_blocks.fetchBlocks(startBlock), size);
                        }

                        // Tell listeners
                        do
                        {
                            POIFSReaderListener listener = (POIFSReaderListener)listeners.Current;
                            // Each listener gets its own stream over the shared document, so one
                            // listener's reads do not move another's position.
                            DocumentInputStream dstream = new DocumentInputStream(pDoc);
                            listener.processPOIFSReaderEvent(new POIFSReaderEvent(dstream, path, name));
                        } while (listeners.MoveNext());
                    }
                    else
                    {
                        // consume the blocks anyway to prevent single-block read failure on very large disc-backed documents
                        if (property.shouldUseSmallBlocks())
                            small_blocks.fetchBlocks(startBlock);
                        else
                            big_blocks.fetchBlocks(startBlock);

                    }
                }
            }
        }
    }
}
