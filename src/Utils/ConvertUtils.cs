/*
 * Converts strings and objects to bool and DateTime without throwing. The string forms use
 * TryParse under the current culture or an exact invariant-culture format, the object forms wrap
 * Convert calls in a catch, and a failure returns the caller's default, false, DateTime.Now or
 * null depending on the overload.
 */
using System;
using System.Globalization;

namespace TaldaLor.Utils
{
    public static class ConvertUtils
    {
        public static bool DefaultBool = true;

        public static bool AttemptConvertBoolean(string value, bool defaultValue)
        {
            bool result;
            // TryParse accepts only "true" or "false" in any letter case, with surrounding
            // whitespace; "1" or "yes" give the default.
            if (Boolean.TryParse(value, out result))
            {
                return result;
            }
            return defaultValue;
        }

        public static bool AttemptConvertBoolean(string value)
        {
            return AttemptConvertBoolean(value, false);
        }


        public static bool AttemptConvertBoolean(object value, bool defaultValue)
        {
            try
            {
                // A null object converts to false rather than the default; a number converts to
                // true when non-zero, and a string like "1" throws, giving the default.
                return Convert.ToBoolean(value);
            }
            catch { }
            return defaultValue;
        }

        public static bool AttemptConvertBoolean(object value)
        {
            return AttemptConvertBoolean(value, false);
        }

        public static Boolean? ConvertNullableBoolean(string value)
        {
            bool result;
            if (Boolean.TryParse(value, out result))
            {
                return result;
            }
            return null;
        }

        public static Boolean? ConvertNullableBoolean(object value)
        {
            try
            {
                // A null object gives false here, not null.
                return Convert.ToBoolean(value);
            }
            catch { }
            return null;
        }

        public static DateTime AttemptConvertDateTime(string value, DateTime defaultValue)
        {
            DateTime result;

            // Parsing follows the current culture, so the same text can give different dates on
            // differently configured machines.
            if (DateTime.TryParse(value, out result))
            {
                return result;
            }

            return defaultValue;
        }

        public static DateTime AttemptConvertDateTime(string value)
        {
            // DateTime.Now is taken at each call, so a failed parse cannot be told apart from a
            // successful one by the result.
            return AttemptConvertDateTime(value, DateTime.Now);
        }

        public static DateTime AttemptConvertDateTime(string value, string format, DateTime defaultValue)
        {
            DateTime result;

            // The text must match format exactly; DateTimeStyles.None also rejects leading or
            // trailing whitespace.
            if (DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return defaultValue;
        }

        public static DateTime AttemptConvertDateTime(string value, string format)
        {
            return AttemptConvertDateTime(value, format, DateTime.Now);
        }

        public static DateTime AttemptConvertDateTime(object value, DateTime defaultValue)
        {
            try
            {
                // A null object converts to DateTime.MinValue rather than the default.
                return Convert.ToDateTime(value);
            }
            catch { }

            return defaultValue;
        }

        public static DateTime? ConvertNullableDateTime(string value)
        {
            DateTime dt;
            if (DateTime.TryParse(value, out dt))
            {
                return dt;
            }
            return null;
        }

        public static DateTime? ConvertNullableDateTime(object value)
        {
            try
            {
                // A null object gives DateTime.MinValue here, not null.
                return Convert.ToDateTime(value);
            }
            catch { }

            return null;
        }

        public static DateTime AttemptConvertDateTime(object value)
        {
            return AttemptConvertDateTime(value, DateTime.Now);
        }

    }
}
