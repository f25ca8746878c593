using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料追溯方式
    /// </summary>
    public enum RetrospectType
    {
        /// <summary>
        /// 不追溯
        /// </summary>
        [Label("不追溯")]
        None = 0,
        /// <summary>
        /// 批次追溯
        /// </summary>
        [Label("批次追溯")]
        Batch = 1,
        /// <summary>
        /// 序列号追溯
        /// </summary>
        [Label("序列号追溯")]
        Serial = 2,
    }

    /// <summary>
    /// 物料的批次规则：由物料库存资料的批次/序列号管理得出追溯方式
    /// </summary>
    [Serializable]
    public class ItemBatchRule
    {
        public double ItemId { get; set; }

        public RetrospectType RetrospectType { get; set; }
    }
}
