using System;

namespace CYVIVO.MES.Edge.Models
{
    /// <summary>
    /// 边缘端采集的物料数据（上料、下料、扣减……）
    /// </summary>
    [Serializable]
    public class EdgeCollectData
    {
        /// <summary>
        /// 消息标识
        /// </summary>
        public string MsgId { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public MaterialDataType DataType { get; set; }

        /// <summary>
        /// 资源（工位）编码
        /// </summary>
        public string ResourceCode { get; set; }

        /// <summary>
        /// 物料条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 采集时间
        /// </summary>
        public DateTime CollectTime { get; set; }
    }
}
