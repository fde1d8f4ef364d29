/*
 * Hosts a WebBrowser inside an invisible form, loads a given url, keeps the page body's HTML once
 * loading completes, and lets callers run named script functions on that page. The static helpers
 * read a "MainForm" entry from a JavaScriptObject and run each step through InvokeHandler.Invoker
 * with that form. Expected order: NewFrm, then ShowFrm with a url, then InvokeScript calls, then
 * CloseFrm. Each static helper catches every exception, so failures return null or simply do
 * nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using TaldaLor.Core;
using FluorineFx.Json;
using TaldaLor.Utils;
using System.Threading;
using System.Drawing;

namespace TaldaLor.Servs
{

    [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    [ComVisible(true)]
    public class GameCommonHelper : Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Read only in Load, which fires on the first Show, so ShowFrm assigns it before showing
        /// the form.
        /// </summary>
        public string url;

        /// <summary>
        /// Stays null until a navigation completes, and ShowFrm treats a non-empty value as the
        /// sign that the page is ready.
        /// </summary>
        public string doc;

        public WebBrowser webBrowser1 = new WebBrowser();

        public GameCommonHelper()
        {
            this.InitializeComponent();
            this.Controls.Add(webBrowser1);
            webBrowser1.ScriptErrorsSuppressed = true;
            // The page comes from a caller-supplied remote url, so its script gets no object of
            // this program through window.external.
            webBrowser1.ObjectForScripting = null;
            webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
            // This static setting turns off the cross-thread check for every control in the
            // process, not only this form.
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        void GameCommonHelper_Load(object sender, EventArgs e)
        {
            try
            {
                // A null or malformed url makes the Uri constructor throw, so nothing loads and
                // doc stays null.
                webBrowser1.Url = new Uri(url);
            }
            catch (Exception exc)
            {
            }
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // DocumentCompleted can fire more than once per page, for example for frames, so
                // doc holds the body from the latest event.
                doc = webBrowser1.Document.Body.OuterHtml;
            }
            catch (Exception exc)
            {
            }
        }

        public string InvokeScript(string scriptName)
        {
            // Convert.ToString returns an empty string, not null, when the script returns nothing.
            return Convert.ToString(webBrowser1.Document.InvokeScript(scriptName));
        }

        public string InvokeScript(string scriptName, object[] args)
        {
            return Convert.ToString(webBrowser1.Document.InvokeScript(scriptName, args));
        }

        
        #region Static methods

        public static GameCommonHelper NewFrm(JavaScriptObject param)
        {
            GameCommonHelper frm = null;
            try
            {
                Form mainForm = ASObjectUtils.Get<Form>(param, "MainForm");
                InvokeHandler.Invoker(mainForm, () =>
                {
                    frm = new GameCommonHelper();
                });
            }
            catch (Exception exc)
            {
            }
            // Null if the MainForm lookup or the construction throws.
            return frm;
        }

        public static void ShowFrm(JavaScriptObject param, GameCommonHelper frm)
        {
            ShowFrm(param, frm, null);
        }

        public static void ShowFrm(JavaScriptObject param, GameCommonHelper frm, string url)
        {
            try
            {
                // A null or empty url keeps whatever url the form already had.
                if (!string.IsNullOrEmpty(url))
                {
                    frm.url = url;
                }
                Form mainForm = ASObjectUtils.Get<Form>(param, "MainForm");
                InvokeHandler.Invoker(mainForm, frm.Show);
                // Waits at most 10 × 500 ms, about 5 seconds, and stops early once doc is filled;
                // the method returns the same way whether or not the page loaded.
                for (int i = 0; i < 10; i++)
                {
                    Thread.Sleep(500);
                    if (!string.IsNullOrEmpty(frm.doc))
                    {
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
            }
        }

        public static string InvokeScript(JavaScriptObject param, GameCommonHelper frm, string scriptName)
        {
            string res = null;
            try
            {
                Form mainForm = ASObjectUtils.Get<Form>(param, "MainForm");
                InvokeHandler.Invoker(mainForm, () =>
                {
                    res = frm.InvokeScript(scriptName);
                });
            }
            catch (Exception exc)
            {
            }
            // Null if the lookup or the script call threw; an empty result from a script comes
            // back as an empty string.
            return res;
        }

        public static string InvokeScript(JavaScriptObject param, GameCommonHelper frm, string scriptName, object[] args)
        {
            string res = null;
            try
            {
                Form mainForm = ASObjectUtils.Get<Form>(param, "MainForm");
                InvokeHandler.Invoker(mainForm, () =>
                {
                    res = frm.InvokeScript(scriptName, args);
                });
            }
            catch (Exception exc)
            {
            }
            return res;
        }

        public static void CloseFrm(JavaScriptObject param, GameCommonHelper frm)
        {
            try
            {
                Form mainForm = ASObjectUtils.Get<Form>(param, "MainForm");
                InvokeHandler.Invoker(mainForm, () =>
                {
                    // A null form is ignored instead of throwing inside the invoked action.
                    if (frm != null)
                    {
                        frm.Close();
                    }
                });
            }
            catch (Exception exc)
            {
            }
        }
        #endregion

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Zero size, no border, zero opacity, minimized and kept out of the taskbar, so the window
        /// is never seen; this is also where Load gets wired up.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GameCommonHelper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(0, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GameCommonHelper";
            this.Opacity = 0D;
            this.ShowInTaskbar = false;
            this.Text = "GameCommonHelper";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.GameCommonHelper_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
