using System;
using System.Collections.Generic;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    using CYVIVO.Items.ProductBoms.Models;

    /// <summary>
    ///     仓库可用量汇总 视图类
    /// </summary>
    [Serializable]
    public class SupplyProductOrderInfo
    {
        // SupplyId      
        public double SupplyId { get; set; }
        // ItemId      --物料ID 
        public double ItemId { get; set; }
        // Suggest_Date     --建议日期（——拆分订单时是提前的日期 BatchTime enddate - SuggestAheadDays[需求日期-提前天数]
        public DateTime? SuggestDate { get; set; }

        // PromiseDelivery  -- 承诺交货 （——需求日期
        public DateTime PromiseDelivery { get; set; }
        // PlanDate             --计划执行日期 (= SuggestDate 拆分订单时是提前的日期，BatchTime enddate - SuggestAheadDays[需求日期-提前天数]
        public DateTime? PlanDate { get; set; }

        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvailableQty { get; set; }

        // 需求专机号
        public string SpecialNo { get; set; }

        // 需求来源单号
        public string SourceOrder { get; set; }

        // 需求来源单行号
        public string SourceOrderLine { get; set; }

        // 优先级
        public int Priority { get; set; }

        // ext prop
        public List<ItemPropertyInfo> PropertyInfoList { get; set; }

        // item ext prop name
        public string ItemExtPropName { get; set; }
        // item ext prop
        public string ItemExtProp { get; set; }

    }
}
