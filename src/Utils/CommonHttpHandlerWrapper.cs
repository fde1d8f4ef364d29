using System.Net;

namespace TaldaLor.Utils
{
    /// <summary>
    /// Called with a CommonHttpHandler request before it is sent, so the caller can change it.
    /// </summary>
    public delegate void CommonHttpHandlerWrapper(HttpWebRequest httpRequest);
}
