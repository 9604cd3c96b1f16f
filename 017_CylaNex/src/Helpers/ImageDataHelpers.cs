using System;
using System.Collections.Generic;

namespace CylaNex.Helpers
{
    /// <summary>
    /// Turns image bytes into data URIs that can be embedded in report content.
    /// </summary>
    public static class ImageDataHelpers
    {
        /// <summary>
        /// The keys are lowercase extensions including the dot, and each value is the subtype that
        /// follows "image/". Callers lowercase the extension before lookup because the dictionary
        /// uses the default case-sensitive comparer.
        /// </summary>
        private static readonly Dictionary<string, string> SupportedImageTypes = new Dictionary<string, string>()
        {
            { ".jpg", "jpeg" },
            { ".jpeg", "jpeg" },
            { ".jfif", "jpeg" },
            { ".pjp", "jpeg" },
            { ".pjpeg", "jpeg" },
            { ".png", "png" },
            { ".svg", "svg+xml" },
            { ".webp", "webp" },
            { ".gif", "gif" },
            { ".avif", "avif" },
            { ".apng", "apng" },
            { ".ico", "x-icon" },
            { ".cur", "x-icon" },
            { ".tiff", "tiff" },
            { ".tif", "tiff" }
        };

        /// <summary>
        /// Returns an image data uri from an array of bytes
        /// Details on Data URIs: In short: The data is base64 encoded and
        /// has a key prefix of the MIME type.
        /// E.g data:image/png;base64 followed by the base64 encoded data
        /// More information: https://developer.mozilla.org/en-US/docs/Web/HTTP/Basics_of_HTTP/Data_URIs
        /// </summary>
        /// <param name="imageDataBytes">The image data as bytes</param>
        /// <param name="ext">The file extension of the data (with the dot)</param>
        /// <returns>A string with the data uri to the image</returns>
        public static string GetImageDataUriFromBytes(byte[] imageDataBytes, string ext)
        {
            // Throws ArgumentNullException if the byte array is null. An empty array encodes to an
            // empty string, which still gives a URI that has a header and no data.
            var imageDataBase64 = Convert.ToBase64String(imageDataBytes);
            // Throws if ext is null. An extension that is not in the table gives a null MIME type,
            // and the interpolation below turns that into "data:;base64,...".
            var mimeType = GetMimeTypeFromExtension(ext.ToLowerInvariant());

            // Example: bytes 0x01 0x02 with ".PNG" become "data:image/png;base64,AQI=".
            string dataUri = $"data:{mimeType};base64,{imageDataBase64}";
            return dataUri;
        }

        /// <summary>
        /// Returns the MIME type from an extension. This uses the MIME type as supported by HTML5
        /// More information: https://developer.mozilla.org/en-US/docs/Web/HTTP/Basics_of_HTTP/MIME_types
        /// </summary>
        /// <param name="ext">The extension with a dot (.) as a string. E.g. .png</param>
        public static string GetMimeTypeFromExtension(string ext)
        {
            // The lookup is case-sensitive and needs the leading dot, so "png" or ".PNG" passed
            // here directly returns null.
            if (SupportedImageTypes.ContainsKey(ext))
            {
                return "image/" + SupportedImageTypes[ext];
            }

            return null;
        }
    }
}
