/*
 * Gantt bar for one production task, whose lock state, progress, visibility and finished flag are
 * read from the attached ProductionTask. Alongside it is a selection collection that numbers its
 * bars. TaskPlanBlockSelection rewrites each member's SelectedIndex after every insert, remove or
 * replace, so the numbers follow list order and a lone selected block shows no number. Offset
 * keeps ContentRect in step with the block's position, and ShapeConnector reads ContentRect when
 * routing arrows.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.Gantt
{
    public class TaskPlanBlock : TaskShapeBlock
    {
        /// <summary>
        /// Dash and gap lengths for LearnCurPen, scaled by the pen width.
        /// </summary>
        protected float[] LearnCurDashVals = new float[] { 4, 3.5f, 1 };

        /// <summary>
        /// -1 means unnumbered; TaskPlanBlockSelection sets 0-based positions only while it holds
        /// two or more blocks.
        /// </summary>
        public int SelectedIndex { get; set; }=-1;

        /// <summary>
        /// Finalizer drops references to the task, tag, pen and the three callbacks.
        /// </summary>
        ~TaskPlanBlock()
        {
            TaskPlanObj = null;
            Tag = null;
            LearnCurPen = null;
            SetTaskBlockFlagImg = null;
            SetTaskBlockColor = null;
            DrawTaskPlanBlock = null;
        }

        /// <summary>
        /// The height comes from settings.GanttTaskPlanHeight, so settings must not be null.
        /// Setting IsCurrent to false also rebuilds TitleFont in regular style.
        /// </summary>
        public TaskPlanBlock(GanttSetting settings, int width, Color backColor, string text, Color? fontColor, Font textFont = null)
            : base(settings, width, settings.GanttTaskPlanHeight, backColor, text, fontColor, textFont)
        {
            IsCurrent = false;
            IndexerFont = new Font("Microsoft YaHei", 9f);
            LearnCurPen = new Pen(Settings.ColorLearnCurLine, 1f);
            LearnCurPen.DashPattern = LearnCurDashVals;
        }

        internal SetTaskPlanBlockHandle SetTaskBlockFlagImg { get; set; }
        internal SetTaskPlanBlockHandle SetTaskBlockColor { get; set; }
        public DrawTaskPlanBlockHandle DrawTaskPlanBlock { get; set; }

        protected Font IndexerFont { get; set; }

        public ProductionTask TaskPlanObj { get; set; }
        #region ShapeTaskBlock

        public override bool IsLock
        {
            // True when no task is attached, or when the task is locked and not yet shipped; a
            // shipped or unlocked task reads as unlocked. The setter does nothing without a task.
            get { bool ok = TaskPlanObj?.IsLocked ?? true ? (TaskPlanObj == null ? true : TaskPlanObj.Status != TaskPlanStatus.Shipped) : false; return ok; }
            set { if (TaskPlanObj != null) TaskPlanObj.IsLocked = value; }
        }

        public override double Progress
        {
            get
            {
                // No task gives 0. Values above 1 are clamped to 1; lower ones pass through
                // unchanged.
                var p = TaskPlanObj?.FinishedPercent ?? 0d;
                if (p > 1f) return 1f;
                return p;
            }
        }
        #endregion

        public string Annotation { get; set; }
        public Brush AnnotationBackBrush { get; set; }
        public Brush AnnotationFontBrush { get; set; }

        /// <summary>
        /// Each change creates a new Font from the current TitleFont, bold while current and
        /// regular otherwise.
        /// </summary>
        public bool IsCurrent { get => isCurrent; set { isCurrent = value; if (value) TitleFont = new Font(this.TitleFont, FontStyle.Bold); else TitleFont = new Font(this.TitleFont, FontStyle.Regular); } }
        private bool isCurrent { get; set; }

        public bool IsVisible
        {
            get
            {
                // Hidden only when the task is flagged invisible, or is shipped while settings
                // hide finished tasks. With no settings or no task, the block counts as visible.
                if (Settings != null && TaskPlanObj != null)
                {
                    if (!TaskPlanObj.IsVisible || (TaskPlanObj.Status == TaskPlanStatus.Shipped && !Settings.IsShowFinishedTask))
                        return false;
                }

                return true;
            }
          
        }

        public bool IsFinished
        {
            get
            {
                if (TaskPlanObj != null)
                {
                    // A task flagged invisible counts as finished, just like a shipped one.
                    if (!TaskPlanObj.IsVisible || TaskPlanObj.Status == TaskPlanStatus.Shipped) return true;
                }
                return false;
            }
        }


        public int Channel { get; set; }

        public Pen LearnCurPen { get; set; }

        /// <summary>
        /// ContentRect is rebuilt after the base move, so arrows and drawing use the new position.
        /// </summary>
        public override void Offset(int offsetX, int offsetY)
        {
            base.Offset(offsetX, offsetY);
            ContentRect = this.CreateContentRect();
        }

        /// <summary>
        /// Paints the annotation background over the whole rectangle, then the text one pixel to
        /// the right. rec is a copy, so the caller's rectangle is not moved.
        /// </summary>
        private void DrawString(Graphics g, string content, Rectangle rec)
        {
            g.FillRectangle(AnnotationBackBrush, rec);
            rec.Offset(1, 0);
            g.DrawString(content, IndexerFont, AnnotationFontBrush, rec);
        }

        /// <summary>
        /// After Clear, IsVisible returns true and IsLock returns true, because no task is
        /// attached.
        /// </summary>
        public void Clear()
        {
            Tag = null;
            TaskPlanObj = null;
            Settings = null;
        }

        public delegate void SetTaskPlanBlockHandle(ProductionTask taskPlanObj, TaskPlanBlock tpb);
        public delegate bool DrawTaskPlanBlockHandle(Graphics g, TaskPlanBlock taskBlock, Rectangle contentRect, bool isMouseOver = false);
    }

    public class TaskPlanBlockSelection : Collection<TaskPlanBlock>
    {
        /// <summary>
        /// Resets every held block to unnumbered before the list empties.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (TaskPlanBlock item in this)
            {
                if (item != null) item.SelectedIndex = -1;
            }

            base.ClearItems();
        }

        protected override void InsertItem(int index, TaskPlanBlock item)
        {
            base.InsertItem(index, item);
            UpdateIndex();
        }

        /// <summary>
        /// Stops without renumbering when the list is empty or its first slot is null. Example:
        /// selecting A then B sets A=0 and B=1; removing A then leaves B at -1.
        /// </summary>
        private void UpdateIndex()
        {
            if (this.Count == 0 || this[0] == null) return;
            int i;
            if (this.Count == 1)
            {
                this[0].SelectedIndex = -1;
            }
            else
            {
                for (i = 0; i < this.Count; i++)
                {
                    this[i].SelectedIndex = i;
                }
            }
        }

        protected override void RemoveItem(int index)
        {
            // A removed block drops back to unnumbered (-1). The remaining blocks are renumbered.
            TaskPlanBlock removed = this[index];
            base.RemoveItem(index);
            if (removed != null) removed.SelectedIndex = -1;
            UpdateIndex();
        }
        protected override void SetItem(int index, TaskPlanBlock item)
        {
            TaskPlanBlock replaced = this[index];
            base.SetItem(index, item);
            // The outgoing block is reset, unless the same block is put back in its slot.
            if (replaced != null && replaced != item) replaced.SelectedIndex = -1;
            UpdateIndex();
        }
    }
}
