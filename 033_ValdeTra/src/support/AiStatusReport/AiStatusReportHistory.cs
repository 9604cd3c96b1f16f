/*
 * Holds the AI status report entries in memory and converts them to and from the compressed JSON
 * bytes of a stream: Build reads a stream into a new history, and ToMemoryStream writes out the
 * current list.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using ValdeTra.Mpp;
using ValdeTra.support.Compressor;

namespace ValdeTra.support.AiStatusReport
{
    /// <summary>
    /// The AI status reports saved with a project, kept in the file's "AI_SR" stream as compressed
    /// JSON.
    /// </summary>
    public class AiStatusReportHistory
    {
        private MPPFile m_file;
        /// <summary>
        /// Never null: it starts empty, and Build replaces a null deserialization result with an
        /// empty list.
        /// </summary>
        private List<AiStatusReportEntry> _reports = new List<AiStatusReportEntry>();

        public AiStatusReportHistory(MPPFile file)
        {
            m_file = file;
        }

        public void SetMppFile(MPPFile file)
        {
            m_file = file;
        }

        public List<AiStatusReportEntry> GetReports()
        {
            // Returns the live list, so entries a caller adds or removes are what ToMemoryStream
            // saves.
            return _reports;
        }

        public bool HasReports()
        {
            return _reports.Count > 0;
        }

        public MemoryStream ToMemoryStream()
        {
            return new MemoryStream(StringCompressor.CompressString(JsonConvert.SerializeObject(_reports)));
        }

        public static AiStatusReportHistory Build(Stream stream)
        {
            byte[] data;
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }
            // Built without a file; SetMppFile supplies one later.
            AiStatusReportHistory history = new AiStatusReportHistory(null);
            history._reports = JsonConvert.DeserializeObject<List<AiStatusReportEntry>>(StringCompressor.DecompressString(data)) ?? new List<AiStatusReportEntry>();
            return history;
        }
    }
}
