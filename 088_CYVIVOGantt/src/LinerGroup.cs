/*
 * Groups chart liners under one parent and sends zoom and windowed draw calls to each of them.
 * AddLiner appends a liner and sets this group as its Parent; list order is the order in which
 * zoom and draw reach the liners. Both Zoom and DrawChart treat each member as a ProductionLiner
 * and pass the same arguments to every one. Key and IsCollspan are plain values kept with the
 * group for other code to read.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Gantt.Shape;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 图表连接器（用于构建整个图表整体结构）。
    /// </summary>
    public class LinerGroup : ShapeBase
    {
        public List<ChartLiner> LstLiner { get; private set; } = new List<ChartLiner>();
        #region Constructors

        public LinerGroup(Point location)
        {
          
        }
        #endregion

        #region Properties
        public GanttSetting Settings { get; set; }
        
        public string Key { get; set; }
        public bool IsCollspan { get; set; }
        private Pen BackgroundPen { get; set; }

        #endregion

        #region Methods

        public void SetBackground(Color bgColor)
        {
            // The pen is built from a fixed green with alpha 100 rather than from the bgColor
            // argument.
            BackgroundPen = new Pen(Color.FromArgb(100, Color.Green));
        }

      
        #endregion

        public override void Offset(int offsetX, int offsetY)
        {
            base.Offset(offsetX, offsetY);
        }
        public void AddLiner(ChartLiner liner)
        {
            LstLiner.Add(liner);
            liner.Parent = this;
        }

        public void RemoveAddLiner(ChartLiner liner)
        {
            // Only removes the liner from the list; its Parent reference is not changed here.
            LstLiner.Remove(liner);
        }

        public void Zoom(int zoomTimes, DateTime dateStart)
        {
            foreach (ChartLiner item in LstLiner)
            {
                (item as ProductionLiner).Zoom(zoomTimes, dateStart);
            }
        }

        public void DrawChart(Graphics g,int start,int end)
        {
            foreach (ChartLiner item in LstLiner)
            {
                (item as ProductionLiner).DrawChart(g,start,end);
            }
        }
    }
}
