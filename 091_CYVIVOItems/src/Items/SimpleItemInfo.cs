using System;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料简要信息（计划用：Id、编码、名称、机型）
    /// </summary>
    [Serializable]
    public class SimpleItemInfo
    {
        /// <summary>
        /// 物料 Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 产品机型 Id
        /// </summary>
        public double? ModelId { get; set; }
    }
}
