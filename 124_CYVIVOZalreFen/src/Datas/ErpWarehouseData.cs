/*
 * Serializable record of an ERP warehouse mapped to a WMS warehouse, with optional storage area
 * and location ids and the owning ERP organization's id, code and name.
 */
using CYVIVO.Domain;
using System;

namespace CYVIVO.ZalreFen.Datas
{
    [Serializable]
    public class ErpWarehouseData
    {
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        public bool IsScan { get; set; }

        public string WarehouseCode { get; set; }

        public string WarehouseName { get; set; }
        /// <summary>
        /// StorageAreaId and StorageLocationId are nullable, so an ERP warehouse can be held
        /// without a default area or location.
        /// </summary>
        public double? StorageAreaId { get; set; }

        public double? StorageLocationId { get; set; }
        public string WmsInvOrg { get; set; }

        public State State { get; set; }

        public string ErpOrgId { get; set; }

        public string ErpOrgCode { get; set; }

        public string ErpOrgName { get; set; }

        /// <summary>
        /// UpdateTime is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime UpdateTime { get; set; }


    }
}
