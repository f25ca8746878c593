using System;
using CYVIVO.Resources.ProcessTechs;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 复制工艺路线
    /// </summary>
    [Serializable]
    public class CopyData
    {
        /// <summary>
        /// 当前工艺路线节点
        /// </summary>
        public ProcessTechRouteNode TechRouteNode { get; set; }

        /// <summary>
        /// 模型ID
        /// </summary>
        public string ModelId { get; set; }

        /// <summary>
        /// 下一个工艺路线节点id
        /// </summary>
        public string NextTechRouteNodeId { get; set; }

        /// <summary>
        /// 当前工艺路线节点是否有连线
        /// </summary>
        public bool HasRule { get; set; }

        /// <summary>
        /// 模型中心坐标X轴
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// 模型中心坐标Y轴
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// 是否首个模型
        /// </summary>
        public bool IsFirstModel { get; set; }
    }
}
