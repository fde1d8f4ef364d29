using System.Windows.Forms;

namespace TaldaLor.Core
{
    public static class InvokeHandler
    {
        /// <summary>
        /// Runs action on mainForm's interface thread. From another thread the call waits until
        /// the action has run there.
        /// </summary>
        public static void Invoker(Control mainForm, MethodInvoker action)
        {
            if (mainForm.InvokeRequired)
            {
                mainForm.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
