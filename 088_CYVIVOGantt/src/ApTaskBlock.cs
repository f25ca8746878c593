/*
 * Draws one task bar on a Gantt row, adding a border colour, state flags and an optional drawing
 * hook to ShapeBlock. DrawChart calls DrawTaskBlockBefore first and falls back to the base drawing
 * only when no hook is set or the hook returns false. IsCurrent switches the title font between
 * bold and regular.
 */
using System.Drawing;

namespace CYVIVO.Gantt {

    public class ApTaskBlock : ShapeBlock {

        /// <summary>
        /// The handler receives the graphics surface, the block's Tag and the block itself;
        /// returning true means it has drawn the block and the default drawing is skipped.
        /// </summary>
        public delegate bool DrawTaskBlockBeforeHandle(Graphics g, object taskObj, ApTaskBlock tpb);

        public delegate bool DrawTaskPlanBlockHandle(
            Graphics g, TaskPlanBlock taskBlock,
            Rectangle contentRect, bool isMouseOver = false);

        protected Color BorderColor { get; set; } = Color.Gray;

        public ApTaskBlock(int width, int height, Color backColor, Color? borderColor
            , string text, Color? fontColor, Font textFont = null) :
            base(width, height, backColor, fontColor, text, textFont) {
            this.IsCurrent = false;
            // This runs after IsCurrent is set, so it replaces the font that setter derived and a
            // new block starts with a regular 9-point title.
            TitleFont = new Font("宋体", 9f);
            // A null borderColor falls back to Silver, not the property's Gray default.
            this.BorderColor = borderColor.HasValue ? borderColor.Value : Color.Silver;
        }

        public DrawTaskBlockBeforeHandle DrawTaskBlockBefore { get; set; }

        internal DrawTaskPlanBlockHandle DrawTaskPlanBlock { get; set; }

        public Image FlagImg { get; set; }

        public object Tag { get; set; }

        public bool IsLock { get; set; }

        public bool IsReadonly { get; set; }

        public Brush AnnotationFontBrush { get; set; }

        /// <summary>
        /// 记录是否是当前任务
        /// </summary>
        private bool isCurrent;

        /// <summary>
        /// 记录是否是当前任务
        /// </summary>
        public bool IsCurrent {
            get => this.isCurrent;
            set {
                // The new font is built from the current TitleFont, so family and size are kept
                // and only bold or regular changes.
                this.isCurrent = value;
                if (value)
                    this.TitleFont = new Font(this.TitleFont, FontStyle.Bold);
                else
                    this.TitleFont = new Font(this.TitleFont, FontStyle.Regular);
            }
        }

        public override void DrawChart(Graphics g) {
            if (DrawTaskBlockBefore != null) {
                if (DrawTaskBlockBefore(g, this.Tag, this) == true) {
                    return;
                }
            }
            base.DrawChart(g);
        }

        public override void Clear() {
            base.Clear();
        }
    }
}
