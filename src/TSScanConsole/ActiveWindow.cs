using System;
using System.Threading;
using System.Windows.Forms;

namespace TSScanRDP
{
    /// <summary>
    /// Reports the window of this process that becomes active. A background thread polls the open
    /// forms with the WinForms API, since the Win32 window API is not there under Mono; being a
    /// background thread, it does not keep the process alive.
    /// </summary>
    public class ActiveWindow
    {
        public delegate void ActiveWindowChangedHandler(object sender, string windowHeader, IntPtr hwnd);
        public event ActiveWindowChangedHandler ActiveWindowChanged;

        public ActiveWindow()
        {
            Thread thread = new Thread(Watch);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Watch()
        {
            IntPtr last = IntPtr.Zero;
            while (true)
            {
                Thread.Sleep(200);
                try
                {
                    // Nothing is asked of the display before this process opens a form.
                    Form active = null;
                    if (Application.OpenForms.Count > 0)
                    {
                        active = Form.ActiveForm;
                        // Without a window manager (as under Xvfb) no form gets activated; the
                        // form that holds the focus, a message box too, is the active one then.
                        if (active == null)
                        {
                            foreach (Form form in Application.OpenForms)
                            {
                                if (form.ContainsFocus)
                                    active = form;
                            }
                        }
                    }
                    // The event fires once per change, with the caption and handle; a form that
                    // becomes active again after another fires again.
                    IntPtr hwnd = active == null ? IntPtr.Zero : active.Handle;
                    ActiveWindowChangedHandler handler = ActiveWindowChanged;
                    if (hwnd != last && hwnd != IntPtr.Zero && handler != null)
                        handler(this, active.Text, hwnd);
                    last = hwnd;
                }
                catch (Exception)
                {
                    // The forms may change while they are read; the next round reads them again.
                }
            }
        }
    }

    public static class WindowMonitorUtil
    {
        /// <summary>
        /// Makes the form behind hwnd topmost, on the form's own thread. Handles that are not
        /// forms of this process are left alone.
        /// </summary>
        public static void TopMostForm(IntPtr hwnd)
        {
            Form form = Control.FromHandle(hwnd) as Form;
            if (form == null)
                return;
            if (form.InvokeRequired)
                form.BeginInvoke(new MethodInvoker(delegate { form.TopMost = true; }));
            else
                form.TopMost = true;
        }
    }
}
