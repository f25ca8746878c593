/*
 * Draws a text label cell: the back colour fills the bounds, the title is centred both ways inside
 * them and a silver border is drawn last over the edge.
 */
using System.Drawing;
using CYVIVO.APS.Common.Schedulings;


namespace CYVIVO.Gantt
{
    /// <summary>
    /// 标签区块。
    /// </summary>
    public class LabelBlock : ShapeBlock
    {
        public LabelBlock(int width, int height, Color backColor,string labelText,Font textFont=null):base(width,height,backColor,null,labelText,textFont)
        {

        }

        public override void DrawChart(Graphics g)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            if (TitleFont==null)
                TitleFont = new Font("宋体", 8);
            g.FillRectangle(new SolidBrush(BackColor), Bounds);
            // The text area starts 4 pixels below the top and is 4 pixels shorter, so the centred
            // text sits slightly lower than the cell's true centre.
            g.DrawString(Title, TitleFont, new SolidBrush(Color.Black), new RectangleF(new PointF(Bounds.X,Bounds.Y+4), new Size(Bounds.Width, Bounds.Height-4)), format);
            g.DrawRectangle(new Pen(new SolidBrush(Color.Silver)),Bounds);
        }
    }
}
