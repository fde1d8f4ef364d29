namespace TaldaLor.Utils
{
    /// <summary>
    /// The request headers of one browser profile in BrowserParms.
    /// </summary>
    public class BrowserParm
    {
        public string Accept;
        public string UserAgent;
        public string AcceptLanguage;
        public string FlashVersion;
        public string AcceptEncoding;
        public string Referer;
    }
}
