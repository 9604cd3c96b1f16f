using System;
using System.IO;
using Newtonsoft.Json;
using Velvario.EnhancedCalendar.SharedModels.Models;

namespace ValdeTra.support.Compressor
{
    /// <summary>
    /// The Enhanced Calendar view's definition as the project file keeps it: JSON compressed by
    /// StringCompressor.
    /// </summary>
    public static class EnhancedCalendarCompressingUtils
    {
        public static Stream ToCompressedStream(EnhancedCalendarDefinition definition)
        {
            string json = JsonConvert.SerializeObject(definition);
            return new MemoryStream(StringCompressor.CompressString(json));
        }

        /// <summary>
        /// Null when the stream holds no readable definition.
        /// </summary>
        public static EnhancedCalendarDefinition BuildFromCompressedStream(Stream stream)
        {
            try
            {
                byte[] rawData = new byte[stream.Length];
                stream.Read(rawData, 0, (int)stream.Length);
                string json = StringCompressor.DecompressString(rawData);
                return JsonConvert.DeserializeObject<EnhancedCalendarDefinition>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
