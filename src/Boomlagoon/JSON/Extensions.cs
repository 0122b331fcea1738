/*
 * Adds Pop to List: returns and removes the last element, and throws on an empty list.
 */
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
    public static class Extensions
    {
        public static T Pop<T>(this List<T> list)
        {
            var result = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);

            return result;
        }
    }
}
