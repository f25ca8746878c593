using System;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.SubResources.ViewModel
{
    /// <summary>
    /// 副资源信息
    /// </summary>
    [Serializable]
    public class SubResourceInfo
    {

        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 副资源类型Id
        /// </summary>
        public double SubResourceTypeId { get; set; }

        /// <summary>
        /// 副资源类型名称
        /// </summary>
        public string SubResourceTypeName { get; set; }

        /// <summary>
        /// 算法标识
        /// </summary>
        public AlgorithmMarking AlgorithmMarking { get; set; }
      
        /// <summary>
        /// 状态
        /// </summary>
        public State State { get; set; }
    }
}
