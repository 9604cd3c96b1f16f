/*
 * Joins URL segments with single slashes between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolroTro.src.Util
{
    public static class UrlUtils
    {
        /// <summary>
        /// Blank parts are dropped before trimming, so the index that ClearUrlPart gets counts only
        /// kept parts; ("api/", " ", "/v1/") gives "api/v1".
        /// </summary>
        public static string JoinUrl(params string[] parts)
        {
            // Handle null or empty input
            if (parts == null || parts.Length == 0)
            {
                return string.Empty;
            }

            // Clean and join parts
            IEnumerable<string> cleanedParts = parts
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .Select(ClearUrlPart);

            return string.Join("/", cleanedParts);
        }

        /// <summary>
        /// The first part keeps its leading slash and loses only trailing ones, while later parts
        /// lose slashes on both ends.
        /// </summary>
        internal static string ClearUrlPart(string part, int index)
        {
            part = part.Trim();

            if (index == 0)
                return part.TrimEnd('/');

            return part.Trim('/');
        }
    }
}
