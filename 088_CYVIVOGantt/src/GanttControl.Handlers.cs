/*
 * Event handling and layout part of GanttControl. A click on the scheduling canvas is routed to
 * one of four events according to where in the block it lands, and the clicked block is stored in
 * ClickTaskBlock. A change of current block updates IsCurrent flags, the canvas deadline list and
 * the calendar range before the public event and the redraw. ResetProductLineBound stacks
 * overlapping tasks into channels on one line. Annotation text is built from the properties
 * PropertyInfoDic marks as 批注, filled from the style settings on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 甘特图：任务块的点击、当前任务块的切换、并行生产线的排布，以及任务块的标题与批注取值
    /// </summary>
    public partial class GanttControl
    {
        /// <summary>
        /// 点击任务块：按点中的位置通知警报标、前方框、后方框或任务本身的点击
        /// </summary>
        private void SchedulingCanvas_OnTaskBlockClick(TaskPlanBlock pb, MouseEventArgs e)
        {
            // Stored before dispatch, whatever region was hit.
            ClickTaskBlock = pb;
            var task = pb.TaskPlanObj;
            // Tested in this order, so where regions overlap the alert flag wins over the front
            // box, the front box over the after box, and anything else counts as a click on the
            // task; the flag is tested only when an image is set.
            if (pb.FlagImg != null && pb.FlagImgRectangle.Contains(e.Location))
                OnTaskAlertClick?.Invoke(task);
            else if (pb.FrontRect.Contains(e.Location))
                OnTaskPlanFrontRectClick?.Invoke(task);
            else if (pb.AfterRect.Contains(e.Location))
                OnTaskPlanAfterRectClick?.Invoke(task);
            else
                OnTaskPlanClick?.Invoke(task);
        }

        /// <summary>
        /// 当前任务块变了：标出当前块，画出它的承诺交期，在日历上显示它的时间区间
        /// </summary>
        private void SchedulingCanvas_OnCurrentTaskBlockChanged(TaskPlanBlock oldBlock, TaskPlanBlock newBlock)
        {
            // The old block is cleared before the new one is set, so reselecting the same block
            // leaves it current.
            if (oldBlock != null) oldBlock.IsCurrent = false;
            if (newBlock != null) newBlock.IsCurrent = true;
            // A null new block or task clears the deadline lines.
            schedulingCanvas.LstDeadLine = newBlock?.TaskPlanObj?.LstPromiseDelivery;
            RefreshCalendarCurrentRange();
            OnCurrentTaskPlankChanged?.Invoke(oldBlock?.TaskPlanObj, newBlock?.TaskPlanObj);
            // The canvas is redrawn last so it shows the new flags and deadlines.
            schedulingCanvas.Refresh();
        }

        /// <summary>
        /// 可并行的生产线：时间重叠的任务分到不同的通道，各通道平分生产线的高度
        /// </summary>
        private void ResetProductLineBound(ProductionLiner tpl)
        {
            // Blocks without a task are skipped; sorting by start lets each block reuse the first
            // channel already free.
            var blocks = tpl.LstTaskBlock.Where(b => b.TaskPlanObj != null).OrderBy(b => b.TaskPlanObj.StartTime).ToList();
            var channelEnds = new List<DateTime>();
            foreach (var b in blocks)
            {
                // Reuses the first channel whose last task ends at or before this start: A 8–38, B
                // 16–64, C 44–70 puts A in 0, B in 1, and C back in 0.
                var channel = channelEnds.FindIndex(end => end <= b.TaskPlanObj.StartTime);
                if (channel < 0)
                {
                    channelEnds.Add(b.TaskPlanObj.EndTime);
                    channel = channelEnds.Count - 1;
                }
                else
                    channelEnds[channel] = b.TaskPlanObj.EndTime;
                b.Channel = channel;
            }

            // A 4-pixel margin is kept above and below; a 60-pixel line with 2 channels gives (60
            // − 8) / 2 = 26 each, and Math.Max keeps both divisor and height at least 1.
            var height = Math.Max(1, (tpl.Height - 8) / Math.Max(1, channelEnds.Count));
            foreach (var b in blocks)
            {
                b.SetHeight(height);
                // Only the vertical position changes: line top + 4 + channel × height, with X
                // unchanged.
                schedulingCanvas.TaskMoveTo(b, new Point(b.Bounds.X, tpl.Bounds.Y + 4 + b.Channel * height));
            }
        }

        /// <summary>
        /// 设定任务块的批注：风格配置中“批注”所选的任务属性值，以“|”分隔
        /// </summary>
        protected virtual void SetTaskBlockAnnotation(ProductionTask tp, TaskPlanBlock task)
        {
            // PropertyInfoDic maps task properties to a display role and is reused across calls.
            var lst = this.PropertyInfoDic.Where(p => p.Value == "批注").Select(p => p.Key).ToList();
            if (lst.Count == 0)
            {
                // On first use the 批注 properties come from the style settings, skipping properties
                // already listed under another role.
                lst = this.Settings.GetMenuConfigProperty("批注").Where(p => !this.PropertyInfoDic.ContainsKey(p)).ToList();
                lst.ForEach(p => this.PropertyInfoDic.Add(p, "批注"));
            }

            // Empty values are dropped before joining, so no empty fields appear between
            // separators.
            task.Annotation = string.Join("|", lst.Select(p => GetTaskPropertyValue(tp, p)).Where(v => !string.IsNullOrEmpty(v)));
        }

        /// <summary>
        /// 任务属性的显示值：时间为“月-日 时:分”，数值去掉多余的零，空值为空串
        /// </summary>
        private static string GetTaskPropertyValue(ProductionTask tp, PropertyInfo p)
        {
            // A null task gives an empty string for any property.
            var value = tp == null ? null : p.GetValue(tp);
            switch (value)
            {
                case null:
                    return string.Empty;
                case DateTime date:
                    // Dates show as month-day and 24-hour time, e.g. "03-15 08:30".
                    return date.ToString("MM-dd HH:mm");
                case double number:
                    // "0.##" rounds to two decimals and drops trailing zeros: 2.50 gives "2.5" and
                    // 3.456 gives "3.46".
                    return number.ToString("0.##");
                case decimal number:
                    return number.ToString("0.##");
                default:
                    return value.ToString();
            }
        }
    }
}
