namespace CYVIVO.ERPInterface.Common.Datas
{
    using Newtonsoft.Json.Linq;
    using CYVIVO.Domain;
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// 工单工艺
    /// </summary>
    [Serializable]
    public class SapWorkOrdersRoutingData
    {
        /// <summary>
        /// 工艺段
        /// </summary>
        public string ProcessSegment { get; set; }

        /// <summary>
        /// 工序编码
        /// </summary>
        public string ControlCode { get; set; }

        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// 工序号
        /// </summary>
        public decimal ProcessIndex { get; set; }

        /// <summary>
        /// 工作中心
        /// </summary>
        public string WorkCenter { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDelete { get; set; } = false;


    }
}
