/*
 * Extension methods move an enum value to its neighbour in Enum.GetValues order, returning null
 * past either end.
 */
using System;

namespace CYVIVO.FMEA.Common
{
    public static class EnumExtentions
    {
        public static T? Next<T>(this T v) where T : struct
        {
            var values = (T[])Enum.GetValues(v.GetType());
            var index = Array.IndexOf(values, v);
            index = index + 1;
            // The last member makes index equal Length, so null comes back instead of wrapping
            // around.
            if (values.Length == index)
                return null;
            return values[index];
        }

        public static T? Previous<T>(this T v) where T : struct
        {
            var values = (T[])Enum.GetValues(v.GetType());
            var index = Array.IndexOf(values, v);
            index = index - 1;
            if (index < 0)
                return null;
            return values[index];
        }
    }
}
