/*
 * Repeats a sequence endlessly, so fill sources can be cycled across more targets than there are
 * sources.
 */
using System.Collections.Generic;

namespace ValdeTra.support.Fill
{
    public static class FillExtensions
    {
        public static IEnumerable<T> Circular<T>(this IEnumerable<T> @this)
        {
            while (true)
                foreach (var item in @this)
                    yield return item;
        }
    }
}
