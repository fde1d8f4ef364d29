// Part of the stand-in browser engine (see WebBrowser.cs): the window, whose events Mono's
// HtmlWindow subscribes to; none of them is raised.
using System;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class Window : IWindow
    {
        public void AttachEventHandler(string eventName, EventHandler handler) => throw new NotSupportedException();
        public void DetachEventHandler(string eventName, EventHandler handler) => throw new NotSupportedException();
        public void Focus() => throw new NotSupportedException();
        public void Open(string url) => throw new NotSupportedException();
        public void ScrollTo(int x, int y) => throw new NotSupportedException();
        public IDocument Document => throw new NotSupportedException();
        public IWindowCollection Frames => throw new NotSupportedException();
        public IHistory History => throw new NotSupportedException();
        public string Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IWindow Parent => throw new NotSupportedException();
        public string StatusText => throw new NotSupportedException();
        public IWindow Top => throw new NotSupportedException();

        public event EventHandler Error;
        public event EventHandler Load;
        public event EventHandler OnBlur;
        public event EventHandler OnFocus;
        public event EventHandler Scroll;
        public event EventHandler Unload;
    }
}
