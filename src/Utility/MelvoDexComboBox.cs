/*
 * A ComboBox that, each time its list opens, widens the drop-down to fit its longest item text.
 */
namespace MelvoDex.Utility
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class MelvoDexComboBox : ComboBox
    {
        public MelvoDexComboBox()
        {
        }

        /// <summary>
        /// Width never drops below the control's own width. The scrollbar width is added when the
        /// list scrolls: with a control width of 120, widest text measuring 150.7 pixels, more
        /// items than MaxDropDownItems and a 17-pixel scrollbar, the result is 150 + 17 = 167.
        /// </summary>
        private void AdjustDropDownWidth()
        {
            using (Graphics graphics = CreateGraphics())
            {
                int width = this.Width;
                Font font = this.Font;
                int num2 = (Items.Count > MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;
                foreach (object obj2 in Items)
                {
                    if (obj2 != null)
                    {
                        SizeF ef = graphics.MeasureString(obj2.ToString().Trim(), font);
                        int num3 = ((int)ef.Width) + num2;
                        if (width < num3)
                        {
                            width = num3;
                        }
                    }
                }
                base.DropDownWidth = width;
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            this.AdjustDropDownWidth();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.ResumeLayout(false);
        }
    }
}
