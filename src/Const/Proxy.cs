namespace TaldaLor.Const
{
    /// <summary>
    /// A proxy for CommonHttpHandler.SetProxy; port is text, read with 80 as the fallback.
    /// </summary>
    public class Proxy
    {
        public string url;
        public string port;
    }
}
