using System;
using CYVIVO.Domain;

namespace CYVIVO.APS.SubResources.ViewModel
{
    /// <summary>
    /// 副资源条码信息
    /// </summary>
    [Serializable]
    public class SubResourceBarInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 副资源编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 条码状态，启用/禁用
        /// </summary>    
        public State State { get; set; }

        /// <summary>
        /// 副资源Id
        /// </summary>
        public double SubResourceId { get; set; }
    }
}
