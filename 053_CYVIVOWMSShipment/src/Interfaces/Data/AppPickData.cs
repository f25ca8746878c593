using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 拣选模块向TaskController.Pick传递的参数类
    /// </summary>
    public class PickScanLabelReturnData
    {
        /// <summary>
        /// App端扫描记录编码
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// 是否扫描了标签
        /// </summary>
        public bool CanScanLabel { get; set; } = false;
        /// <summary>
        /// 箱码反查到的标签集合
        /// </summary>
        public List<PackingLabelData> PackingLabelDatas { get; set; } = new List<PackingLabelData>();
        /// <summary>
        /// 自动拣选时，根据条码反查出的在手集合
        /// </summary>
        public List<LpnOnHandData> LpnOnHandDatas { get; set; } = new List<LpnOnHandData>();
        /// <summary>
        /// 替代包装编码集
        /// </summary>
        public List<string> ReplacePackageNos { get; set; } = new List<string>();
    }
    /// <summary>
    /// 拣选时扫描的标签
    /// </summary>
    public class PackingLabelData
    {
        /// <summary>
        /// 标签Id
        /// </summary>
        public double LabelId { get; set; }
        /// <summary>
        /// 标签编码
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料物料ID
        /// </summary>
        public double? ItemId { get; set; }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 标签批号
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 标签数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double? ItemPackageRuleId { get; set; }
        /// <summary>
        /// 包装类型Id
        /// </summary>
        public double? PackingTypeId { get; set; }
        /// <summary>
        /// 是否PCB类
        /// </summary>
        public bool IsPcbItem { get; set; }
        /// <summary>
        /// 圈数 
        /// </summary>
        public int XPlateQty { get; set; }
        /// <summary>
        /// 套数
        /// </summary>
        public int SetQty { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }
    }

    /// <summary>
    /// App拣选时提交到拣选界面
    /// </summary>
    public class PickSubmitData
    {
        /// <summary>
        /// 系统仓库Id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 拣选的任务Id
        /// </summary>
        public double TaskId { get; set; }
        /// <summary>
        /// 拣选在手物料Id
        /// </summary>
        public double? PickLotLpnOnhandId { get; set; }
        /// <summary>
        /// 目标库位编码
        /// </summary>
        public string TargetLocationCode { get; set; }
        /// <summary>
        /// 目标库位Id；
        /// </summary>
        public double TargetLocationId { get; set; }
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        /// 包装规则单编码
        /// </summary>
        public string ContainerCode { get; set; }
        /// <summary>
        /// 拣选的数量：
        /// 这里的拣选属于以箱为单位的拣选，拣选到播种墙
        /// </summary>
        public decimal PickQty { get; set; }
        /// <summary>
        /// 拣选桌面提交拣选任务传进来的Sn集合
        /// </summary>
        public List<SubmitSn> Sns { get; set; } = new List<SubmitSn>();
    }

    /// <summary>
    /// 提交的Sn集
    /// </summary>
    public class SubmitSn
    {
        /// <summary>
        /// PCB主Sn
        /// </summary>
        public string ParentSn { get; set; }
        /// <summary>
        /// 子Sn集
        /// </summary>
        public List<string> SonSn { get; set; }
    }

    /// <summary>
    /// App拣选时提交到拣选界面
    /// </summary>
    public class AppPickData : PickSubmitData
    {
        /// <summary>
        /// 人工拣选
        /// </summary>
        public bool IsManualPick { get; set; }
        /// <summary>
        /// 拣选桌面提交拣选任务传进来的扩展条码
        /// </summary>
        public List<LabelSnLocationData> SnLabels { get; set; } = new List<LabelSnLocationData>();
    }

    /// <summary>
    /// 供应商信息
    /// </summary>
    [Serializable]
    public class SupplierInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 自动扫描数据
    /// </summary>
    public class AutoScanData
    {
        /// <summary>
        /// 扫描编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 播种工位编码
        /// </summary>
        public string SowStationCode { get; set; }
    }
}
