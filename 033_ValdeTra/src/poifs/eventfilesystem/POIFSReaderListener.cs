namespace ValdeTra.poifs.eventfilesystem
{
    /// <summary>
    /// Told of each document a POIFSReader reads that it registered for.
    /// </summary>
    interface POIFSReaderListener
    {
        void processPOIFSReaderEvent(POIFSReaderEvent event_Renamed);
    }
}
