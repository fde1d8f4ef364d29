/*
 * Lists every cookie in a CookieContainer by reading its private domain table through reflection,
 * and converts cookie lists to and from a JSON array of objects holding domain, path, name and
 * value through FluorineFx types. Cookies valued "deleted" are dropped when writing JSON and when
 * reading it back. BugFix_CookieDomain edits the same private table to add domain keys without the
 * leading dot, and CommonHttpHandler uses GetAllCookies when merging response cookies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Reflection;
using TaldaLor.Utils;

namespace TaldaLor.Utils
{
    public class CookieUtils
    {
        public static List<Cookie> GetAllCookies(CookieContainer cc)
        {
            List<Cookie> lstCookies = new List<Cookie>();

            // Reads the nonpublic m_domainTable field; if the container type has no such field
            // InvokeMember throws. ToDict catches that, while ToString lets it reach the caller.
            Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable",
                                   BindingFlags.NonPublic |
                                   BindingFlags.GetField |
                                   BindingFlags.Instance,
                                   null,
                                   cc,
                                   new object[] { });

            foreach (var key in table.Keys)
            {

                String domain = key as String;
                object pathList = table[key];

                // Each domain entry holds its own nonpublic m_list, whose values are
                // CookieCollection objects.
                SortedList list = (SortedList)pathList.GetType().InvokeMember("m_list",
                                        BindingFlags.NonPublic |
                                        BindingFlags.GetField |
                                        BindingFlags.Instance,
                                        null,
                                        pathList,
                                        new object[] { });


                foreach (CookieCollection cookies in list.Values)
                {
                    
                    foreach (Cookie c in cookies)
                    {
                        // Domain is set to the table key under which the cookie was found. After
                        // BugFix_CookieDomain, the cookies of a shared entry are listed once for
                        // each of its keys.
                        c.Domain = domain;
                        lstCookies.Add(c);
                    }
                }
            }
            return lstCookies;
        }

        public static Dictionary<string, object> ToDict(CookieContainer respCookies)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();

            // An empty container or any failure while reading yields an empty dictionary.
            if (respCookies != null && respCookies.Count > 0)
            {
                try
                {
                    List<Cookie> lstCookie = GetAllCookies(respCookies);
                    foreach (Cookie cookie in lstCookie)
                    {
                        // Names are not unique across domains and paths; the cookie enumerated
                        // last for a name sets its value.
                        d[cookie.Name] = cookie.Value;
                    }
                }
                catch (Exception ex)
                {
                }

            }


            return d;
        }

        public static string ToString(CookieContainer cc)
        {
            return CookieUtils.ToString(CookieUtils.GetAllCookies(cc));
        }

        public static string ToString(List<Cookie> lstCookies)
        {
            FluorineFx.Json.JavaScriptArray jsa = new FluorineFx.Json.JavaScriptArray();

            foreach (Cookie cookie in lstCookies)
            {
                // Cookies valued "deleted" are left out of the JSON.
                if(cookie.Value == "deleted") continue;

                FluorineFx.Json.JavaScriptObject jso = new FluorineFx.Json.JavaScriptObject();
                jso["domain"] = cookie.Domain;
                jso["path"] = cookie.Path;
                jso["name"] = cookie.Name;
                jso["value"] = cookie.Value;
                jsa.Add(jso);
            }
            return TaldaLor.Utils.JsonUtils.ToJson(jsa);
        }

        public static CookieCollection FromStringAsCollection(string cookieStr)
        {
            // The text is parsed into an ASArray, so the ASArray overload below builds the
            // cookies.
            List<Cookie> lstCookie = CookieUtils.FromStringAsList(TaldaLor.Utils.JsonUtils.FromJsonAsASArray(cookieStr));
            CookieCollection ccCookie = new CookieCollection();
            foreach (Cookie c in lstCookie)
            {
                ccCookie.Add(c);
            }
            return ccCookie;
        }

        public static List<Cookie> FromStringAsList(string cookieStr)
        {
            return CookieUtils.FromStringAsList(TaldaLor.Utils.JsonUtils.FromJsonAsASArray(cookieStr));
        }

        public static List<Cookie> FromStringAsList(FluorineFx.Json.JavaScriptArray jsa)
        {
            List<Cookie> lstCookie = new List<Cookie>();

            if (jsa != null)
            {
                foreach (FluorineFx.Json.JavaScriptObject cookieObj in jsa)
                {
                    string value = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "value");

                    if (value == "deleted") continue;

                    // Setting Name to a null, empty or otherwise invalid value throws
                    // CookieException, which ends the whole conversion.
                    Cookie c = new Cookie();
                    c.Domain = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "domain");
                    c.Path = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "path");
                    c.Name = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "name");
                    c.Value = value;
                    lstCookie.Add(c);
                }
            }

            
            return lstCookie;
        }

        /// <summary>
        /// Same mapping as the JavaScriptArray overload; both string overloads reach this one.
        /// </summary>
        public static List<Cookie> FromStringAsList(FluorineFx.ASArray jsa)
        {
            List<Cookie> lstCookie = new List<Cookie>();

            if (jsa != null)
            {
                foreach (FluorineFx.ASObject cookieObj in jsa)
                {
                    string value = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "value");

                    if (value == "deleted") continue;

                    Cookie c = new Cookie();
                    c.Domain = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "domain");
                    c.Path = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "path");
                    c.Name = TaldaLor.Utils.ASObjectUtils.GetString(cookieObj, "name");
                    c.Value = value;
                    lstCookie.Add(c);
                }
            }


            return lstCookie;
        }

        /// <summary>
        /// For every domain key that starts with a dot, adds a second key without the dot that
        /// points to the same entry. Lookups under the bare host then also find those cookies, so
        /// ".a.b" is also reachable as "a.b". A bare key that already holds its own entry is kept.
        /// An empty key throws at key[0].
        /// </summary>
        public static void BugFix_CookieDomain(CookieContainer cc)
        {
            Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable",
                                   BindingFlags.NonPublic |
                                   BindingFlags.GetField |
                                   BindingFlags.Instance,
                                   null,
                                   cc,
                                   new object[] { });

            // Keys are copied first because new keys are added to the table inside the loop.
            ArrayList keys = new ArrayList(table.Keys);
            foreach (string key in keys)
            {
                if (key[0] == '.')
                {
                    string newKey = key.Remove(0, 1);
                    // Both keys then point at the same entry object, so changes to that entry show
                    // under either key.
                    if (!table.ContainsKey(newKey)) table[newKey] = table[key];
                }
            }
        }
    }
}
