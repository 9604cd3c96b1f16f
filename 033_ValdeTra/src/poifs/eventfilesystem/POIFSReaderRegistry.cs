/*
 * Keeps three linked collections so a reader can ask which listeners to tell for a given document
 * path and name. Per-document registrations are stored in both directions: by listener in
 * selectiveListeners and by path-and-name pair in chosenDocumentDescriptors. The two maps must
 * always change together. getListeners returns the every-document listeners first, followed by
 * those chosen for that pair.
 */
using System;
using System.Collections.Generic;
using ValdeTra.poifs.filesystem;

namespace ValdeTra.poifs.eventfilesystem
{
    /// <summary>
    /// Listeners of a POIFSReader: those registered for every document, and those registered for
    /// a document by its directory path and name. A listener registered for every document is
    /// dropped from the per-document lists and told of each document once.
    /// </summary>
    class POIFSReaderRegistry
    {
        /// <summary>
        /// A list keeps registration order; Contains scans it linearly on each registration.
        /// </summary>
        private readonly List<POIFSReaderListener> omnivorousListeners = new List<POIFSReaderListener>();
        /// <summary>
        /// For each listener, the set of path-and-name pairs it asked for. Being a set, it stores a
        /// pair registered twice only once.
        /// </summary>
        private readonly Dictionary<POIFSReaderListener, HashSet<Tuple<POIFSDocumentPath, String>>> selectiveListeners =
            new Dictionary<POIFSReaderListener, HashSet<Tuple<POIFSDocumentPath, String>>>();
        /// <summary>
        /// The reverse map, from a pair to its listeners. A key is removed when its last listener
        /// leaves, so no value here is ever an empty list.
        /// </summary>
        private readonly Dictionary<Tuple<POIFSDocumentPath, String>, List<POIFSReaderListener>> chosenDocumentDescriptors =
            new Dictionary<Tuple<POIFSDocumentPath, String>, List<POIFSReaderListener>>();

        internal void registerListener(POIFSReaderListener listener, POIFSDocumentPath path, String documentName)
        {
            // A listener already told of every document gets no per-document entry, because that
            // would make getListeners return it twice.
            if (omnivorousListeners.Contains(listener))
                return;
            HashSet<Tuple<POIFSDocumentPath, String>> descriptors;
            if (!selectiveListeners.TryGetValue(listener, out descriptors))
            {
                descriptors = new HashSet<Tuple<POIFSDocumentPath, String>>();
                selectiveListeners.Add(listener, descriptors);
            }
            // The tuple compares path and name through their own Equals and GetHashCode, so a
            // different path object with the same components finds this key.
            Tuple<POIFSDocumentPath, String> descriptor = Tuple.Create(path, documentName);
            // Add returns false for a pair this listener already holds. In that case the reverse
            // map is left alone, so the listener is not listed twice for the pair.
            if (descriptors.Add(descriptor))
            {
                List<POIFSReaderListener> listeners;
                if (!chosenDocumentDescriptors.TryGetValue(descriptor, out listeners))
                {
                    listeners = new List<POIFSReaderListener>();
                    chosenDocumentDescriptors.Add(descriptor, listeners);
                }
                listeners.Add(listener);
            }
        }

        internal void registerListener(POIFSReaderListener listener)
        {
            if (omnivorousListeners.Contains(listener))
                return;
            HashSet<Tuple<POIFSDocumentPath, String>> descriptors;
            if (selectiveListeners.TryGetValue(listener, out descriptors))
            {
                foreach (Tuple<POIFSDocumentPath, String> descriptor in descriptors)
                {
                    // The indexer cannot miss here, because every pair in a listener's set was
                    // added to the reverse map at the same time.
                    List<POIFSReaderListener> listeners = chosenDocumentDescriptors[descriptor];
                    listeners.Remove(listener);
                    // Removing the emptied key preserves the rule that the reverse map holds no
                    // empty lists.
                    if (listeners.Count == 0)
                        chosenDocumentDescriptors.Remove(descriptor);
                }
                selectiveListeners.Remove(listener);
            }
            omnivorousListeners.Add(listener);
        }

        internal IEnumerator<Object> getListeners(POIFSDocumentPath path, String name)
        {
            // Copies into a new list, so the returned enumerator is unaffected by later
            // registrations. When no one chose this pair, only the every-document listeners are
            // returned; an empty registry yields an empty enumerator.
            List<Object> result = new List<Object>(omnivorousListeners);
            List<POIFSReaderListener> listeners;
            if (chosenDocumentDescriptors.TryGetValue(Tuple.Create(path, name), out listeners))
                result.AddRange(listeners);
            return result.GetEnumerator();
        }
    }
}
