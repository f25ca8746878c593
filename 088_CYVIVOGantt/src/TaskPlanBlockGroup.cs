/*
 * Declares a ShapeBlock subtype for production-plan entries whose constructor accepts settings,
 * size, colour, text and font but stores none of them.
 */
using System.Drawing;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 生产计划子类。
    /// </summary>
    public class TaskPlanBlockGroup : ShapeBlock
    {
        public TaskPlanBlockGroup(GanttSetting settings, int width, Color backColor, string text, Color? fontColor,Font textFont=null)
        {

        }
    }
}
