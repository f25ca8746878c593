/*
 * A header cell that draws bold centred text inside a silver border and resizes its parent while
 * it is dragged. Each drag step adds the drag amount to the parent's width, and the parent is held
 * to at least 2 pixels when the drag ends. On every resize it lays the blocks of each liner in
 * LstLiner side by side across its width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CYVIVO.Gantt
{
    public sealed class TableHeader : StretchPanel
    {
        public TableHeader()
        {
            Font = new Font(Font.FontFamily, 14, FontStyle.Bold);
            BackgroundImageLayout = ImageLayout.Center;
            Extrudeing += new ExtrudeHandle(Header_Extrudeing);
            ExtrudeComplete += new ExtrudeHandle(Header_ExtrudeComplete);
        }

        private void Header_ExtrudeComplete(Panel pl, int effectValue)
        {
            // Keeps the parent visible: a drag that leaves it 0 wide resets it to 2.
            if (Parent.Width < 2)
            {
                Parent.Width = 2;
            }
        }

        private void Header_Extrudeing(Panel pl, int effectValue)
        {
            // The step value is added as is, so a negative value narrows the parent.
            Parent.Width += effectValue;
            Parent.Refresh();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            SelfAdaption();
        }

        public string Text { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            // One pixel less in each direction keeps the right and bottom border lines inside the
            // control.
            Rectangle rec = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            Pen pen = new Pen(new SolidBrush(Color.Silver));
            e.Graphics.DrawRectangle(pen, rec);
            // Each paint sets the font to 9 point, replacing the 14 point set in the constructor.
            Font = new Font(Font.FontFamily, 9, FontStyle.Bold);
            e.Graphics.DrawString(Text, Font, new SolidBrush(ForeColor), rec, sf);
        }

        public void SelfAdaption()
        {
            if (LstLiner != null && LstLiner.Count != 0)
            {
                foreach (ChartLiner item in LstLiner)
                {
                    int cnt = item.LstBlock.Count;
                    // Integer division: a width of 100 with 3 blocks gives 33 each and leaves 1
                    // pixel unused.
                    int width = Width / cnt;
                    List<ShapeBlock> lstblock = new List<ShapeBlock>();
                    for (int i = 0; i < cnt; i++)
                    {
                        item.LstBlock[i].SetWidth(width);
                        // Blocks go left to right at multiples of the block width and keep the
                        // liner's starting Y.
                        item.LstBlock[i].MoveTo(new Point(i * width, item.InitLocation.Y));
                        lstblock.Add(item.LstBlock[i]);
                    }
                    item.SetWidth(Width);
                }
            }
        }
    }
}
