/*
 * Turns loosely typed values into numbers through Convert. Each converter wraps its call in
 * Attempt, which returns a fallback when the conversion throws. The fallback is zero for every
 * overload except the two-argument AttemptConvertInt, which takes it from the caller.
 */
using System;

namespace TaldaLor.Utils
{
    public static class NumberUtils
    {
        /// <summary>
        /// Convert.ToInt32 rounds fractions and returns 0 for a null object; text that does not
        /// parse, or a value out of range, gives defaultValue.
        /// </summary>
        public static int AttemptConvertInt(object value, int defaultValue)
        {
            return Attempt(() => Convert.ToInt32(value), defaultValue);
        }

        public static int AttemptConvertInt(object value)
        {
            return AttemptConvertInt(value, 0);
        }

        public static long AttemptConvertLong(object value)
        {
            return Attempt(() => Convert.ToInt64(value), 0L);
        }

        public static uint AttemptConvertUInt(object value)
        {
            // Convert.ToUInt32 throws OverflowException on a negative number, so -1 gives 0 rather
            // than a wrapped value.
            return Attempt(() => Convert.ToUInt32(value), 0U);
        }

        public static short AttemptConvertShort(object value)
        {
            // A value outside Int16's range, such as 40000, throws inside Convert and so gives 0.
            return Attempt(() => Convert.ToInt16(value), (short)0);
        }

        public static double AttemptConvertDouble(object value)
        {
            return Attempt(() => Convert.ToDouble(value), 0D);
        }

        public static float AttemptConvertFloat(object value)
        {
            return Attempt(() => Convert.ToSingle(value), 0F);
        }

        public static decimal AttemptConvertDecimal(object value)
        {
            return Attempt(() => Convert.ToDecimal(value), 0M);
        }

        /// <summary>
        /// Every exception is caught, so format, overflow and invalid-cast failures all give
        /// defaultValue; a result that converts without throwing is returned as is.
        /// </summary>
        private static T Attempt<T>(Func<T> convert, T defaultValue)
        {
            try
            {
                return convert();
            }
            catch { }
            return defaultValue;
        }
    }
}
