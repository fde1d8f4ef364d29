// Part of the stand-in browser engine (see WebBrowser.cs): what a document and an element share.
using System;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public abstract class Node : INode
    {
        public INode AppendChild(INode child) => throw new NotSupportedException();
        public void AttachEventHandler(string eventName, Delegate handler) => throw new NotSupportedException();
        public void AttachEventHandler(string eventName, EventHandler handler) => throw new NotSupportedException();
        public void DetachEventHandler(string eventName, Delegate handler) => throw new NotSupportedException();
        public void DetachEventHandler(string eventName, EventHandler handler) => throw new NotSupportedException();
        public void FireEvent(string eventName) => throw new NotSupportedException();
        public INode InsertBefore(INode newChild, INode refChild) => throw new NotSupportedException();
        public INode RemoveChild(INode child) => throw new NotSupportedException();
        public INode ReplaceChild(INode newChild, INode oldChild) => throw new NotSupportedException();
        public IntPtr AccessibleObject => throw new NotSupportedException();
        public IAttributeCollection Attributes => throw new NotSupportedException();
        public INodeList ChildNodes => throw new NotSupportedException();
        public INode FirstChild => throw new NotSupportedException();
        public INode LastChild => throw new NotSupportedException();
        public string LocalName => throw new NotSupportedException();
        public INode Next => throw new NotSupportedException();
        public IDocument Owner => throw new NotSupportedException();
        public INode Parent => throw new NotSupportedException();
        public INode Previous => throw new NotSupportedException();
        public NodeType Type => throw new NotSupportedException();
        public string Value { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public event NodeEventHandler Click;
        public event NodeEventHandler DoubleClick;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseOver;
        public event NodeEventHandler MouseUp;
        public event NodeEventHandler OnBlur;
        public event NodeEventHandler OnFocus;
    }
}
