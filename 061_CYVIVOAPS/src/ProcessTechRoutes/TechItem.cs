/*
 * Plain serializable holders pairing a process tech route with a list of process entries, each
 * carrying a display model, a ProcessId and an Index.
 */
using CYVIVO.Resources.ProcessTechs;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [Serializable]
    public class TechItem
    {
        public TechItem()
        {
            // The list starts empty rather than null.
            this.ProcessItems = new List<ProcessItem>();
        }

        public List<ProcessItem> ProcessItems { get; set; }

        public ProcessTechRoute ProcessTechRoute { get; set; }

    }


    /// <summary>
    /// 制程
    /// </summary>
    [Serializable]
    public class ProcessItem
    {
        /// <summary>
        /// 流程输出模型
        /// </summary>
        public DisplayModel DisplayModel
        {
            get;set;
        }

        public double ProcessId { get; set; }

        public int Index { get; set; }
    }
}
