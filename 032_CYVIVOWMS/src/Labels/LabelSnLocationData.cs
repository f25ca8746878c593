using System;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 序列号的基础数据：序列号、状态、所属包装标签（批次、数量、上级条码）、仓库与物料。
    /// PackingLabelSnDao 按序列号表连包装标签表投影出这些字段。
    /// </summary>
    [Serializable]
    public class LabelSnBaseData
    {
        /// <summary>
        /// 序列号Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 序列号状态
        /// </summary>
        public SNState SNState { get; set; }

        /// <summary>
        /// 包装标签Id
        /// </summary>
        public double PackingLabelId { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 序列号状态（同 SNState）
        /// </summary>
        public SNState State { get => SNState; set => SNState = value; }

        /// <summary>
        /// 包装标签Id（同 PackingLabelId）
        /// </summary>
        public double? LabelId => PackingLabelId;

        /// <summary>
        /// 序列号Id（同 Id）
        /// </summary>
        public double? LableSnId => Id;

        /// <summary>
        /// 所属包装标签Id（同 PackingLabelId），按其包装规则生成新条码
        /// </summary>
        public double? PmId => PackingLabelId;

        /// <summary>
        /// 出库类型
        /// </summary>
        public CYVIVO.Inventory.Commom.OutType OutType { get; set; }

        private double? _lotId; private bool _lotIdSet;
        /// <summary>
        /// 批次Id（未赋值时按批次号查得）
        /// </summary>
        public double? LotId
        {
            get
            {
                if (!_lotIdSet)
                {
                    _lotId = string.IsNullOrEmpty(Lot) ? null : AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(Lot)?.Id;
                    _lotIdSet = true;
                }
                return _lotId;
            }
            set { _lotId = value; _lotIdSet = true; }
        }

        /// <summary>
        /// 序列号（同 Sn）
        /// </summary>
        public string SerialNumber { get => Sn; set => Sn = value; }
    }

    /// <summary>
    /// 序列号基础数据加上所在位置：库位、LPN、货主/项目/任务、库存状态（连库位、仓库表时还有其编码）。
    /// </summary>
    [Serializable]
    public class LabelSnLocationData : LabelSnBaseData
    {
        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 客户号（FKH）
        /// </summary>
        public string FKH { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 装载码（即 LPN）
        /// </summary>
        public string LoadingCode => Lpn;

        /// <summary>
        /// 存放管理方式：不在托盘上（LPN 为空或"*"）的按地块（批次）管理，否则按 LPN 管理
        /// </summary>
        public StorageManage StorageManage => string.IsNullOrEmpty(Lpn) || Lpn == CYVIVO.WMS.Common.DefValues.Star ? StorageManage.ByPlot : StorageManage.ByLpn;

        /// <summary>
        /// 所在仓库编码（未连仓库表时按仓库Id查得）
        /// </summary>
        public string Zone => WarehouseCode ?? (WarehouseId.HasValue ? CYVIVO.Domain.RF.GetById<CYVIVO.Warehouses.Warehouse>(WarehouseId.Value)?.Code : null);

        /// <summary>
        /// 所在库区编码（按库位查得）
        /// </summary>
        public string Type => StorageLocationId.HasValue ? CYVIVO.Domain.RF.GetById<CYVIVO.Warehouses.StorageLocation>(StorageLocationId.Value)?.AreaCode : null;

        /// <summary>
        /// 所在库位编码（未连库位表时按库位Id查得）
        /// </summary>
        public string LocalCode => LocationCode ?? (StorageLocationId.HasValue ? CYVIVO.Domain.RF.GetById<CYVIVO.Warehouses.StorageLocation>(StorageLocationId.Value)?.Code : null);
    }

    /// <summary>
    /// 标签库存的存放管理方式
    /// </summary>
    public enum StorageManage
    {
        /// <summary>按 LPN（托盘）管理</summary>
        ByLpn = 0,
        /// <summary>按地块（批次）管理</summary>
        ByPlot = 1,
    }
}
