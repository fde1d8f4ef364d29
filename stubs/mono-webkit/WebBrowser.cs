// Stand-in browser engine, not a renderer: Mono's Gecko engine is not packaged on these machines.
// Mono's Windows Forms WebBrowser loads it with MONO_BROWSER_ENGINE=webkit. It fetches a page, keeps
// its text and runs its inline scripts in Jint; nothing is drawn. Members that no caller reaches throw
// NotSupportedException.
using System;
using System.Net;
using System.Text;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>
    /// The engine and its navigation: Go fetches the page and raises LoadStarted, LoadCommited and
    /// LoadFinished before it returns.
    /// </summary>
    public class WebBrowser : IWebBrowser, INavigation
    {
        private Document document;
        private readonly Window window = new Window();

        /// <summary>
        /// Ignores the handle and size and creates no view, unlike a real engine, which embeds its
        /// view in that window.
        /// </summary>
        public bool Load(IntPtr handle, int width, int height)
        {
            return true;
        }

        public INavigation Navigation => this;

        public IDocument Document => document;

        public IWindow Window => window;

        public void Go(string url)
        {
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, string.Empty));
            // Fetching blocks the caller here, whereas a real engine loads in the background and
            // Go returns before the load events arrive.
            document = new Document(url, Fetch(url));
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
            LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
        }

        /// <summary>
        /// about:blank, and a page that cannot be fetched, give an empty page.
        /// </summary>
        private static string Fetch(string url)
        {
            if (url == "about:blank")
            {
                return string.Empty;
            }
            try
            {
                // WebClient keeps no cookies between calls, so no page fetched here carries
                // cookies, unlike a browser engine with its own cookie store.
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    return client.DownloadString(url);
                }
            }
            catch (WebException)
            {
                return string.Empty;
            }
        }

        public void Resize(int width, int height)
        {
        }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        public void FocusOut()
        {
        }

        public void Shutdown()
        {
        }

        public void ExecuteScript(string script) => throw new NotSupportedException();
        public void FocusIn(FocusOption focus) => throw new NotSupportedException();
        public void Render(byte[] data) => throw new NotSupportedException();
        public void Render(string html) => throw new NotSupportedException();
        public void Render(string html, string uri, string contentType) => throw new NotSupportedException();
        public bool Initialized => throw new NotSupportedException();
        public bool Offline { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public bool Back() => throw new NotSupportedException();
        public bool Forward() => throw new NotSupportedException();
        public void Go(int index) => throw new NotSupportedException();
        public void Go(int index, bool relative) => throw new NotSupportedException();
        public void Go(string url, LoadFlags flags) => throw new NotSupportedException();
        public void Home() => throw new NotSupportedException();
        public void Reload() => throw new NotSupportedException();
        public void Reload(ReloadOption option) => throw new NotSupportedException();
        public void Stop() => throw new NotSupportedException();
        public bool CanGoBack => throw new NotSupportedException();
        public bool CanGoForward => throw new NotSupportedException();
        public int HistoryCount => throw new NotSupportedException();

        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;
    }
}
