/*
 * Gets a free loopback port, listens on it, and handles requests one at a time on a background
 * thread. Each request calls the handler, then writes its result as the UTF-8 body and closes the
 * response. Dispose closes the listener, which makes the waiting GetContext throw and ends the
 * loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TaldaLor.Tests
{
    /// <summary>
    /// The remote site for the tests: an HttpListener on 127.0.0.1 whose handler sets the status
    /// and headers and returns the body.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public readonly string Url;

        public TestServer(Func<HttpListenerContext, string> handle)
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // As a background thread, it does not keep the test process alive.
            new Thread(() => Serve(handle)) { IsBackground = true }.Start();
        }

        private void Serve(Func<HttpListenerContext, string> handle)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives. Once the listener is closed it
                    // throws, and the thread ends by returning.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The handler runs before any body is written, so any status and headers it sets
                // still go out.
                byte[] body = Encoding.UTF8.GetBytes(handle(context));
                // The length is set before the first write, because the headers are sent with it.
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back and then released for
            // the listener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            // Closing the listener unblocks Serve and stops further requests.
            listener.Close();
        }
    }
}
