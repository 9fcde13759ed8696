// Stand-in for the TWUIFramework library's controls: a combo box that draws its own items, a track
// bar with MinValue/MaxValue/Value and a Style, a check box with Value and a button with
// ConfirmButtonStyle.
using System;
using System.Windows.Forms;
using TWUIFramework.Styles;

namespace TWUIFramework.Controls
{
    public class TwComboBox : ComboBox
    {
        /// <summary>
        /// Draws the item's text, since the dialogs set an owner-drawn mode.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    public class TwTrackBar : TrackBar
    {
        public TwTrackBar()
        {
            AutoSize = false;
            TickStyle = TickStyle.None;
        }

        public int MinValue
        {
            get { return Minimum; }
            set { Minimum = value; }
        }

        public int MaxValue
        {
            get { return Maximum; }
            set { Maximum = value; }
        }

        /// <summary>
        /// A value outside MinValue..MaxValue is moved to the nearest end.
        /// </summary>
        public new int Value
        {
            get { return base.Value; }
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }

        public TwDefaultStyle Style { get; set; }
    }

    public class TwCheckBox : CheckBox
    {
        public bool Value
        {
            get { return Checked; }
            set { Checked = value; }
        }
    }

    public class TwButton : Button
    {
        public bool ConfirmButtonStyle { get; set; }
    }
}
