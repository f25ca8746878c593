/*
 * Base drawable block with a title, font, brush and a list of child shapes. The full constructor
 * sets up the title brush, font and an empty Items list; the parameterless one leaves them null,
 * and Offset checks Items for null. DrawChart fills the bounds and centres the title in a strip at
 * the top, DrawBounds draws a hover or normal frame, and CreatePath builds an outline with pointed
 * feet at both ends.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CYVIVO.Gantt
{
    public class ShapeBlock : ShapeBase
    {
        /// <summary>
        /// Height of the strip at the top of the block in which the title is centred.
        /// </summary>
        protected int TitleHeight = 15;

        public ShapeBlock()
        {
        }

        public ShapeBlock(int width, int height, Color backColor, Color? fontColor = null, string text = "", Font textFont = null)
        {
            // Without a font color the title is dark gray; the brush below is built from this
            // color once, so later FontColor changes do not reach TitleBrush.
            if (fontColor.HasValue)
                this.FontColor = fontColor.Value;
            else
                this.FontColor = Color.DarkGray;

            this.Items = new List<ShapeBase>();

            this.Title = text;
            // The block starts at the origin, and the Bounds setter makes that its InitLocation
            // too.
            this.Bounds = new Rectangle(new Point(0, 0), new Size(width, height));
            BackColor = backColor;
            this.TitleBrush = new SolidBrush(FontColor);

            if (textFont == null)
                this.TitleFont = new Font("Microsoft YaHei", 9);
            else
                this.TitleFont = textFont;
        }

        public Font TitleFont { get; protected set; }
        public virtual string Title { get; set; }
        public Brush TitleBrush { get; set; }

        public List<ShapeBase> Items { get; protected set; }

        public Color FontColor { get; set; }

        public override void Offset(int offsetX, int offsetY)
        {
            // Child items are shifted by the same offset, each from its own InitLocation.
            base.Offset(offsetX, offsetY);

            if (Items != null)
            {
                foreach (var item in Items)
                {
                    item.Offset(offsetX, offsetY);
                }
            }
        }

        public virtual void DrawChart(Graphics g)
        {
            g.FillRectangle(new SolidBrush(BackColor), Bounds);
            g.DrawString(Title, TitleFont, TitleBrush,
                new RectangleF(Bounds.Location, new SizeF(Bounds.Width, TitleHeight)),
                new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
        }

        /// <summary>
        /// The hover flag is ignored at this level; the block is drawn as DrawChart(g) draws it.
        /// </summary>
        public virtual void DrawChart(Graphics g, bool isMouseOver)
        {
            DrawChart(g);
        }

        protected virtual GraphicsPath CreatePath(Rectangle rect)
        {
            GraphicsPath gp = new GraphicsPath() { FillMode = FillMode.Alternate };

            // Blocks narrower than 20 pixels have no room for the two 10-pixel feet and get a
            // plain rectangle.
            if (rect.Width < 20)
            {
                gp.AddRectangle(rect);
                return gp;
            }

            // Foot depth uses the block's own Height, not rect: with Height 30 the feet reach 12
            // pixels below the 18-pixel top band.
            int bottomHeight = this.Height - 18;

            // Outline: an 18-pixel band across the top, then a triangle 10 pixels wide hanging
            // from each end with its tip 5 pixels in from that side.
            Point p1 = rect.Location;
            Point p2 = new Point(rect.Left + rect.Width, rect.Top);
            Point p3 = new Point(rect.Left + rect.Width, rect.Top + 18);
            Point p4 = new Point(rect.Left + rect.Width - 5, rect.Top + 18 + bottomHeight);
            Point p5 = new Point(rect.Left + rect.Width - 10, rect.Top + 18);
            Point p6 = new Point(rect.Left + 10, rect.Top + 18);
            Point p7 = new Point(rect.Left + 5, rect.Top + 18 + bottomHeight);
            Point p8 = new Point(rect.Left, rect.Top + 18);
            gp.AddLines(new Point[] { p1, p2, p3, p4, p5, p6, p7, p8, p1 });

            return gp;
        }

        public virtual void DrawBounds(Graphics g, bool isMouseMove = false)
        {
            Rectangle rect = new Rectangle(this.Bounds.Location, this.Bounds.Size);
            // Shrunk by one pixel on each side so the 2-pixel pen stays inside the block.
            rect.Inflate(-1, -1);
            // Hover draws a white inner frame plus a silver outer frame; otherwise a single gray
            // 2-pixel frame is drawn.
            if (isMouseMove)
            {
                g.DrawRectangle(new Pen(new SolidBrush(Color.White), 2), rect);
                g.DrawRectangle(new Pen(new SolidBrush(Color.Silver)), this.Bounds);
            }
            else
            {
                g.DrawRectangle(new Pen(new SolidBrush(Color.Gray), 2), rect);
            }
        }
    }
}
