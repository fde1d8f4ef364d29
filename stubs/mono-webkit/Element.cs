// Part of the stand-in browser engine (see WebBrowser.cs): an element known by its text alone.
using System;
using System.IO;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class Element : Node, IElement
    {
        private readonly string outerHtml;

        public Element(string outerHtml)
        {
            this.outerHtml = outerHtml;
        }

        public string OuterHTML
        {
            // Returns the stored source text exactly as it was given, where a real engine
            // serializes its parsed element tree, which normalizes tag case and attribute quoting.
            get => outerHtml;
            set => throw new NotSupportedException();
        }

        public IElement AppendChild(IElement child) => throw new NotSupportedException();
        public void Blur() => throw new NotSupportedException();
        public void Focus() => throw new NotSupportedException();
        public string GetAttribute(string name) => throw new NotSupportedException();
        public IElementCollection GetElementsByTagName(string id) => throw new NotSupportedException();
        public bool HasAttribute(string name) => throw new NotSupportedException();
        public void ScrollIntoView(bool alignWithTop) => throw new NotSupportedException();
        public void SetAttribute(string name, string value) => throw new NotSupportedException();
        public IElementCollection All => throw new NotSupportedException();
        public IElementCollection Children => throw new NotSupportedException();
        public int ClientHeight => throw new NotSupportedException();
        public int ClientWidth => throw new NotSupportedException();
        public Stream ContentStream => throw new NotSupportedException();
        public bool Disabled { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string InnerHTML { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string InnerText { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int OffsetHeight => throw new NotSupportedException();
        public int OffsetLeft => throw new NotSupportedException();
        public IElement OffsetParent => throw new NotSupportedException();
        public int OffsetTop => throw new NotSupportedException();
        public int OffsetWidth => throw new NotSupportedException();
        public string OuterText { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int ScrollHeight => throw new NotSupportedException();
        public int ScrollLeft { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int ScrollTop { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int ScrollWidth => throw new NotSupportedException();
        public string Style { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int TabIndex { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string TagName => throw new NotSupportedException();
    }
}
