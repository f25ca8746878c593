using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 盲收提交的明细
    /// </summary>
    [Serializable]
    public class SubmitDetailData
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 收货数量
        /// </summary>
        public decimal RecvQty { get; set; }

        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? LotAtt01 { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? LotAtt02 { get; set; }

        /// <summary>
        /// 实际生产时间
        /// </summary>
        public DateTime? LotAtt03 { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string LotAtt04 { get; set; }

        /// <summary>
        /// 批次属性05
        /// </summary>
        public decimal? LotAtt05 { get; set; }

        /// <summary>
        /// 批次属性06
        /// </summary>
        public string LotAtt06 { get; set; }

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string LotAtt07 { get; set; }

        /// <summary>
        /// 批次属性08
        /// </summary>
        public string LotAtt08 { get; set; }

        /// <summary>
        /// 批次属性09
        /// </summary>
        public string LotAtt09 { get; set; }

        /// <summary>
        /// 批次属性10
        /// </summary>
        public string LotAtt10 { get; set; }

        /// <summary>
        /// 批次属性11
        /// </summary>
        public string LotAtt11 { get; set; }

        /// <summary>
        /// 批次属性12
        /// </summary>
        public DateTime? LotAtt12 { get; set; }

        /// <summary>
        /// 扫描的标签及其下层标签
        /// </summary>
        public List<BlindSubmitNoData> SnDatas { get; set; } = new List<BlindSubmitNoData>();
    }
}
