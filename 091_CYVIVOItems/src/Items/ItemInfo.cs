using System;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料简要信息（Id、编码、名称）
    /// </summary>
    [Serializable]
    public class ItemInfo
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
    }
}
