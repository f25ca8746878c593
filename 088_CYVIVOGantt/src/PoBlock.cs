/*
 * Draws a read-only group bar on the Gantt chart and keeps the step blocks that belong to it. A
 * narrow bar is drawn as a plain rectangle. A wider one is drawn as a band with short pointed legs
 * at both ends. An optional lock icon is drawn on its left and an optional flag image on its
 * right. AddChild links each PoTechBlock back to this block.
 */
using CYVIVO.APS.Common.AdvancePlans;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 流程卡区域
    /// </summary>
    public class PoBlock : ApTaskBlock
    {
        /// <summary>
        /// Holds the child step blocks. Fill it only through AddChild, so that each child gets its
        /// ParentBlock set.
        /// </summary>
        public List<PoTechBlock> Childs { get;private set; } = new List<PoTechBlock>();

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="backColor"></param>
        /// <param name="borderColor"></param>
        /// <param name="text"></param>
        /// <param name="fontColor"></param>
        /// <param name="textFont"></param>
        public PoBlock(int width, int height, System.Drawing.Color backColor, Color? borderColor, string text, Color? fontColor, System.Drawing.Font textFont = null) : base(width, height, backColor, borderColor, text, fontColor, textFont)
        {
            IsReadonly = true;
        }

        /// <summary>
        /// isMouseOver is ignored, so the bar looks the same with or without hover.
        /// </summary>
        public override void DrawChart(Graphics g, bool isMouseOver)
        {
            DrawChart(g);
            DrawString(g, Title, Bounds);
        }

        public override void DrawChart(Graphics g)
        {
            if (DrawTaskBlockBefore != null && DrawTaskBlockBefore(g, Tag, this) == true) return;//绘画之前的回调方法(如果返回true 则不走下面的逻辑)

            GraphicsPath path = CreatePath(Bounds);
            g.FillPath(new SolidBrush(BackColor), path);
            g.DrawPath(new Pen(BorderColor), path);
 
            //如果锁定 会有图片角标显示
            if (IsLock)
            {
                var img = ResourceImage.ImgLock;
                // The lock icon sits 5 px left of the bar, centred vertically on it.
                g.DrawImage(img, new Rectangle(Bounds.X - img.Width - 5, Bounds.Y + (Bounds.Height - img.Height) / 2, img.Width, img.Height));
            }

            if (this.FlagImg != null)
            {
                // The flag image sits 2 px right of the bar, centred vertically on it.
                var flagX = Bounds.Right + 2;
                var flagY = Bounds.Y + (Bounds.Height - FlagImg.Height) / 2;

                var rec = new Rectangle(flagX, flagY, FlagImg.Width, FlagImg.Height);
                g.DrawImage(this.FlagImg, rec);
            }
        }

        private void DrawString(Graphics g, string content, Rectangle rec)
        {
            rec.Offset(1, 0);
        }

        public void AddChild(PoTechBlock techBlock)
        {
            Childs.Add(techBlock);
            techBlock.ParentBlock = this;
        }

        protected override GraphicsPath CreatePath(Rectangle rect)
        {
            GraphicsPath path = new GraphicsPath();
            //求底层矩形路径
            int height = 0;

            // Bars under 20 px wide have no room for the two 6 px legs, so they are drawn as plain
            // rectangles.
            if (rect.Width < 20)//宽度小于20 为 长方形
            {
                path.AddRectangle(rect);
                return path;
            }
            else
            {
                // The split uses the block's Height property, not rect.Height. With Height 20 the
                // top band is 14 px and the legs are 6 px.
                height = (int)(Height * 0.7);//上层高度
                int height1 = Height - height;//下层高度

                //矩形绘画点
                var p1 = rect.Location;
                // The points run clockwise: across the top, down the right edge to the
                // bottom-right tip, back up 6 px inward, across to 6 px from the left, down to the
                // bottom-left tip and up again. This forms two triangular legs below the band.
                var p2 = new Point(rect.Left + rect.Width, rect.Top);
                var p3 = new Point(rect.Left + rect.Width, rect.Top + height);
                var p4 = new Point(rect.Left + rect.Width, rect.Top + height + height1);
                var p5 = new Point(rect.Left + rect.Width - 6, rect.Top + height);
                var p6 = new Point(rect.Left + 6, rect.Top + height);
                var p7 = new Point(rect.Left, rect.Top + height + height1);
                var p8 = new Point(rect.Left, rect.Top + height);
                //加一个重复的点 保证封闭
                path.AddLines(new Point[9] { p1, p2, p3, p4, p5, p6, p7, p8, p1 });
                return path;
            }
        }

        /// <summary>
        /// This hides the base Clear rather than overriding it, so a call through an ApTaskBlock
        /// reference skips it. After it runs, Childs is null and AddChild must not be called again.
        /// </summary>
        public new void Clear()
        {
            Childs = null;
            base.Clear();
        }
    }
}
