/*
 * Request payload for sending an equipment use allocation to the ERP upload interface. A header
 * carries asset and owner organisations and change data. Its list of allocation lines each give an
 * asset number, use department, ratio, date range and cost item.
 */
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using System;
using System.Collections.Generic;
namespace CYVIVO.EMS.EquipUses
{
    [Serializable]
    public class EquipUseParam
    {
        /// <summary>
        /// Defaults to the string "0" when the caller does not set it.
        /// </summary>
        public string FID { get; set; } = "0";
        public ShippingOrderParams.Number FAssetOrgID { get; set; }
        public ShippingOrderParams.Number FOwnerOrgID { get; set; }
        public ShippingOrderParams.Number FAlterId { get; set; }
        /// <summary>
        /// Dates are sent as strings in whatever format the caller writes.
        /// </summary>
        public string FPeriodEnddate { get; set; }
        public string FAlterReason { get; set; }
        public ShippingOrderParams.Number F_evtatro_Base_qtr { get; set; }
        /// <summary>
        /// Starts as an empty list, so lines can be added without a null check.
        /// </summary>
        public List<EquipUseDetailParam> FAllocateEntity { get; set; } = new List<EquipUseDetailParam>();
    }

    public class EquipUseDetailParam
    {
        public string FAllocAssetNO { get; set; } // 资产编码
        public ShippingOrderParams.Number FAllocUseDeptID { get; set; } // 使用部门
        /// <summary>
        /// A decimal, keeping the ratio exact when it is serialized.
        /// </summary>
        public decimal FAllocRatio { get; set; } // 分配比例
        public string FAllocBeginDate { get; set; } // 开始日期
        public string FAllocEndDate { get; set; } // 结束日期
        public ShippingOrderParams.Number FAllocCostItemID { get; set; } // 成本项目
    }
}
