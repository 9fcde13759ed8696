using System.Windows.Forms;

namespace TSScan_Server
{
    /// <summary>
    /// A message box shown above all windows: its owner is a hidden topmost form.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            using (Form owner = new Form())
            {
                owner.TopMost = true;
                owner.ShowInTaskbar = false;
                return MessageBox.Show(owner, text, caption, buttons);
            }
        }
    }
}
