/*
 * Starts a Windows Forms main form on its own STA thread and waits for its Load event. It then
 * drives GameCommonHelper against a page from TestServer in a set order: create the hidden form,
 * show it at the URL, call page script functions, close it. After that the main form is closed
 * through Invoke, and the test checks the captured body markup, the string results of the scripts,
 * and that the hidden form was disposed.
 */
using System.Threading;
using System.Windows.Forms;
using FluorineFx.Json;
using TaldaLor.Servs;
using TaldaLor.Utils;
using Xunit;

namespace TaldaLor.Tests
{
    public class GameCommonHelperTests
    {
        /// <summary>
        /// The three script functions take no arguments, two numbers, and one string, so each way
        /// of passing arguments is covered.
        /// </summary>
        private const string Page = "<html><head><script>"
            + "function answer() { return 42; } function add(a, b) { return a + b; } function greet(name) { return 'hi ' + name; }"
            + "</script></head><body class=\"game\">game page</body></html>";

        [Fact]
        public void HiddenFormLoadsAPageAndRunsItsFunctions()
        {
            // The handler ignores the request and returns the same page every time.
            using (TestServer server = new TestServer(context => Page))
            {
                Form mainForm = new Form();
                ManualResetEvent shown = new ManualResetEvent(false);
                mainForm.Load += (sender, e) => shown.Set();
                Thread ui = new Thread(() => Application.Run(mainForm));
                // Windows Forms needs its UI thread in a single-threaded apartment, and this must
                // be set before the thread starts.
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                // Load fires once the message loop runs the form, and the test waits up to ten
                // seconds for it.
                Assert.True(shown.WaitOne(10000));
                // The main form is wrapped under the key "MainForm", and the same object is passed
                // to every helper call.
                JavaScriptObject param = ASObjectUtils.EasyJso("MainForm", mainForm);

                GameCommonHelper frm = GameCommonHelper.NewFrm(param);
                GameCommonHelper.ShowFrm(param, frm, server.Url);
                string answer = GameCommonHelper.InvokeScript(param, frm, "answer");
                // The arguments 2 and 3 give the number 5, which comes back as the string "5".
                string sum = GameCommonHelper.InvokeScript(param, frm, "add", new object[] { 2, 3 });
                string greeting = GameCommonHelper.InvokeScript(param, frm, "greet", new object[] { "bob" });
                GameCommonHelper.CloseFrm(param, frm);
                // Close must run on the UI thread. Closing the form ends Application.Run, so the
                // Join below can return.
                mainForm.Invoke((MethodInvoker)mainForm.Close);
                ui.Join(10000);

                // The doc field holds only the body element's outer markup, not the whole page.
                Assert.Equal("<body class=\"game\">game page</body>", frm.doc);
                Assert.Equal("42", answer);
                Assert.Equal("5", sum);
                Assert.Equal("hi bob", greeting);
                Assert.True(frm.IsDisposed);
            }
        }
    }
}
