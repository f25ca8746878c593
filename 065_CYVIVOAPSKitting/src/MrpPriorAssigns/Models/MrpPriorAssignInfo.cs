/*
 * Serializable carrier for one prior-assignment record, with a demand side (order and plan codes,
 * item, extended property, quantity) and a supply side (supply order and line, item, extended
 * property, date, quantity, warehouse, workshop). Its fields mirror the MrpPriorAssign entity's
 * settable fields, with two property-info lists added.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.Kitting.MrpPriorAssigns.Models
{
    [Serializable]
    public class MrpPriorAssignInfo
    {
        public string SaleOrderCode { get; set; }

        public string ProductOrderCode { get; set; }

        public string ProcessOrderCode { get; set; }

        public string PlanCode { get; set; }

        public DemandSourceType DemandSourceType { get; set; }

        public double DemandItemId { get; set; }

        public string ItemExtProp { get; set; }

        public string ItemExtPropName { get; set; }

        /// <summary>
        /// This list and SupplyPropertyInfoList have no counterpart property on the MrpPriorAssign
        /// entity.
        /// </summary>
        public List<ItemPropertyInfo> DemandPropertyInfoList { get; set; }

        public decimal DemandQty { get; set; }

        public string SupplyOrderCode { get; set; }

        public string SupplyLineNo { get; set; }

        public SupplySourceType SupplySourceType { get; set; }

        public double SupplyItemId { get; set; }

        public string SupplyItemExtProp { get; set; }

        public string SupplyItemExtPropName { get; set; }

        public List<ItemPropertyInfo> SupplyPropertyInfoList { get; set; }

        public DateTime SupplyDate { get; set; }

        public decimal SupplyQty { get; set; }

        /// <summary>
        /// Warehouse and workshop ids are nullable, matching the entity's nullable references.
        /// </summary>
        public double? WarehouseId { get; set; }

        public double? WorkShopId { get; set; }



    }
}
