// Part of the stand-in browser engine (see WebBrowser.cs): the loaded page.
using System;
using System.Text.RegularExpressions;
using Jint;
using Jint.Native;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>
    /// A page's text, its body and a Jint engine that has run the page's inline scripts.
    /// </summary>
    public class Document : Node, IDocument
    {
        private static readonly Regex BodyPattern = new Regex("<body[^>]*>.*</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex ScriptPattern = new Regex("<script[^>]*>(.*?)</script>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly string url;
        private readonly string body;
        private readonly Engine engine = new Engine();

        public Document(string url, string html)
        {
            this.url = url;
            Match match = BodyPattern.Match(html);
            // A page with no body tag gets its whole text, head and scripts included, wrapped as
            // the body, whereas a real engine's body holds only the parsed body content.
            body = match.Success ? match.Value : "<body>" + html + "</body>";
            // Only the text between script tags runs, so a script with a src attribute runs
            // nothing here, while a browser engine fetches that file and runs it.
            foreach (Match script in ScriptPattern.Matches(html))
            {
                try
                {
                    engine.Execute(script.Groups[1].Value);
                }
                catch (Exception)
                {
                    // As in a browser, a failing script does not stop the page or the scripts after it.
                }
            }
        }

        public string Url => url;

        public IElement Body => new Element(body);

        /// <summary>
        /// Runs script after the page's own scripts; undefined and null give null, any other
        /// result its text.
        /// </summary>
        public string InvokeScript(string script)
        {
            JsValue result = engine.Evaluate(script);
            return result.IsUndefined() || result.IsNull() ? null : result.ToString();
        }

        public IAttribute CreateAttribute(string name) => throw new NotSupportedException();
        public IElement CreateElement(string tagName) => throw new NotSupportedException();
        public IElement GetElement(int x, int y) => throw new NotSupportedException();
        public IElement GetElementById(string id) => throw new NotSupportedException();
        public IElementCollection GetElementsByTagName(string id) => throw new NotSupportedException();
        public void Write(string text) => throw new NotSupportedException();
        public IElement Active => throw new NotSupportedException();
        public string ActiveLinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IElementCollection Anchors => throw new NotSupportedException();
        public IElementCollection Applets => throw new NotSupportedException();
        public string BackColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Background { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Charset { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Cookie { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IDocumentType DocType => throw new NotSupportedException();
        public IElement DocumentElement => throw new NotSupportedException();
        public string Domain => throw new NotSupportedException();
        public string ForeColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IElementCollection Forms => throw new NotSupportedException();
        public IElementCollection Images => throw new NotSupportedException();
        public IDOMImplementation Implementation => throw new NotSupportedException();
        public string LinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IElementCollection Links => throw new NotSupportedException();
        public IStylesheetList Stylesheets => throw new NotSupportedException();
        public string Title { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string VisitedLinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IWindow Window => throw new NotSupportedException();

        public event EventHandler LoadStopped;
    }
}
