using System;
using System.Collections.Generic;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Inspections;

namespace CYVIVO.WMS.INV.Inspection
{
    /// <summary>
    /// Inventory data for an inspection scan, with recheck quantity, shelf-life text and lots
    /// added.
    /// </summary>
    public class InvInspectionData : InventoryData
    {
        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 是否序列号
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否站台
        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// 单据扩展属性值
        /// </summary>
        public string ExtensionProperty { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string LostDate { get; set; }

        /// <summary>
        /// 复检数量
        /// </summary>
        public decimal? ReCheckCount { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public List<string> Lot { get; set; } = new List<string>();
    }

    /// <summary>检验需要的数据</summary>
    public class InspectionData : InspectionDataBase
    {
        /// <summary>
        /// SN信息
        /// </summary>
        public List<ApiSnData> SnDatas { get; set; }
    }

    /// <summary>检验需要的数据</summary>
    public class InspectionDataBase
    {
        /// <summary>
        /// 在手Id
        /// </summary>
        public double LotLpnOnhandId { get; set; }

        /// <summary>
        /// 操作类型1-合格 2-让步合格 3-不合格
        /// </summary>
        public int OperateType { get; set; }

        /// <summary>
        /// 检验数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// ReasonId
        /// </summary>
        public double ReasonId { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId { get; set; }

    }

    /// <summary>
    /// Serial numbers grouped under one outer-box SN (TopSn).
    /// </summary>
    public class ApiSnData
    {
        /// <summary>
        /// 大箱SN
        /// </summary>
        public string TopSn { get; set; }

        /// <summary>
        /// SN信息
        /// </summary>     
        public List<SnDataBase> SnDataBases { get; set; }

        /// <summary>
        /// 是否有库位
        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public double Qty { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 是否序列号管理
        /// </summary>
        public bool IsSerialNumber { get; set; }

        public ApiSnData()
        {
        }

        public ApiSnData(string topSn, List<SnDataBase> snDataBases, bool isLocation, double qty, double itemId, bool isSerialNumber)
        {
            TopSn = topSn;
            SnDataBases = snDataBases;
            IsLocation = isLocation;
            Qty = qty;
            ItemId = itemId;
            IsSerialNumber = isSerialNumber;
        }
    }

    /// <summary>SN Data 数据</summary>
    public class SnData : SnDataBase
    {
        /// <summary>
        /// 大箱SN
        /// </summary>
        public string TopSn { get; set; }
    }

    /// <summary>
    /// A single scan: the inspection fields plus the scanned Sn.
    /// </summary>
    public class ScanData : InspectionDataBase
    {
        /// <summary>
        /// Sn
        /// </summary>
        public string Sn { get; set; }
    }

    /// <summary>
    /// Result returned to the scanner for a scanned code. LessDays and InvalidDate are nullable
    /// because they can be absent.
    /// </summary>
    public class ScanReturnData
    {
        public string RID { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string LotCode { get; set; }
        public decimal Qty { get; set; }
        public DateTime? InvalidDate { get; set; }
        public int? LessDays { get; set; }
        public string InspectionNo { get; set; }
        public string IqcNo { get; set; }
        /// <summary>
        /// IsMixPack and IsMixItem tell the client the scanned package holds more than one pack or
        /// item.
        /// </summary>
        public bool IsMixPack { get; set; }
        public bool IsMixItem { get; set; }
    }

    /// <summary>列表头库存数据</summary>
    public class ScanInspLabelData : InventoryData
    {
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public string OnhandState { get; set; }

        /// <summary>
        /// Sn
        /// </summary>
        public string ScanNo { get; set; }

        /// <summary>
        /// SN信息
        /// </summary>   
        public List<SnDataBaseContainsPro> SnDataList { get; set; } = new List<SnDataBaseContainsPro>();
    }

    /// <summary>
    /// 提交检验数据
    /// </summary>
    public class SubmitScanInspData
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 操作类型1-合格 2-让步合格 3-不合格
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 不合格类型
        /// </summary>
        public double ReasonId { get; set; }

        /// <summary>
        /// Sn
        /// </summary>
        public string ScanNo { get; set; }

        /// <summary>
        /// Starts as an empty list so callers can add entries without a null check. An empty list
        /// means no on-hand rows are submitted.
        /// </summary>
        public List<InspOnhandData> InspOnhands { get; set; } = new List<InspOnhandData>();
    }

    /// <summary>
    /// One on-hand row to inspect: its id, the quantity and any serial numbers within it.
    /// </summary>
    public class InspOnhandData
    {
        /// <summary>
        /// LotLpnOnhandId
        /// </summary>
        public double LotLpnOnhandId { get; set; }

        /// <summary>
        /// Qty
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// SN
        /// </summary>
        public List<string> SnList { get; set; } = new List<string>();
    }
}
