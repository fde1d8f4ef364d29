using System;

namespace TaldaLor.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Convert.ToString gives an empty string for a null object.
        /// </summary>
        public static string ToString(object value)
        {
            return Convert.ToString(value);
        }
    }
}
