/*
 * Wraps HttpWebRequest for GET, form POST and download calls that share one cookie container, a
 * proxy setting, two encodings and a timeout held on the instance. Every GET and POST overload
 * funnels into one core method, which builds the request, adds the Accept-Language header, proxy
 * and an optional caller hook, then merges response cookies back through CookieUtils before
 * reading the body. A GET can follow redirects and refresh headers by calling itself, bounded by a
 * per-thread depth counter, and both GET and POST retry once at HTTP 1.0 on a protocol violation.
 * Most failures while reading a GET or POST response yield an empty string; GetStream and Download
 * let errors reach the caller, while GetSteamAsBytes returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using TaldaLor.Const;
using TaldaLor.Utils;

namespace TaldaLor.Utils
{
    /// <summary>
    /// Instance fields carry the state each request reads, so requests made through one instance
    /// share the proxy, the encodings, the timeout and a cookie container that every call updates.
    /// </summary>
    public class CommonHttpHandler
    {
        /// <summary>
        /// An empty or null proxyUrl means requests go without a proxy; proxyPort is passed with 80
        /// as the default to NumberUtils.AttemptConvertInt.
        /// </summary>
        public string proxyUrl;
        public string proxyPort;
        public string proxyUser = null;
        public string proxyPswd = null;

        /// <summary>
        /// Copies the proxy's url and port and clears both credentials; a null proxy leaves all
        /// four fields as they were.
        /// </summary>
        public void SetProxy(Proxy proxy)
        {
            if (proxy != null)
            {
                this.proxyUrl = proxy.url;
                this.proxyPort = proxy.port;
                this.proxyUser = null;
                this.proxyPswd = null;
            }
        }

        /// <summary>
        /// The proxy is cleared first, so with no proxyUrl the request connects directly instead of
        /// through the system default proxy. With a proxyUrl, the WebProxy gets proxyUser and
        /// proxyPswd as its credentials, which are null after SetProxy.
        /// </summary>
        private void WrapProxy(HttpWebRequest httpRequest)
        {
            //代理设置
            httpRequest.Proxy = null;
            if(!String.IsNullOrEmpty(proxyUrl))
            {
                WebProxy wp = new WebProxy(proxyUrl, NumberUtils.AttemptConvertInt(proxyPort,80));
                wp.Credentials = new NetworkCredential(this.proxyUser, this.proxyPswd);
                // This flag applies to the target server, not the proxy; proxy authentication
                // comes only from wp.Credentials.
                httpRequest.UseDefaultCredentials = true;
                httpRequest.Proxy = wp;
            }
        }

        /// <summary>
        /// Reads BrowserParms.curParam at each call, so a change to it affects later requests. Both
        /// core GET and POST call this; GetStream does not.
        /// </summary>
        public void WrapHttpRequest(HttpWebRequest httpRequest)
        {
            httpRequest.Headers.Add(HttpRequestHeader.AcceptLanguage, BrowserParms.curParam.AcceptLanguage);
        }

        private const string sContentType = "application/x-www-form-urlencoded";

        /// <summary>
        /// Shared by every request of this instance. UpdateResponseCookies merges responses into
        /// it, and CookieUtils reads its contents by reflection.
        /// </summary>
        public CookieContainer cookieContainer = new CookieContainer();
        /// <summary>
        /// sRequestEncoding turns string POST data into bytes; sResponseEncoding decodes every
        /// response body that is read as text.
        /// </summary>
        public Encoding sRequestEncoding = Encoding.UTF8;
        public Encoding sResponseEncoding = Encoding.UTF8;
        /// <summary>
        /// Milliseconds applied to each request's Timeout; 60000 is 60 seconds.
        /// </summary>
        public int timeout = 60000;

        /// <summary>
        /// How many GetUrl calls of this thread are under way, so followed redirects stay bounded.
        /// </summary>
        [ThreadStatic]
        private static int redirDepth;

        public CommonHttpHandler()
        {
        }

        public CommonHttpHandler(Encoding sRequestEncoding, Encoding sResponseEncoding)
        {
            this.sRequestEncoding = sRequestEncoding;
            this.sResponseEncoding = sResponseEncoding;
        }

        /// <summary>
        /// These short overloads only fill defaults: no explicit proxy, so WrapProxy decides, no
        /// Cookie header, no redirect following unless getRedir is passed, HTTP 1.1, no hook and no
        /// refLocs.
        /// </summary>
        public string GetUrl(string url)
        {
            string returnLocation = null;
            return this.GetUrl(url, null, null, ref returnLocation);
        }

        public string GetUrl(string url, bool getRedir)
        {
            string returnLocation = null;
            return this.GetUrl(url, null, null, ref returnLocation, getRedir);
        }

        /// <summary>
        /// location receives the final ResponseUri when the framework's own redirect changed it,
        /// and keeps its value otherwise.
        /// </summary>
        public string GetUrl(string url, ref string location)
        {
            return this.GetUrl(url, null, null, ref location);
        }

        public string GetUrl(string url, string cookieStr)
        {
            string location = null;
            return this.GetUrl(url, null, cookieStr, ref location);
        }

        public string GetUrl(string url, IWebProxy proxy, string cookieStr, ref string location)
        {
            return this.GetUrl(url, proxy, cookieStr, ref location, false);
        }

        /// <summary>
        /// Merges response cookies into the container. A stored cookie with the same name, domain
        /// and path takes the new value. A response cookie valued "deleted" never matches, so it
        /// is added instead. Any failure is swallowed, which can leave the container partly
        /// updated.
        /// </summary>
        private void UpdateResponseCookies(CookieCollection respCookies)
        {
            if (respCookies != null && respCookies.Count > 0)
            {
                try
                {
                    List<Cookie> lstCookie = CookieUtils.GetAllCookies(this.cookieContainer);
                    foreach (Cookie cookie in respCookies)
                    {
                        bool found = false;
                        foreach (Cookie c in lstCookie)
                        {
                            if (c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path && cookie.Value != "deleted")
                            {
                                c.Value = cookie.Value;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            this.cookieContainer.Add(cookie);
                        }
                    }
                }
                catch (Exception ex)
                { 
                }
            }
        }

        /// <summary>
        /// Defaults the hook to none and the version to HTTP 1.1.
        /// </summary>
        public string GetUrl(string url, IWebProxy proxy, string cookieStr, ref string location, bool getRedir)
        {
            return this.GetUrl(url, proxy, cookieStr, ref location, getRedir, null, HttpVersion.Version11);
        }

        public string GetUrl(string url, IWebProxy proxy, string cookieStr, ref string location, bool getRedir, CommonHttpHandlerWrapper wrapper)
        {
            return this.GetUrl(url, proxy, cookieStr, ref location, getRedir, wrapper, HttpVersion.Version11);
        }

        public string GetUrl(string url, IWebProxy proxy, string cookieStr, ref string location, bool getRedir, CommonHttpHandlerWrapper wrapper, Version version)
        {
            return this.GetUrl(url, proxy, cookieStr, ref location, getRedir, wrapper, version, null);
        }

        /// <summary>
        /// Passing a list, even an empty one, turns off auto-redirect in the core method, so each
        /// hop is seen here and appended to the list.
        /// </summary>
        public string GetUrl(string url, IWebProxy proxy, string cookieStr, ref string location, bool getRedir, List<string> refLocs)
        {
            return this.GetUrl(url, proxy, cookieStr, ref location, getRedir, null, HttpVersion.Version11, refLocs);
        }

        /// <summary>
        /// Core GET. It returns the body text, or an empty string on any failure. That includes
        /// error status codes, which GetResponse throws as WebException. With getRedir, redirects
        /// and refresh headers are followed recursively with the same cookie string, proxy, wrapper
        /// and version, for at most the request's MaximumAutomaticRedirections hops; past that the
        /// last response's body is read.
        /// </summary>
        public string GetUrl(string url, IWebProxy proxy, string cookieStr, ref string location, bool getRedir, CommonHttpHandlerWrapper wrapper, Version version, List<string> refLocs)
        {
            // A malformed or relative url makes the Uri constructor throw before any request is
            // built. A file or ftp URI creates a non-HTTP request, so the cast gives null and
            // ApplicationException is thrown.
            System.Uri requestUri = new System.Uri(url);

            HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(requestUri) as HttpWebRequest;

            if (httpWebRequest == null)
                throw new System.ApplicationException(string.Format("Invalid url string: {0}", url));

            // With auto-redirect left on, the framework follows 3xx responses itself and the
            // change shows only as a different ResponseUri.
            if (refLocs != null)
            {
                httpWebRequest.AllowAutoRedirect = false;
            }

            this.WrapHttpRequest(httpWebRequest);

            httpWebRequest.Method = "GET";
            httpWebRequest.ProtocolVersion = version;
            httpWebRequest.Timeout = this.timeout;
            // cookieStr is passed unchanged into every followed hop, so cookies set by
            // intermediate responses reach later hops only through the container.
            httpWebRequest.Headers[HttpRequestHeader.Cookie] = cookieStr;
            httpWebRequest.CookieContainer = this.cookieContainer;
            // ServicePoint is shared by requests to the same host, so this raised limit applies
            // beyond this one request.
            httpWebRequest.ServicePoint.ConnectionLimit = int.MaxValue;

            // An explicit proxy wins; otherwise the instance proxy fields decide.
            if (proxy == null)
                this.WrapProxy(httpWebRequest);
            else
                httpWebRequest.Proxy = proxy;

            // The hook runs after all settings above, so it can override any header, the proxy,
            // the version or the timeout.
            if (wrapper != null) wrapper(httpWebRequest);

            string strResult = string.Empty;
            HttpWebResponse httpWebResponse = null;

            // Counted before sending and undone in finally, so each frame sees how many GetUrl
            // calls are nested on this thread, including calls on other instances since the field
            // is static. The first call sees 1 and its followed hop 2; with the default limit of
            // 50, the call at depth 51 reads its body instead of following.
            redirDepth++;
            try
            {
                // GetResponse throws WebException for error statuses and network failures; the
                // catches below handle both, leaving strResult empty.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                // Cookies are merged even when this response is then followed, so each hop's
                // cookies are in the container before the next request.
                this.UpdateResponseCookies(httpWebResponse.Cookies);

                bool isRedir = false;
                // A differing ResponseUri means the framework already redirected. If following,
                // the final URL is then requested again by the recursive call and the body already
                // received here is never read.
                if (!requestUri.Equals(httpWebResponse.ResponseUri))
                {
                    location = httpWebResponse.ResponseUri.ToString();
                    isRedir = true;
                }
                else if (refLocs != null)
                {
                    // A Location value the Uri constructor rejects is ignored, leaving isRedir
                    // false so this response's body is read.
                    try
                    {
                        // The Location header only reaches this point because auto-redirect is off
                        // whenever refLocs is given. A relative one is resolved against the request.
                        if (!string.IsNullOrEmpty(httpWebResponse.Headers[HttpResponseHeader.Location]))
                        {
                            location = new System.Uri(requestUri, httpWebResponse.Headers[HttpResponseHeader.Location]).ToString();
                            isRedir = true;
                        }
                    }
                    catch (Exception) { }
                }

                // Without getRedir, or past the bound, a redirect is only reported through location
                // and the body of the last response is read.
                bool follow = getRedir && redirDepth <= httpWebRequest.MaximumAutomaticRedirections;
                // location must also be non-empty to follow; with refLocs null, isRedir can only
                // come from a changed ResponseUri.
                if (isRedir && !string.IsNullOrEmpty(location) && follow)
                {
                   
                    if (refLocs != null)
                    {
                        // The list gets each followed URL in order, never the starting one.
                        refLocs.Add(location);
                    }

                    // location is passed as both the url and the ref target, so the caller's
                    // variable ends up holding the last URL any nested hop set.
                    strResult = this.GetUrl(location, proxy, cookieStr, ref location, getRedir, wrapper, version,refLocs);
                }
                else if (follow && !string.IsNullOrEmpty(httpWebResponse.Headers["refresh"]))
                {
                    // Takes everything after "url=" to the end of the header, resolved against the
                    // request. For "5; URL=x", location becomes "x" beside the requested page.
                    System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex("url=(?<url>.+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Match mtch = regx.Match(httpWebResponse.Headers["refresh"]);

                    // With no "url=" in the header the group is empty and resolves to the request
                    // URL itself, so a bare "5" refresh fetches the same page again at each depth
                    // until the bound stops it and the body is read.
                    location = new System.Uri(requestUri, mtch.Groups["url"].Value).ToString();

                    if (refLocs != null)
                    {
                        refLocs.Add(location);
                    }

                    strResult = this.GetUrl(location, proxy, cookieStr, ref location, getRedir, wrapper, version,refLocs);
                }
                else
                {
                    Stream responseStream;
                    try
                    {
                        responseStream = httpWebResponse.GetResponseStream();
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

                    // The body is decoded with sResponseEncoding, not the charset the response
                    // declares; a byte order mark at the start can still switch the reader's
                    // encoding.
                    using (var responseReader = new System.IO.StreamReader(responseStream, this.sResponseEncoding))
                    {
                        strResult = responseReader.ReadToEnd();
                    }
                    responseStream.Close();

                }
            }
            catch (WebException webEx)
            {
                // Only a protocol violation on HTTP 1.1 retries, and the retry uses 1.0, so it
                // happens at most once per hop. Other WebExceptions, including error statuses,
                // fall through and the empty string is returned.
                if (webEx.Status == WebExceptionStatus.ServerProtocolViolation
                    && version == HttpVersion.Version11)
                {
                    // The retry runs while this frame's depth increment is still held, so it and
                    // any hops it follows count one level deeper.
                    return this.GetUrl(url, proxy, cookieStr, ref location, getRedir, wrapper, HttpVersion.Version10, refLocs);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Runs on every exit, including after the retry returns, so the depth count is
                // back to the caller's value when it resumes.
                redirDepth--;
                try
                {
                    // Any exception from Abort or Close is discarded, so it cannot replace the
                    // result already read.
                    httpWebRequest.Abort();
                    if (httpWebResponse != null)
                        httpWebResponse.Close();
                }
                catch { }
            }
            return strResult;
        }

        public string PostDataToUrl(string data, string url)
        {
            return this.PostDataToUrl(data, url, null);
        }

        public string PostDataToUrlByRefer(string data, string url, string refer, CommonHttpHandlerWrapper wrapper)
        {
            return this.PostDataToUrlByRefer(data, url, null, refer, wrapper);
        }

        /// <summary>
        /// String data is encoded with sRequestEncoding here; the byte[] overloads send the array
        /// as given.
        /// </summary>
        public string PostDataToUrl(string data, string url, string cookieStr)
        {
            byte[] bytes = this.sRequestEncoding.GetBytes(data);
            return this.PostDataToUrl(bytes, url, cookieStr, null, null);
        }

        /// <summary>
        /// refer becomes the Referer header only when it is non-empty.
        /// </summary>
        public string PostDataToUrlByRefer(string data, string url, string cookieStr, string refer, CommonHttpHandlerWrapper wrapper)
        {
            byte[] bytes = this.sRequestEncoding.GetBytes(data);
            return this.PostDataToUrl(bytes, url, cookieStr, refer, wrapper);
        }

        public string PostDataToUrl(byte[] data, string url)
        {
            return this.PostDataToUrl(data, url, null, null, null);
        }

        public string PostDataToUrl(byte[] data, string url, string cookieStr, string refer, CommonHttpHandlerWrapper wrapper)
        {
            return this.PostDataToUrl(data, url, cookieStr, refer, wrapper, HttpVersion.Version11);
        }

        public string PostDataToUrl(byte[] data, string url, string cookieStr, string refer, CommonHttpHandlerWrapper wrapper, Version version)
        {
            string location = null;
            return this.PostDataToUrl(data, url, cookieStr, refer, wrapper, version, ref location);
        }

        /// <summary>
        /// Core POST: sends data as a form body, does not follow redirects and reports a redirect
        /// target through location. Failures while opening or writing the request body throw to the
        /// caller, while failures reading the response give an empty string.
        /// </summary>
        public string PostDataToUrl(byte[] data, string url, string cookieStr, string refer, CommonHttpHandlerWrapper wrapper, Version version, ref string location)
        {
            System.Uri uri = new System.Uri(url);

            HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(uri) as HttpWebRequest;


            if (httpWebRequest == null)
                throw new System.ApplicationException(string.Format("Invalid url string: {0}", url));

            this.WrapHttpRequest(httpWebRequest);

            // Each POST asks for a connection that is not kept alive; GET leaves keep-alive at the
            // framework default.
            httpWebRequest.KeepAlive = false;
            httpWebRequest.ProtocolVersion = version;


            httpWebRequest.ContentType = sContentType;
            httpWebRequest.Method = "POST";
            httpWebRequest.Timeout = this.timeout;
            // Auto-redirect is off, so a 3xx comes back as the response itself, and its Location
            // header fills location below.
            httpWebRequest.AllowAutoRedirect = false;
            httpWebRequest.ServicePoint.ConnectionLimit = int.MaxValue;

            if (!string.IsNullOrEmpty(refer))
                httpWebRequest.Referer = refer;

            httpWebRequest.Headers[HttpRequestHeader.Cookie] = cookieStr;

            if (wrapper != null) wrapper(httpWebRequest);

            // WrapProxy runs after the hook, so a proxy set by the hook is replaced; unlike GET,
            // the instance proxy fields always decide.
            this.WrapProxy(httpWebRequest);

            httpWebRequest.CookieContainer = this.cookieContainer;

            // A null data array throws here, before any connection is opened.
            httpWebRequest.ContentLength = data.Length;

            // GetRequestStream opens the connection outside the try below, so a connect or proxy
            // failure here throws to the caller and the HTTP 1.0 retry does not cover it.
            Stream stream = httpWebRequest.GetRequestStream();

            stream.Write(data, 0, data.Length);
            stream.Close();

            HttpWebResponse httpWebResponse = null;
            string strResult = string.Empty;

            try
            {
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                this.UpdateResponseCookies(httpWebResponse.Cookies);

                // location takes ResponseUri when it differs, then the raw Location header if
                // present, which wins and is not resolved against the request: a header of "/home"
                // is stored as "/home".
                if (!uri.Equals(httpWebResponse.ResponseUri))
                {
                    location = httpWebResponse.ResponseUri.ToString();
                }

                if (!string.IsNullOrEmpty(httpWebResponse.Headers[HttpResponseHeader.Location]))
                {
                    location = httpWebResponse.Headers[HttpResponseHeader.Location];
                }

                Stream responseStream;
                try
                {
                    responseStream = httpWebResponse.GetResponseStream();
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                // The body is read for every status that reaches this point, a 3xx included.
                using (var responseReader = new System.IO.StreamReader(responseStream, this.sResponseEncoding))
                {
                    strResult = responseReader.ReadToEnd();
                }
                responseStream.Close();


            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ServerProtocolViolation
                    && version == HttpVersion.Version11)
                {
                    // The retry builds a new request and sends the same bytes again at HTTP 1.0.
                    return this.PostDataToUrl(data, url, cookieStr, refer, wrapper, HttpVersion.Version10, ref location);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                try
                {
                    if (httpWebRequest != null) httpWebRequest.Abort();
                    if (httpWebResponse != null) httpWebResponse.Close();
                }
                catch { }
            }

            return strResult;
        }

        /// <summary>
        /// Reads the whole body into memory through ByteArrayUtils.StreamToBytes. Any error, an
        /// error status included, is swallowed and null is returned; closing the response in
        /// finally also ends its stream.
        /// </summary>
        public byte[] GetSteamAsBytes(string url)
        {
            byte[] content = null;
            WebRequest webRequest = null;
            HttpWebResponse response = null;

            try
            {
                Stream stream = this.GetStream(url, ref webRequest, ref response);
                if (stream != null)
                {
                    content = ByteArrayUtils.StreamToBytes(stream);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                try
                {
                    if (webRequest != null) webRequest.Abort();
                    if (response != null) response.Close();
                }
                catch { }
            }

            return content;
        }


        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        public void Download(string url, string filePath)
        {
            WebRequest myRequest = null;
            HttpWebResponse myResponse = null;

            // Errors while connecting or writing the file reach the caller.
            Stream stream = this.GetStream(url, ref myRequest, ref myResponse);

            if (stream != null)
            {
                System.IO.FileStream fs = null;
                try
                {
                    //保存
                    FileInfo fileInfo = new FileInfo(filePath);
                    // An existing file is deleted before the copy starts, so a failure in the
                    // middle leaves a partial file in its place.
                    if (fileInfo.Exists) fileInfo.Delete();
                    fs = fileInfo.Create();
                    BufferedStream foutstrm = new BufferedStream(fs);
                    // The body is copied in chunks of up to 2048 bytes; Read returning 0 marks the
                    // end of the stream.
                    byte[] bytes = new byte[2048];
                    int read = 0;

                    while ((read = stream.Read(bytes, 0, bytes.Length)) != 0)
                    {
                        foutstrm.Write(bytes, 0, read);
                    }

                    // Closing the BufferedStream flushes it and also closes fs, so the later
                    // fs.Close calls repeat an already done close.
                    foutstrm.Close();
                    fs.Close();

                }
                finally
                {
                    if (fs != null) fs.Close();
                    if (stream != null) stream.Close();
                }
            }


            // Aborts the request and closes the response after the copy, ignoring errors from
            // either.
            try
            {
                if (myRequest != null) myRequest.Abort();
                if (myResponse != null) myResponse.Close();
            }
            catch
            { }

        }


        /// <summary>
        /// Opens a GET and returns the body stream. The caller closes the stream, aborts
        /// request and closes response. No proxy, wrapper or Accept-Language header is
        /// applied here, and an error status throws to the caller.
        /// </summary>
        public Stream GetStream(string url, ref WebRequest request, ref HttpWebResponse response)
        {
            Stream result = null;

            // request is set before the type check, so the caller holds it to abort even when the
            // check below throws.
            WebRequest webRequest = WebRequest.Create(url);
            request = webRequest;

            HttpWebRequest httpWebRequest = webRequest as HttpWebRequest;

            if (httpWebRequest == null)
                throw new System.ApplicationException(string.Format("Invalid url string: {0}", url));

            httpWebRequest.CookieContainer = this.cookieContainer;
            httpWebRequest.Timeout = this.timeout;

            // response is assigned only after GetResponse returns; if it throws, the caller's
            // variable keeps its earlier value.
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            response = httpWebResponse;

            //更新http请求之后的cookie
            this.UpdateResponseCookies(httpWebResponse.Cookies);

            try
            {
                result = httpWebResponse.GetResponseStream();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }



    }
}
