// Stand-in for the TWUIFramework library's forms: TwForm, a Form whose ContainterForm panel fills it
// and holds the dialog's controls, and TwMessageBox, a plain message box.
using System.Windows.Forms;
using TwLanguage;

namespace TWUIFramework.Forms
{
    public class TwForm : Form
    {
        public TwForm()
        {
            ContainterForm = new Panel();
            ContainterForm.Dock = DockStyle.Fill;
            Controls.Add(ContainterForm);
        }

        public Panel ContainterForm { get; private set; }

        public TwLanguageComponent LanguageComponent { get; set; }
    }

    public static class TwMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
