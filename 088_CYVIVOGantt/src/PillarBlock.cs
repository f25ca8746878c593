/*
 * Draws a day's load pillar as a stack of coloured segments. A PillarBlock is built from a Pillar
 * and wraps each of its items in a PillarItemBlock that it parents to itself. The segments get
 * their real place and size only when PillarBlock.DrawChart lays them out from top to bottom, each
 * height set by the item's share of the pillar total. Each segment takes its fill from the item's
 * type, or from its lock state when locking is enabled, using colours held in the item's Settings.
 */
using CYVIVO.APS.Common.AdvancePlans;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 柱子项区域(负荷为单位)
    /// </summary>
    public class PillarItemBlock : ShapeBase
    {
        public PillarItemBlock(int width, int height, Point p, string toolTipStr = "") : base(width, height, p)
        {
           
        }

        /// <summary>
        /// 显示的提示信息
        /// </summary>
        public string ToolTipStr
        {
            get
            {
                // Returns an empty string, never null, when no data is bound or its text is empty,
                // so callers can show it without a null check.
                if (Data == null || string.IsNullOrEmpty(Data.ToolTipStr)) { return string.Empty; }
                return Data.ToolTipStr;
            }
        }

        /// <summary>
        /// 绑定的数据
        /// </summary>
        public PillarItem Data { get; set; }

        /// <summary>
        /// 绘画
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="isMouseOver"></param>
        public virtual void DrawChart(Graphics graphics,bool isMouseOver = false)
        {
            if (graphics == null)
            {
                return;
            }

            // On hover the fill is a horizontal gradient. SetSigmaBellShape(0.5f) puts pure
            // BackColor at the centre and fades to WhiteSmoke towards both edges.
            if (isMouseOver)
            {
                var rectangle = Bounds;
                var color = Color.WhiteSmoke;
                var backColor = BackColor;
                var linearGradientBrush = new LinearGradientBrush(rectangle, color, backColor, LinearGradientMode.Horizontal);
                linearGradientBrush.SetSigmaBellShape(0.5f);
                graphics.FillRectangle(linearGradientBrush, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
            }
            else
                graphics.FillRectangle(new SolidBrush(BackColor), Bounds);
            // The silver border is drawn after the fill in both cases, so it stays visible over
            // it.
            graphics.DrawRectangle(new Pen(new SolidBrush(Color.Silver)), Bounds);
        }

        /// <summary>
        /// 柱子项的背景色
        /// </summary>
        public Color BackColor
        {
            get
            {
                if (Data == null || Data.Settings== null) return Color.AliceBlue;

                // When locking is enabled, every load item (any type but the three capacity types)
                // is coloured by its lock state alone and never reaches the switch below. Capacity
                // items always fall through to the switch.
                if(Data.Settings.InLocked&&Data.ItemType!= PillarItemType.产能 && Data.ItemType != PillarItemType.产能加班 && Data.ItemType != PillarItemType.产能其他)//如果允许锁定
                {
                    if (Data.IsLocked)
                        return Data.Settings.ColorLoadingLocked;
                    else
                        return Data.Settings.ColorLoadingUnLocked;
                }

                // AliceBlue is the fallback for types the switch does not list, matching the
                // colour used for missing data or settings above.
                var color = Color.AliceBlue;

                switch (Data.ItemType)
                {
                    case PillarItemType.产能:
                        color = Data.Settings.ColorCapacity;
                        break;
                    case PillarItemType.产能加班:
                        color = Data.Settings.ColorCapacityOT;
                        break;
                    case PillarItemType.产能其他:
                        color = Data.Settings.ColorCapacityOutMade;
                        break;
                    case PillarItemType.负荷审核:
                        color = Data.Settings.ColorLoadingReview;
                        break;
                    case PillarItemType.负荷未审核:
                        color = Data.Settings.ColorLoadingUnReview;
                        break;
                    case PillarItemType.负荷未安排:
                        color = Data.Settings.ColorLoadingUnArrange;
                        break;
                    case PillarItemType.负荷已安排:
                        color = Data.Settings.ColorLoadingArrange;
                        break;
                    case PillarItemType.负荷延期:
                        color = Data.Settings.ColorDelayLoadingArrange;
                        break;
                    case PillarItemType.负荷开工:
                        color = Data.Settings.ColorLoadingReal;
                        break;
                    case PillarItemType.负荷未开工:
                        color = Data.Settings.ColorLoadingUnReal;
                        break;
                    case PillarItemType.负荷其它:
                        color = Data.Settings.ColorLoadingOutMade;
                        break;
                    default:
                        break;
                }

                return color;
            }
        }
    }

    /// <summary>
    /// 柱子区域(天为单位)
    /// </summary>
    public class PillarBlock : ShapeBase
    {
        public List<PillarItemBlock> Items { get; set; } = new List<PillarItemBlock>();
        public PillarBlock(int width, int height, Point p, Pillar data):base(width,height,p)
        {
            foreach (var item in data.Items)
            {
                // Children start as 1x1 at the pillar's corner. Their real position and size are
                // assigned on every DrawChart call.
                var pillarItemBlock = new PillarItemBlock(1, 1, Bounds.Location, "");
                pillarItemBlock.Data = item;
                AddItem(pillarItemBlock);
            }
            Data = data;
        }

        /// <summary>
        /// 绑定的数据
        /// </summary>
        public Pillar Data { get; set; }

        /// <summary>
        /// Adds the block and sets its Parent back-reference, so items should be added here rather
        /// than straight to Items.
        /// </summary>
        public void AddItem(PillarItemBlock block)
        {
            Items.Add(block);
            block.Parent = this;
        }

        public virtual void DrawChart(Graphics g)
        {
            if (g == null)
            {
                return;
            }

            var X = this.Bounds.X;
            int Y = this.Bounds.Y;

            double perValue = Data.TotalValue;//单位值永久高度

            foreach (var item in Items)
            {
                //柱子矩形
                int x = X;

                // Each segment's height is its share of the pillar total, truncated to whole
                // pixels. With Bounds.Height 100 and values 3, 3 and 4 out of 10, the heights are
                // 30, 30 and 40.
                int height = (int)(item.Data.TotalValue / perValue * this.Bounds.Height);

                // Segments under one pixel are skipped and do not advance Y, so the segments after
                // them close up.
                if (height < 1) continue;

                if (item == Items.Last())//最后一块
                {
                    // The last segment is stretched to Bounds.Bottom - Y, which absorbs the pixels
                    // lost to truncation. Three equal values in a height of 100 give 33 and 33,
                    // and the last becomes 100 - 66 = 34. If the last item was skipped above, no
                    // stretch happens.
                    if (height < this.Bounds.Bottom)
                    {
                        height = height + (this.Bounds.Bottom - Y - height);
                    }
                }

                item.MoveTo(new Point(x, Y));
                item.SetSize(new Size(this.Bounds.Width, height));
                // Segments are drawn without the hover effect here.
                item.DrawChart(g);

                Y = Y + height;
            }

            // The outline is drawn last, over the segments.
            g.DrawRectangle(new Pen(Color.Silver), this.Bounds);
        }

        public override void Clear()
        {
            // Only the segment list is dropped; Data stays bound.
            Items.Clear();
        }
    }
}
