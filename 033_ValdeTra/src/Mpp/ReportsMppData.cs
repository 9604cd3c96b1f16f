/*
 * Wraps a set of report definitions with a format version and converts it to and from a compressed
 * JSON stream. Build followed by ToCompressedStream produces the stream, and
 * BuildFromCompressedStream reverses it. When reading, the embedded type names are checked by a
 * binder that restricts which assemblies they may come from.
 */
using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.support.Collections;
using CylaNex.SharedModels.Models.ReportDefinition;
using ValdeTra.support.Compressor;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using static CylaNex.SharedModels.Models.ReportDefinition.ReportDefinition;


namespace ValdeTra.src.mpp
{
    internal sealed class ReportsMppData
    {
        public int FormatVersion { get; set; }
        public ReportDefinition[] Reports { get; set; }

        /// <summary>
        /// FormatVersion is always 1 here. Reports is an array snapshot, so later changes to the
        /// collection are not reflected.
        /// </summary>
        internal static ReportsMppData Build(ReportsCollection reports)
        {
            ReportsMppData o = new ReportsMppData
            {
                FormatVersion = 1,
                Reports = reports.ToArray()
            };

            return o;
        }

        /// <summary>
        /// Reads from the stream's current position, expecting Length bytes, then decompresses to
        /// JSON and deserializes it. Any exception, including a type the binder rejects, yields
        /// null instead of propagating.
        /// </summary>
        internal static ReportsMppData BuildFromCompressedStream(Stream stream)
        {
            ReportsMppData result;

            try
            {
                byte[] rawData = new byte[stream.Length];
                stream.Read(rawData, 0, (int)stream.Length);


                string s = StringCompressor.DecompressString(rawData);
                result = JsonConvert.DeserializeObject<ReportsMppData>(s, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, SerializationBinder = new ReportsBinder() });

                return result;
            }
            catch (Exception) { }

            return null;
        }

        private sealed class ReportsBinder : DefaultSerializationBinder
        {
            /// <summary>
            /// Called for each $type name in the JSON. It resolves the name with the default binder
            /// and throws unless IsAllowed accepts the result.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = base.BindToType(assemblyName, typeName);
                if (!IsAllowed(type))
                    throw new JsonSerializationException("Type not allowed: " + typeName);
                return type;
            }

            /// <summary>
            /// A type passes only if it is defined in the ReportDefinition assembly or this one,
            /// and for generic types each type argument must pass too. The type's own assembly is
            /// checked first, so List&lt;ReportDefinition&gt; is rejected because List comes from
            /// the core library.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.Assembly != typeof(ReportDefinition).Assembly && type.Assembly != typeof(ReportsMppData).Assembly)
                    return false;
                return !type.IsGenericType || type.GetGenericArguments().All(IsAllowed);
            }
        }

        /// <summary>
        /// TypeNameHandling.Auto writes $type only where the runtime type differs from the declared
        /// one, which the reader needs to restore such types. The returned MemoryStream starts at
        /// position 0.
        /// </summary>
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
