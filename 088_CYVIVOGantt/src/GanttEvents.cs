using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.Gantt
{
    /// <summary>任务拖到另一任务上（拖动中、放下）</summary>
    public delegate void TaskBlockDrapEventHandle(ProductionTask source, ProductionTask target, DragEventArgs e);

    /// <summary>任务拖到生产线上（拖动中、放下）：放下处的资源与时间</summary>
    public delegate void ChartLinerDrapEventHandle(ProductionTask source, Facility facility, DateTime date, DragEventArgs e);

    /// <summary>任务块拉伸：新的结束时间</summary>
    public delegate void TaskBlockStretchHandle(ProductionTask task, Facility facility, DateTime end);

    /// <summary>任务（或其前后框、警报标）被点击，或数据发生了变化</summary>
    public delegate void TaskPlanClickHandle(ProductionTask task);

    /// <summary>任务移动：新的开始时间，原资源与新资源</summary>
    public delegate void TaskPlanMoveHandle(ProductionTask task, DateTime start, Facility oldFacility, Facility newFacility);

    /// <summary>当前任务变化：原任务与新任务</summary>
    public delegate void CurrentTaskPlanChangedHandle(ProductionTask oldTask, ProductionTask newTask);

    /// <summary>滚动条位置变化</summary>
    public delegate void ScrollChangedHandle(int hScrollValue, int vScrollValue);

    /// <summary>鼠标移到某资源某天上：是否特殊日，日块上沿中点</summary>
    public delegate void DayMouseMovingHandle(DateTime date, Facility facility, bool isSpecial, Point location);

    /// <summary>框选：选择框与框内的任务</summary>
    public delegate void FrameSectionHandle(Rectangle rect, List<ProductionTask> tasks);

    /// <summary>绘制可见任务块之前、之后</summary>
    public delegate void DrawAllTaskBlockHandle(List<ProductionLiner> lstLine, List<TaskPlanBlock> lstBlock, Graphics g);

    /// <summary>
    /// 任务块的拖放方式
    /// </summary>
    public enum DragDropStyle
    {
        /// <summary>不能拖动</summary>
        None = 0,
        /// <summary>在画布上移动任务块</summary>
        Move = 1,
        /// <summary>拖放（DoDragDrop），由放下处的任务或生产线处理</summary>
        DragDrop = 2
    }
}
