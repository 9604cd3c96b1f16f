using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.support.Collections;
using CylaNex.SharedModels.Models.ReportDefinition;
using ValdeTra.support.Compressor;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static CylaNex.SharedModels.Models.ReportDefinition.ReportDefinition;


namespace ValdeTra.src.mpp
{
    internal sealed class ReportsMppData
    {
        public int FormatVersion { get; set; }
        public ReportDefinition[] Reports { get; set; }

        internal static ReportsMppData Build(ReportsCollection reports)
        {
            ReportsMppData o = new ReportsMppData
            {
                FormatVersion = 1,
                Reports = reports.ToArray()
            };

            return o;
        }

        internal static ReportsMppData BuildFromCompressedStream(Stream stream)
        {
            ReportsMppData result;

            try
            {
                byte[] rawData = new byte[stream.Length];
                stream.Read(rawData, 0, (int)stream.Length);


                string s = StringCompressor.DecompressString(rawData);
                result = JsonConvert.DeserializeObject<ReportsMppData>(s, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto });

                return result;
            }
            catch (Exception) { }

            return null;
        }

        internal Stream ToCompressedStream()
        {
            var settings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto
            };

            var json = JsonConvert.SerializeObject(this, settings);
            var myData = StringCompressor.CompressString(json);

            MemoryStream result = new MemoryStream(myData);


            return result;
        }
    }
}
