/*
 * Plain serializable data shapes for a material request. A MaterialInfo header carries the request
 * number, need time, source and target warehouses and related ids, and holds its item rows in
 * DetailList. Identifiers are doubles, not integers.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.WMS.ApiModels
{
    [Serializable]
    public class MaterialInfo
    {

        public string MesNo { get; set; }
        public string NeedTime { get; set; }
        public string SourceWarehouseName { get; set; }
        public string TargetWarehouseName { get; set; }
        public double SourceWarehouseId { get; set; }
        public double TargetWarehouseId { get; set; }
        public double RepairId { get; set; }
        public double MaintainanceId { get; set; }
        /// <summary>
        /// No constructor sets this, so it stays null until a caller assigns a list.
        /// </summary>
        public List<MaterialDetailInfo> DetailList { get; set; }
    }


    [Serializable]
    public class MaterialDetailInfo
    {
        public double ItemId { get; set; }
        public string Code { get; set; }

        public string Name { get; set; }

        public string Unit { get; set; }
        public double ApplyQty { get; set; }
        public double ActualQty { get; set; }
    }
}
