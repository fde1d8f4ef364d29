using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using FluorineFx;

namespace TaldaLor.Utils
{
    public static class JsonUtils
    {
        public static string ToJson(object obj)
        {
            return new JavaScriptSerializer().Serialize(obj);
        }

        /// <summary>
        /// Reads a JSON array; its objects come back as ASObject and nested arrays as ASArray.
        /// Text that is not a JSON array gives null.
        /// </summary>
        public static ASArray FromJsonAsASArray(string json)
        {
            return ToAS(new JavaScriptSerializer().DeserializeObject(json)) as ASArray;
        }

        private static object ToAS(object value)
        {
            Dictionary<string, object> dict = value as Dictionary<string, object>;
            if (dict != null)
            {
                ASObject aso = new ASObject();
                foreach (KeyValuePair<string, object> pair in dict)
                {
                    aso[pair.Key] = ToAS(pair.Value);
                }
                return aso;
            }
            object[] arr = value as object[];
            if (arr != null)
            {
                return new ASArray(Array.ConvertAll(arr, ToAS));
            }
            return value;
        }
    }
}
