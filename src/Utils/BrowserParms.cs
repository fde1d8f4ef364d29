/*
 * Keeps process-wide sets of request header values, keyed by name, plus the set currently in use.
 * The static constructor fills two entries, makes the first one current, then calls GetUserAgent.
 * GetUserAgent loads a blank page in an embedded WebBrowser control and reads navigator.userAgent
 * from its DOM window, and that value replaces the current user agent. SetRefer writes one referer
 * into every entry. curParam and BrowParms are public static fields that any caller can reassign.
 */
namespace TaldaLor.Utils
{
    using System.Windows.Forms;
    using System.Reflection;
    using System.Collections.Generic;
    using FluorineFx; 
    using FluorineFx.Json;

   

    public class BrowserParms
    {
        static BrowserParms()
        {
            BrowParms = new Dictionary<string, BrowserParm>();
            BrowserParm ie7 = new BrowserParm();
            ie7.Accept = "*/*";
            ie7.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; EmbeddedWB 14.52 from: http://www.bsalsa.com/ EmbeddedWB 14.52; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET4.0C; .NET4.0E; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729; FDM)";
            ie7.AcceptLanguage="zh-CN";
            ie7.FlashVersion = "10,3,183,10";
            ie7.AcceptEncoding = "gzip, deflate";


            BrowParms["IE7"] = ie7;
            // curParam is the same object stored under "IE7", so any later write through curParam,
            // such as the one GetUserAgent makes, also changes that dictionary entry.
            curParam = ie7;

            BrowserParm firefox6 = new BrowserParm();
            firefox6.Accept = "*/*";
            firefox6.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:6.0.2) Gecko/20100101 Firefox/6.0.2";
            firefox6.AcceptLanguage = "zh-cn,zh;q=0.5";
            firefox6.FlashVersion = "10,3,183,10";
            firefox6.AcceptEncoding = "gzip, deflate";

            BrowParms["Firefox6"] = firefox6;

            // Runs last because it writes into curParam, which must already be set.
            GetUserAgent();
        }


        public static BrowserParm curParam;
        public static Dictionary<string, BrowserParm> BrowParms;

        /// <summary>
        /// Any failure, such as a thread that is not STA, is swallowed and the hard-coded user
        /// agent stays in place. The browser is disposed either way.
        /// </summary>
        public static void GetUserAgent()
        {
            WebBrowser wb = null;
            try
            {
                wb = new WebBrowser();
                wb.Navigate("about:blank");
                // Pumps window messages while the navigation runs, so that the Document and its
                // window exist before they are read.
                while (wb.IsBusy)
                {
                    Application.DoEvents();
                }
                object window = wb.Document.Window.DomWindow;
                
                System.Type windowType = window.GetType();

                // The DOM window is a COM object, so its properties are read by name through late
                // binding instead of a typed interface.
                object navigator = windowType.InvokeMember("navigator",
                    BindingFlags.GetProperty, null, window, new object[0]);
                
                System.Type navigatorType = navigator.GetType();
                object userAgent = navigatorType.InvokeMember("userAgent",
                    BindingFlags.GetProperty, null, navigator, new object[0]);

                string str = userAgent.ToString();

                if (!string.IsNullOrEmpty(str))
                {
                    curParam.UserAgent = str;
                }             
                          
            }
            catch (System.Exception)
            {

            }
            finally
            {
                if (wb != null) wb.Dispose();
            }
        }

        public static void SetRefer(string refer)
        {
            foreach (BrowserParm parm in BrowParms.Values)
            {
                parm.Referer = refer;
            }
            // Also covers the case where curParam has been set to an object that is not held in
            // BrowParms.
            curParam.Referer = refer;
        }
    }
}
