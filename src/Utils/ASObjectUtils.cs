namespace TaldaLor.Utils
{
    #region using

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    using FluorineFx;
    using FluorineFx.AMF3;
    using FluorineFx.Json;

    #endregion

    /// <summary>
    /// ASObjectUtils is a utility class that provides functions related to ASObject.
    /// </summary>
    public class ASObjectUtils
    {
        /// <summary>
        /// Gets whether the specified ASObject contains a specified key.
        /// </summary>
        /// <param name="obj">The ASObject to check.</param>
        /// <param name="key">The key to check that is exists in the specified ASObject.</param>
        /// <returns>
        /// <c>true</c> if specified ASObject contains the specified key; otherwise, <c>false</c>.
        /// </returns>
        public static bool Contains(Dictionary<string, object> obj, string key)
        {
            // obj must not be null; this overload throws where the ones taking a default return
            // it.
            return obj.ContainsKey(key);
        }

        /// <summary>
        /// Gets whether the specified ASObject value is <c>null</c>.
        /// </summary>
        /// <param name="obj">The ASObject to check.</param>
        /// <param name="key">The key to check that its value is <c>null</c> in the specified ASObject.</param>
        /// <returns>
        ///     <c>true</c> if value from the specified ASObject is <c>null</c>; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNull(Dictionary<string, object> obj, string key)
        {
            // A missing key and a key mapped to null both count as null, so this is not the
            // negation of Contains.
            return !obj.ContainsKey(key) || obj[key] == null;
        }

        /// <summary>
        /// Gets the String value representation of the value object specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get the value corresponding to the specified ASObject.</param>
        /// <returns>Returns an empty string if value object specified by key is <c>null</c>.
        /// Otherwise returns a string representation of the value object from ASObject.</returns>
        public static string GetString(Dictionary<string, object> obj, string key)
        {
            // Only a missing key gives the empty string; a stored null is handed to the converter
            // as is.
            if (obj.ContainsKey(key))
            {
                return StringUtils.ToString(obj[key]);
            }
            return string.Empty;
        }
        public static string s(Dictionary<string, object> obj, string key)
        {
            return GetString(obj, key);
        }

        /// <summary>
        /// Gets the integer representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An Int32 value that represents the value object from the specified ASObject.</returns>
        public static int GetInt(Dictionary<string, object> obj, string key)
        {
            // obj must not be null. A missing key gives 0, which callers cannot tell apart from a
            // stored zero.
            if (obj.ContainsKey(key))
            {
                return NumberUtils.AttemptConvertInt(obj[key]);
            }
            return 0;
        }
        /// <summary>
        /// The default covers a null dictionary, a missing key, and a value the converter cannot
        /// turn into an int.
        /// </summary>
        public static int GetInt(Dictionary<string, object> obj, string key, int defaultVal)
        {
            if (null == obj)
            {
                return defaultVal;
            }           
            if (obj.ContainsKey(key))
            {
                return NumberUtils.AttemptConvertInt(obj[key], defaultVal);
            }
            return defaultVal;
        }
        public static int i(Dictionary<string, object> obj, string key)
        {
            return GetInt(obj, key);
        }
        public static int i(Dictionary<string, object> obj, string key, int defaultVal)
        {
            return GetInt(obj, key, defaultVal);
        }

        /// <summary>
        /// Gets the Decimal representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An Decimal value that represents the value object from the specified ASObject.</returns>
        public static decimal GetDecimal(Dictionary<string, object> obj, string key)
        {
            if (obj.ContainsKey(key))
            {
                return NumberUtils.AttemptConvertDecimal(obj[key]);
            }
            return 0;
        }
        public static decimal D(Dictionary<string, object> obj, string key)
        {
            return GetDecimal(obj, key);
        }

        /// <summary>
        /// Gets the double representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An double value that represents the value object from the specified ASObject.</returns>
        public static double GetDouble(Dictionary<string, object> obj, string key)
        {
            if (obj.ContainsKey(key))
            {
                return NumberUtils.AttemptConvertDouble(obj[key]);
            }
            return 0;
        }
        public static double d(Dictionary<string, object> obj, string key)
        {
            return GetDouble(obj, key);
        }

        /// <summary>
        /// Gets the long representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An Int64 value that represents the value object from the specified ASObject.</returns>
        public static long GetLong(Dictionary<string, object> obj, string key)
        {
            if (obj.ContainsKey(key))
            {
                return NumberUtils.AttemptConvertLong(obj[key]);
            }
            return 0;
        }
        /// <summary>
        /// Here the default covers only a null dictionary or a missing key; a present value goes to
        /// the converter without it, so a bad value gets the converter's own fallback.
        /// </summary>
        public static long GetLong(Dictionary<string, object> obj, string key,long defaultVal)
        {
            if (null == obj)
            {
                return defaultVal;
            }
            if (obj.ContainsKey(key))
            {
                return NumberUtils.AttemptConvertLong(obj[key]);
            }
            return defaultVal;
        }
        public static long l(Dictionary<string, object> obj, string key)
        {
            return GetLong(obj, key);
        }
        public static long l(Dictionary<string, object> obj, string key, long defaultVal)
        {
            return GetLong(obj, key,defaultVal);
        }

        /// <summary>
        /// Gets the bin long representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An Int64 value that represents the value object from the specified ASObject.</returns>
        public static long GetBinLong(Dictionary<string, object> obj, string key)
        {
            // The value is expected as a dictionary with 32-bit "high" and "low" halves. Any other
            // shape, or a missing key, gives 0.
            if (obj.ContainsKey(key))
            {
                Dictionary<string, object> longObj = obj[key] as Dictionary<string, object>;
                if (null != longObj)
                {
                    uint high = GetUInt(longObj, "high");
                    uint low = GetUInt(longObj, "low");

                    // Casting to long before multiplying keeps the product from overflowing uint.
                    // Example: high = 1, low = 5 gives 4294967296 + 5 = 4294967301. In an
                    // unchecked context a high of 0x80000000 or more wraps to a negative long,
                    // which is the same 64 bits read as signed.
                    return (long)high * 0x100000000 + low;
                }
            }
            return 0;
        }

        /// <summary>
        /// Gets the DateTime representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An DateTime value that represents the value object from the specified ASObject.</returns>
        public static DateTime GetDateTime(Dictionary<string, object> obj, string key)
        {
            // A missing key gives the current time, not a fixed value, so two calls can return
            // different results.
            if (obj.ContainsKey(key))
            {
                return ConvertUtils.AttemptConvertDateTime(obj[key]);
            }
            return DateTime.Now;
        }
        public static DateTime dt(Dictionary<string, object> obj, string key)
        {
            return GetDateTime(obj, key);
        }

        /// <summary>
        /// Gets the Boolean representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An Boolean value that represents the value object from the specified ASObject.</returns>
        public static bool GetBool(Dictionary<string, object> obj, string key)
        {
            // A missing key reads as false. Use the overload with a default when false is a
            // meaningful server value.
            return obj.ContainsKey(key) ? ConvertUtils.AttemptConvertBoolean(obj[key]) : false;
        }
        public static bool GetBool(Dictionary<string, object> obj, string key,bool defaultVal)
        {
            if (null == obj)
            {
                return defaultVal;
            }
            if (obj.ContainsKey(key))
            {
                return ConvertUtils.AttemptConvertBoolean(obj[key]);
            }
            return defaultVal;
        }
        public static bool b(Dictionary<string, object> obj, string key)
        {
            return GetBool(obj, key);
        }
        public static bool b(Dictionary<string, object> obj, string key, bool defaultVal)
        {
            return GetBool(obj, key, defaultVal);
        }

        /// <summary>
        /// Same rule as the dictionary overload, for non-generic Hashtable payloads.
        /// </summary>
        public static bool GetBool(Hashtable obj, string key)
        {
            return obj.ContainsKey(key) ? ConvertUtils.AttemptConvertBoolean(obj[key]) : false;
        }

        /// <summary>
        /// Gets the uint representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An UInt32 value that represents the value object from the specified ASObject.</returns>
        public static uint GetUInt(Dictionary<string, object> obj, string key)
        {
            if (obj.ContainsKey(key))
            {
                return NumberUtils.AttemptConvertUInt(obj[key]);
            }
            return 0;
        }

        /// <summary>
        /// Gets the Object array representation of the value object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An Object array that represents the value object from the specified ASObject.</returns>
        public static object[] GetObjects(Dictionary<string, object> obj, string key)
        {
            // Null when the key is missing or the value is not an object[]; no element conversion
            // is attempted.
            if (obj.ContainsKey(key))
            {
                return obj[key] as object[];
            }
            return null;
        }

        /// <summary>
        /// Gets the ASObject array from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An ASObject array that represents the value object from the specified ASObject.</returns>
        public static ASObject[] GetASObjects(Dictionary<string, object> obj, string key)
        {
            if (null == obj)
            {
                return null;
            }
            if (obj.ContainsKey(key))
            {
                object val = obj[key];
                // A typed ASObject[] is returned as the same array instance, not a copy.
                if (val is ASObject[])
                {
                    return val as ASObject[];
                }
                else if (val is object[])
                {
                    object[] objs = val as object[];

                    if (null != objs)
                    {
                        ASObject[] arrObj = new ASObject[objs.Length];

                        for (int i = 0; i < objs.Length; i++)
                        {
                            // Every element must be an ASObject or null; any other element throws
                            // InvalidCastException out of this method.
                            arrObj[i] = (ASObject)objs[i];
                        }

                        return arrObj;
                    }
                    
                }

                
            }

            // A missing key, or a value that is neither array type, gives null rather than an
            // empty array.
            return null;
        }

        /// <summary>
        /// Gets the value from the ASObject specified by key.
        /// </summary>
        /// <typeparam name="T">The type of value to get from the value object.</typeparam>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>Returns a value from the specified ASObject based on the type specified as the parameter.</returns>
        public static T Get<T>(Hashtable obj, string key)
        {
            // There is no conversion: a present value of another type gives default(T). For
            // example, a boxed int does not match T = long.
            return (obj.ContainsKey(key) && (obj[key] is T)) ? (T)obj[key] : default(T);
        }
		public static T Get<T>(Dictionary<string, object> obj, string key)
        {
            return (obj.ContainsKey(key) && (obj[key] is T)) ? (T)obj[key] : default(T);
        }

        /// <summary>
        /// Gets the object from the ASObject specified by key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>Returns a object from the specified ASObject.</returns>
        public static object GetObject(Dictionary<string, object> obj, string key)
        {
            if (obj.ContainsKey(key))
            {
                return obj[key];
            }
            return null;
        }

        /// <summary>
        /// Gets the "result" value part of the ASObject specified.
        /// This method provides a syntactical sugar coating for the "GetASObject" method passing in the key path to "result".
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <returns>An ASObject that represents the "result" value part of the specified ASObject.</returns>
        public static ASObject GetResult(Dictionary<string, object> obj)
        {
            return GetASObject(obj, "result");
        }

        /// <summary>
        /// Gets the ASObject that is derived from the value stored for the specified key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An ASObject that represents the value object from the specified ASObject.</returns>
        public static ASObject GetASObject(Dictionary<string, object> obj, string key)
        {
            if (obj.ContainsKey(key))
            {
                // ASObject is tested first, so an ASObject is returned as itself; only a plain
                // dictionary is wrapped in a new ASObject.
                object val = obj[key];
                ASObject asObj = null;
                if (val is ASObject)
                {
                    asObj = (ASObject)val;
                }
                else if (val is Dictionary<string, object>)
                {
                    asObj = new ASObject((Dictionary<string, object>)val);
                }
                // Any other value type gives null, the same as a missing key.
                return asObj;
            }
            return null;
        }

        /// <summary>
        /// Gets the JavaScriptObject that is derived from the value stored for the specified key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An JavaScriptObject that represents the value object from the specified ASObject.</returns>
        public static JavaScriptObject GetJavaScriptObject(Dictionary<string, object> obj, string key)
        {
            // Unlike most getters here, a null dictionary is allowed and gives null.
            if (null != obj && obj.ContainsKey(key))
            {
                object val = obj[key];
                JavaScriptObject jso = null;
                if (val is JavaScriptObject)
                {
                    jso = (JavaScriptObject)val;
                }
                return jso;
            }
            return null;
        }

        /// <summary>
        /// Gets the JavaScriptArray that is derived from the value stored for the specified key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An JavaScriptArray that represents the value object from the specified ASObject.</returns>
        public static JavaScriptArray GetJavaScriptArray(Dictionary<string, object> obj, string key)
        {
            if (null != obj && obj.ContainsKey(key))
            {
                object val = obj[key];
                JavaScriptArray jsa = null;
                if (val is JavaScriptArray)
                {
                    jsa = (JavaScriptArray)val;
                }
                return jsa;
            }
            return null;
        }

        /// <summary>
        /// Gets the ASArray that is derived from the value stored for the specified key.
        /// </summary>
        /// <param name="obj">The ASObject to get the value from.</param>
        /// <param name="key">The key to get value corresponding to the specified ASObject.</param>
        /// <returns>An ASArray that represents the value object from the specified ASObject.</returns>
        public static ASArray GetASArray(Dictionary<string, object> obj, string key)
        {
            if (null != obj && obj.ContainsKey(key))
            {
                object val = obj[key];
                ASArray asa = null;
                if (val is ASArray)
                {
                    asa = (ASArray)val;
                }
                return asa;
            }
            return null;
        }


        /// <summary>
        /// Converts the ASObject to an object array representation where the resulting array skips every other value (e.g.: A1(0) = key; A1(1) = value).
        /// </summary>
        /// <param name="obj">The ASObject to convert to an object array.</param>
        /// <returns>Returns an object array that contains each key-value pairs (0 - n) of the ASObject, respectively.</returns>
        public static object[] ToArray(Dictionary<string, object> obj)
        {
            // The result is flat and alternates key and value. Example: {a:1, b:2} gives ["a", 1,
            // "b", 2], in the dictionary's enumeration order.
            if (obj == null)
            {
                return null;
            }
            List<object> arr = new List<object>();
            foreach (KeyValuePair<string, object> pair in obj)
            {
                arr.Add(pair.Key);
                arr.Add(pair.Value);
            }
            return arr.ToArray();
        }


        #region To*****List
        /// <summary>
        /// Elements that are not already T are dropped without conversion, so the list can be
        /// shorter than the array.
        /// </summary>
        public static List<T> ToList<T>(JavaScriptArray array)
        {
            List<T> list = new List<T>();
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i] is T)
                    {
                        list.Add((T)array[i]);
                    }
                }
            }
            return list;
        }
        public static List<T> ToList<T>(JavaScriptArray array, Predicate<T> match)
        {
            List<T> list = new List<T>();
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i] is T && match((T)array[i]))
                    {
                        list.Add((T)array[i]);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Unlike ToList&lt;T&gt;, every element is converted, so the list always has the same
        /// length as the array.
        /// </summary>
        public static List<int> ToIntList(JavaScriptArray array)
        {
            List<int> list = new List<int>();
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    list.Add(NumberUtils.AttemptConvertInt(array[i]));

                }
            }
            return list;
        }
        public static List<long> ToLongList(JavaScriptArray array)
        {
            List<long> list = new List<long>();
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    list.Add(NumberUtils.AttemptConvertLong(array[i]));

                }
            }
            return list;

        }
        /// <summary>
        /// The keys, not the values, are converted to long. This is for objects whose key names are
        /// numeric ids.
        /// </summary>
        public static List<long> ToLongList(JavaScriptObject array)
        {
            List<long> list = new List<long>();
            if (array != null)
            {
                foreach (KeyValuePair<string,object> obj in array)
                {
                    list.Add(NumberUtils.AttemptConvertLong(obj.Key));
                }
            }
            return list;
        }
        /// <summary>
        /// Each element is converted through GetTypeVal. If conversion fails, the original value
        /// comes back and the cast here throws; a null element with a value-type T also throws.
        /// </summary>
        public static List<T> ToList<T>(ASArray array)
        {
            List<T> list = new List<T>();
            if (array != null)
            {
                Type memberType = typeof(T);
                for (int i = 0; i < array.Count; i++)
                {
                    list.Add((T)GetTypeVal(memberType, array[i]));
                }
            }
            return list;
        }
        /// <summary>
        /// A null value, or one already of the exact target type, is returned untouched. Any
        /// conversion exception is swallowed and the original value is returned, so callers must be
        /// ready for an unconverted result.
        /// </summary>
        private static object GetTypeVal(Type memberType, object val)
        {
            if (val == null || val.GetType() == memberType)
            {
                return val;
            }
            object returnVal = val;
            try
            {
                if (memberType.IsEnum)
                {
                    if (val is string)
                    {
                        // Enum names are matched case-insensitively; numeric values go through
                        // Enum.ToObject.
                        returnVal = Enum.Parse(memberType, val as string, true);
                    }
                    else
                    {
                        returnVal = Enum.ToObject(memberType, val);
                    }
                }
                else if (memberType == typeof(string))
                {
                    returnVal = val;
                }
                else if (memberType == typeof(int))
                {
                    // The server may wrap an int in an object; its "value" entry is read in that
                    // case.
                    if (val is ASObject) 
                    {
                        returnVal = GetInt((ASObject)val, "value");
                    }
                    else
                    {
                        returnVal = NumberUtils.AttemptConvertInt(val);
                    }
                }
                else if (memberType == typeof(uint))
                {
                    returnVal = NumberUtils.AttemptConvertUInt(val);
                }
                else if (memberType == typeof(short))
                {
                    returnVal = NumberUtils.AttemptConvertShort(val);
                }
                else if (memberType == typeof(long))
                {
                    if (val is ASObject)
                    {
                        // Same high/low split as GetBinLong: high = 2, low = 3 gives 2 *
                        // 4294967296 + 3 = 8589934595.
                        uint high = GetUInt((ASObject)val, "high");
                        uint low = GetUInt((ASObject)val, "low");

                        returnVal = (long)high * 0x100000000 + low;
                    }
                    else
                    {
                        returnVal = NumberUtils.AttemptConvertLong(val);
                    }
                }
                else if (memberType == typeof(Point))
                {
                    // Only a dictionary with "x" and "y" becomes a Point; anything else is left as
                    // is.
                    if (val is Dictionary<string, object>)
                    {
                        Dictionary<string, object> asObj = (Dictionary<string, object>)val;
                        int x = GetInt(asObj, "x");
                        int y = GetInt(asObj, "y");
                        returnVal = new Point(x, y);
                    }
                }
                else if (memberType == typeof(double))
                {
                    returnVal = NumberUtils.AttemptConvertDouble(val);
                }
                else if (memberType == typeof(decimal))
                {
                    returnVal = NumberUtils.AttemptConvertDecimal(val);
                }
                else if (memberType == typeof(float))
                {
                    returnVal = NumberUtils.AttemptConvertFloat(val);
                }
                else if (memberType == typeof(bool))
                {
                    returnVal = ConvertUtils.AttemptConvertBoolean(val);
                }
                else
                {
                    // This fallback needs an IConvertible value; otherwise it throws, and the
                    // original value is kept.
                    returnVal = Convert.ChangeType(val, memberType);
                }
            }
            catch (Exception) 
            {
            }
            return returnVal;
        }
        /// <summary>
        /// Unlike the single-argument ASArray overload, there is no conversion here: only elements
        /// already of type T are tested.
        /// </summary>
        public static List<T> ToList<T>(ASArray array, Predicate<T> match)
        {
            List<T> list = new List<T>();
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i] is T && match((T)array[i]))
                    {
                        list.Add((T)array[i]);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the first match in array order, or default(T) when there is none or the array is
        /// null.
        /// </summary>
        public static T Find<T>(ASArray array, Predicate<T> match)
        {
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i] is T && match((T)array[i]))
                    {
                        return (T)array[i];
                    }
                }
            }
            return default(T);
        }
        public static bool Exists<T>(ASArray array,Predicate<T> match)
        {
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i] is T && match((T)array[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public static List<int> ToIntList(ASArray array)
        {
            List<int> list = new List<int>();
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    list.Add(NumberUtils.AttemptConvertInt(array[i]));

                }
            }
            return list;
        }
        public static List<long> ToLongList(ASArray array)
        {
            List<long> list = new List<long>();
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    list.Add(NumberUtils.AttemptConvertLong(array[i]));

                }
            }
            return list;

        }
        /// <summary>
        /// As with the JavaScriptObject overload, keys are converted, not values.
        /// </summary>
        public static List<long> ToLongList(ASObject array)
        {
            List<long> list = new List<long>();
            if (array != null)
            {
                foreach (KeyValuePair<string,object> obj in array)
                {
                    list.Add(NumberUtils.AttemptConvertLong(obj.Key));

                }
            }
            return list;
        }

        #endregion

        #region "Easy" Constructor Static Methods

        /// <summary>
        /// Arguments are read as key, value pairs. An odd trailing argument is ignored, a later
        /// duplicate key overwrites an earlier one, and a null key throws. Example: EasyJso("a", 1,
        /// "b") gives {a:1}.
        /// </summary>
        public static JavaScriptObject EasyJso(params object[] keyAndvalues)
        {
            if (keyAndvalues == null)
            {
                return new JavaScriptObject();
            }
            JavaScriptObject jso = new JavaScriptObject();

            for (int i = 0; i < (keyAndvalues.Length-1); i += 2)
            {
                jso[keyAndvalues[i].ToString()] = keyAndvalues[i + 1];
            }
            return jso;
        }
        public static ASObject EasyAso(params object[] keyAndvalues)
        {
            if (keyAndvalues == null)
            {
                return new ASObject();
            }
            ASObject aso = new ASObject();
            for (int i = 0; i < (keyAndvalues.Length-1); i += 2)
            {
                aso[keyAndvalues[i].ToString()] = keyAndvalues[i + 1];
            }
            return aso;
        }

        /// <summary>
        /// The params array itself becomes the array content.
        /// </summary>
        public static ASArray EasyAsa(params object[] values)
        {
            if (values == null)
            {
                return new ASArray();
            }
            ASArray asa = new ASArray(values);
            return asa;           
        }

        #endregion

        #region Merge functions

        /// <summary>
        /// secondary is copied first and primary second, so primary wins on duplicate keys. Neither input
        /// is modified, and a null input counts as empty.
        /// </summary>
        public static JavaScriptObject Merge(JavaScriptObject primary, JavaScriptObject secondary)
        {
            JavaScriptObject newJso = new JavaScriptObject();
            if (null != secondary)
            {
                foreach (KeyValuePair<string,object> pair in secondary)
                {
                    newJso[pair.Key] = pair.Value;
                }
            }
            if (null != primary)
            {
                foreach (KeyValuePair<string,object> pair in primary)
                {
                    newJso[pair.Key] = pair.Value;
                }
            }
            return newJso;
        }

        /// <summary>
        /// Existing keys in dest are replaced.
        /// </summary>
        public static void AddTo(Dictionary<string, object> src, Dictionary<string, object> dest)
        {
            AddTo(src, dest, true);
        }

        /// <summary>
        /// 把所有src中的项加到dest中，对存在的项根据bReplaceIfExists的值判断是否替换
        /// </summary>
        public static void AddTo(Dictionary<string, object> src, Dictionary<string, object> dest, bool bReplaceIfExists)
        {
            // A null on either side makes this a no-op rather than an error.
            if (null == src || null == dest)
            {
                return;
            }

            foreach (KeyValuePair<string, object> keyValue in src)
            {
                if (!dest.ContainsKey(keyValue.Key) || bReplaceIfExists)
                {
                    dest[keyValue.Key] = src[keyValue.Key];
                }                
            }
        }

        #endregion
    }
}
