/*
 * Drives CommonHttpHandler against a local TestServer and, for the proxy case, against a raw TCP
 * listener. The TestServer's handler sets status and headers on each response and returns its body
 * text. The tests check that cookies carry across requests, that redirects and Refresh headers are
 * followed and recorded up to a 50-hop limit, and that an error status gives an empty result. They
 * also check form posts, byte fetches, file downloads, and how BrowserParms.SetRefer reaches every
 * profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TaldaLor.Const;
using TaldaLor.Utils;
using Xunit;

namespace TaldaLor.Tests
{
    public class CommonHttpHandlerTests
    {
        [Fact]
        public void GetSendsTheCookiesOfEarlierResponsesAndTheProfileLanguage()
        {
            using (TestServer server = new TestServer(context =>
            {
                if (context.Request.Url.AbsolutePath == "/login")
                {
                    context.Response.Headers.Add("Set-Cookie", "sid=abc; path=/");
                    return "welcome";
                }
                // Echoes the Cookie and Accept-Language headers that arrived, so the test can see
                // what the handler sent.
                return context.Request.Headers["Cookie"] + "|" + context.Request.Headers["Accept-Language"];
            }))
            {
                CommonHttpHandler handler = new CommonHttpHandler();
                // A cookie with the same name but for another host checks that cookies are kept
                // apart by domain.
                handler.cookieContainer.Add(new Cookie("sid", "other", "/", "other.test"));

                Assert.Equal("welcome", handler.GetUrl(server.Url + "login"));
                // The sid set by /login with path=/ on the same host is sent to /check together
                // with the current profile's language.
                Assert.Equal("sid=abc|" + BrowserParms.curParam.AcceptLanguage, handler.GetUrl(server.Url + "check"));
                // Another site's cookie of the same name keeps its value.
                Assert.Equal("sid=other", handler.cookieContainer.GetCookieHeader(new Uri("http://other.test/")));
            }
        }

        [Fact]
        public void GetFollowsARedirectChainAndRecordsItsHops()
        {
            using (TestServer server = new TestServer(context =>
            {
                string path = context.Request.Url.AbsolutePath;
                string root = "http://" + context.Request.Url.Authority + "/";
                if (path == "/a")
                {
                    context.Response.Redirect(root + "b");
                }
                else if (path == "/b" || path == "/loop")
                {
                    // A relative Location from /b, and /loop to itself.
                    context.Response.StatusCode = 302;
                    // "c" is relative, so it must resolve against /b to server.Url + "c", and
                    // /loop redirects to itself without end.
                    context.Response.AddHeader("Location", path == "/b" ? "c" : root + "loop");
                }
                else if (path == "/c")
                {
                    context.Response.AddHeader("Refresh", "0; url=d");
                }
                return "at " + path;
            }))
            {
                List<string> refLocs = new List<string>();
                List<string> loopLocs = new List<string>();
                string location = null;
                string loopLocation = null;

                // With the fifth argument true, the chain a → b → c → d is followed: b through a
                // relative Location, and c through its Refresh header.
                string body = new CommonHttpHandler().GetUrl(server.Url + "a", null, null, ref location, true, refLocs);
                string loopBody = new CommonHttpHandler().GetUrl(server.Url + "loop", null, null, ref loopLocation, true, loopLocs);

                Assert.Equal("at /d", body);
                // Each hop is recorded in order, and location holds the last one.
                Assert.Equal(new List<string> { server.Url + "b", server.Url + "c", server.Url + "d" }, refLocs);
                Assert.Equal(server.Url + "d", location);
                Assert.Equal("at /loop", loopBody);
                // The self-redirect stops after 50 hops, and the handler returns the body of the
                // last 302 response.
                Assert.Equal(50, loopLocs.Count);
            }
        }

        [Fact]
        public void AnErrorStatusGivesAnEmptyString()
        {
            using (TestServer server = new TestServer(context =>
            {
                context.Response.StatusCode = 500;
                return "failure page";
            }))
            {
                // The server sends a body with the 500 status, yet the handler still returns an
                // empty string.
                Assert.Equal(string.Empty, new CommonHttpHandler().GetUrl(server.Url));
            }
        }

        [Fact]
        public async Task GetGoesThroughTheProxySetWithSetProxy()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
            // below.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            Task<string> requestLine = Task.Run(() =>
            {
                using (TcpClient client = proxy.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string first = reader.ReadLine();
                    // Reads and discards header lines until the blank line that ends the request
                    // headers.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    // Content-Length 7 matches "proxied", and Connection: close ends the exchange
                    // after this one reply.
                    byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 7\r\nConnection: close\r\n\r\nproxied");
                    stream.Write(reply, 0, reply.Length);
                    return first;
                }
            });
            CommonHttpHandler handler = new CommonHttpHandler();
            handler.SetProxy(new Proxy { url = "127.0.0.1", port = ((IPEndPoint)proxy.LocalEndpoint).Port.ToString() });

            // game.test is never resolved; the request reaches the listener only because the proxy
            // is set.
            string body = handler.GetUrl("http://game.test/page");
            proxy.Stop();

            Assert.Equal("proxied", body);
            // Through a proxy, the request line carries the full URL rather than just the path.
            Assert.Equal("GET http://game.test/page HTTP/1.1", await requestLine);
        }

        [Fact]
        public void PostSendsTheFormAndRefererAndDoesNotFollowARedirect()
        {
            using (TestServer server = new TestServer(context =>
            {
                if (context.Request.Url.AbsolutePath == "/moved")
                {
                    context.Response.Redirect("http://" + context.Request.Url.Authority + "/elsewhere");
                    return "moved";
                }
                string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                return context.Request.ContentType + "|" + form + "|" + context.Request.Headers["Referer"];
            }))
            {
                CommonHttpHandler handler = new CommonHttpHandler();
                string location = null;

                string echoed = handler.PostDataToUrlByRefer("a=1&b=2", server.Url + "form", "http://ref.test/", null);
                // A post does not follow the 302: it returns the redirect's own body and reports
                // the target through location.
                string moved = handler.PostDataToUrl(Encoding.UTF8.GetBytes("x=1"), server.Url + "moved", null, null, null, HttpVersion.Version11, ref location);

                Assert.Equal("application/x-www-form-urlencoded|a=1&b=2|http://ref.test/", echoed);
                Assert.Equal("moved", moved);
                Assert.Equal(server.Url + "elsewhere", location);
            }
        }

        [Fact]
        public void FetchesBodiesAsBytesAndDownloadsThemToAFile()
        {
            using (TestServer server = new TestServer(context =>
            {
                if (context.Request.Url.AbsolutePath == "/missing")
                {
                    context.Response.StatusCode = 404;
                }
                return "file body";
            }))
            {
                CommonHttpHandler handler = new CommonHttpHandler();
                string path = Path.GetTempFileName();
                // Filling the file first with longer text proves that Download replaces the whole
                // file rather than overwriting only its start.
                File.WriteAllText(path, "an older and longer file");

                handler.Download(server.Url + "file", path);

                Assert.Equal(Encoding.UTF8.GetBytes("file body"), handler.GetSteamAsBytes(server.Url + "file"));
                // A 404 gives null even though the server sent a body with it.
                Assert.Null(handler.GetSteamAsBytes(server.Url + "missing"));
                Assert.Equal("file body", File.ReadAllText(path));
                File.Delete(path);
                // A file that cannot be written is an error, not a silent success.
                Assert.Throws<DirectoryNotFoundException>(() => handler.Download(server.Url + "file", Path.Combine(path, "file")));
            }
        }

        [Fact]
        public void SetReferSetsTheRefererOnEveryProfile()
        {
            // The shared static profile is swapped for one that BrowParms does not hold, to see
            // whether SetRefer reaches curParam as well as the listed profiles.
            BrowserParm profile = BrowserParms.curParam;
            BrowserParm outside = new BrowserParm();
            BrowserParms.curParam = outside;

            BrowserParms.SetRefer("http://ref.test/");
            BrowserParms.curParam = profile;

            Assert.Equal("http://ref.test/", outside.Referer);
            Assert.All(BrowserParms.BrowParms.Values, parm => Assert.Equal("http://ref.test/", parm.Referer));
        }
    }
}
