using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// One changed lot attribute. OldValue and NewValue are both strings whatever the input type,
    /// and so are CreateDate and UpdateDate, so the consumer parses them itself.
    /// </summary>
    public class LotAdjustDetailData
    {
        /// <summary>
        /// 批次属性字段编号
        /// </summary>
        public string ItemBatchProgramDetailCode { get; set; }

        /// <summary>
        /// 批次属性字段名称
        /// </summary>
        public string ItemBatchProgramDetailName { get; set; }

        /// <summary>
        /// 原属性值
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// 新属性值
        /// </summary>
        public string NewValue { get; set; }

        /// <summary>
        /// 批次属性输入类型
        /// </summary>
        public string ProgramInputType { get; set; }

        /// <summary>
        /// 批次属性值类型(本身属性:Self;附加属性:Attached)
        /// </summary>
        public string ProgramType { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateByName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }

        /// <summary>
        /// 更新人
        /// </summary>
        public string UpdateByName { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateDate { get; set; }
    }
}
