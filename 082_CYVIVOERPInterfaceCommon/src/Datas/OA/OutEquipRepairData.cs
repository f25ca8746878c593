/*
 * Describes an outside equipment repair: OA number, approver, factory area, source and destination
 * warehouses, and a list of items with quantity, supplier and remark.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// 设备外修
    /// </summary>
    [Serializable]
    public class OutEquipRepairData
    {
        public string OAID { get; set; }

        public string AuditBy { get; set; }


        /// <summary>
        /// A string here, unlike the int FactoryArea on OADeliveryPlanData.
        /// </summary>
        public string FactoryArea { get; set; }

        public string SourceWarehouseCode { get; set; }

        public string ToWarehouseCode { get; set; }

        /// <summary>
        /// Starts empty, so lines can be added to a new object directly.
        /// </summary>
        public List<OutEquipRepairDataDetail> RequireList { get; set; } = new List<OutEquipRepairDataDetail>();
    }

    /// <summary>
    /// 设备外修明细
    /// </summary>
    [Serializable]
    public class OutEquipRepairDataDetail
    {
        public string ItemCode { get; set; }
        public decimal Qty { get; set; }

        public string SupplierName { get; set; }

        public string Remark { get; set; }
    }

}
