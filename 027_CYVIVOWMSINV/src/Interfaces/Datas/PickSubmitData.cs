using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Pick submission for one task; the quantity picked and any serial numbers are posted together
    /// against one onhand record.
    /// </summary>
    public class PickSubmitData
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 任务 id
        /// </summary>
        public double TaskId { get; set; }

        /// <summary>
        /// 库存Id
        /// </summary>
        public double? PickLotLpnOnhandId { get; set; }

        /// <summary>
        /// 目标储位编码
        /// </summary>
        public string TargetLocationCode { get; set; }

        /// <summary>
        /// 目标储位Id
        /// </summary>
        public double TargetLocationId { get; set; }
        /// <summary>
        /// 目标LPN信息
        /// </summary>
        public string TargetLpn { get; set; }

        /// <summary>
        /// 包装容器编码
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal PickQty { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<SubmitSn> Sns { get; set; } = new List<SubmitSn>();
        /// <summary>
        /// 目标仓库ID
        /// </summary>
        public double TargetWareHouseId { get; set; }
    }

    /// <summary>
    /// Serial numbers grouped by parent, so a parent label can be submitted together with the child
    /// serials it contains.
    /// </summary>
    public class SubmitSn
    {
        /// <summary>
        /// 父序列号
        /// </summary>
        public string ParentSn { get; set; }

        /// <summary>
        /// 子序列号集合
        /// </summary>
        public List<string> SonSn { get; set; }
    }
}
