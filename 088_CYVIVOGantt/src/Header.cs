/*
 * Draws the corner header cell of the Gantt grid: a gray-bordered box split by a diagonal, with
 * one localized label below-left of the diagonal and another above-right. While the inherited
 * stretch behaviour raises extrude events, the header resizes its parent by the same amount, and
 * when the stretch ends it keeps the parent at least 2 pixels wide.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CYVIVO.Gantt
{
    public sealed class Header : StretchPanel
    {
        public Header()
        {
            this.Font = new Font(this.Font.FontFamily, 14f, FontStyle.Bold);
            this.BackgroundImageLayout = ImageLayout.Center;
            this.Extrudeing += Header_Extrudeing;
            this.ExtrudeComplete += Header_ExtrudeComplete;
        }

        private void Header_ExtrudeComplete(Panel pl, int effectValue)
        {
            if (this.Parent.Width < 2)
            {
                this.Parent.Width = 2;
            }
        }

        private void Header_Extrudeing(Panel pl, int effectValue)
        {
            // Each extrude step adds effectValue to the parent's width, and Refresh repaints the
            // parent at once instead of waiting for the next paint cycle.
            this.Parent.Width += effectValue;
            this.Parent.Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            Rectangle rect = new Rectangle(0, 0,
                this.Width - 1, this.Height - 1);

            Pen pen = new Pen(new SolidBrush(Color.Gray));

            e.Graphics.DrawRectangle(pen, rect);

            this.Font = new Font(this.Font.FontFamily, 9, System.Drawing.FontStyle.Bold);
            e.Graphics.DrawLine(pen, new Point(0, 0), new Point(this.Width, this.Height));

            // The left label box starts 15 px down and the right one stops 10 px above the bottom,
            // so each text sits on its own side of the diagonal.
            e.Graphics.DrawString(System.StringExtension.L10N("资源"), this.Font,new SolidBrush(Color.Black),
                new Rectangle(0, 15, this.Width / 2, this.Height - 15),format);

            e.Graphics.DrawString(System.StringExtension.L10N("日历"), this.Font, new SolidBrush(Color.Black),
            new Rectangle(this.Width / 2, 0, this.Width / 2, this.Height - 10), format);
        }



        public string Text { get; set; }
    }
}
