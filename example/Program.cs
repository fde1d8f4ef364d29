using System;
using System.Threading;
using System.Windows.Forms;
using FluorineFx.Json;
using TaldaLor.Servs;
using TaldaLor.Utils;

namespace TaldaLor.Example
{
    /// <summary>
    /// Fetches a page with CommonHttpHandler and prints it with its cookies, then loads it in
    /// GameCommonHelper's hidden form and prints its body and the result of one of its functions.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: TaldaLor.Example.exe URL FUNCTION");
                return 2;
            }
            string url = args[0];
            string function = args[1];

            CommonHttpHandler handler = new CommonHttpHandler();
            Console.WriteLine(handler.GetUrl(url));
            Console.WriteLine(CookieUtils.ToString(handler.cookieContainer));

            Form mainForm = new Form();
            mainForm.Load += (sender, e) => new Thread(() => Drive(mainForm, url, function)).Start();
            Application.Run(mainForm);
            return 0;
        }

        /// <summary>
        /// Runs on its own thread, as a caller does, with the main form under "MainForm".
        /// </summary>
        private static void Drive(Form mainForm, string url, string function)
        {
            JavaScriptObject param = ASObjectUtils.EasyJso("MainForm", mainForm);
            GameCommonHelper frm = GameCommonHelper.NewFrm(param);
            GameCommonHelper.ShowFrm(param, frm, url);
            Console.WriteLine(frm.doc);
            Console.WriteLine(GameCommonHelper.InvokeScript(param, frm, function));
            GameCommonHelper.CloseFrm(param, frm);
            mainForm.Invoke((MethodInvoker)mainForm.Close);
        }
    }
}
