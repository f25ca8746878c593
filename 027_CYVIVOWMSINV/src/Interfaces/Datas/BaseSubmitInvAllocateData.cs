using System;
using System.Collections.Generic;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 提交的基类数据
    /// </summary>
    public class BaseSubmitInvAllocateData
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 目的仓库ID
        /// </summary>
        public double TargetWarehouseId { get; set; }

    }
    /// <summary>
    /// 库内分配任务单
    /// </summary>
    public class AllocataTaskData : CYVIVO.Inventory.Task.TaskData
    {
        /// <summary>
        /// 源仓库ID
        /// </summary>
        public double SourceWarehouseId { get; set; }

        /// <summary>
        /// 源仓库编码
        /// </summary>
        public string SourceWarehouseCode { get; set; }

        /// <summary>
        /// 目的仓库ID
        /// </summary>
        public double? ToWarehouseId { get; set; }

        /// <summary>
        /// 目的仓库编码
        /// </summary>
        public string ToWarehouseCode { get; set; }

        /// <summary>
        /// 分配类型

        /// </summary>
        public string AllocateType { get; set; }

        /// <summary>
        /// Bool 【是否序列号】

        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// Bool 【行数据区域是否需要产生库位】

        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// 当前需要分配的序列号数量

        /// </summary>
        public int SnCount { get; set; }

        /// <summary>
        /// 是否是相同的库存

        /// </summary>
        public bool IsSameOnhand { get; set; }

        /// <summary>
        /// Double  【批次标签库存ID】

        /// </summary>
        public double LotLpnOnhandId { get; set; }

        /// <summary>
        /// Bool 【是否强制分配】

        /// </summary>
        public bool IsAllowOut { get; set; }

        /// <summary>
        /// Defaults to 0 until a value is set.
        /// </summary>
        private decimal _minPartition = 0;

        /// <summary>
        /// 最小码垛数量

        /// </summary>
        public decimal  MinPartition { get
            {
                return _minPartition;
            }
            set { _minPartition = value; }
        }
    }
    /// <summary>
    /// 提交分配的任务数据
    /// </summary>
    public class SubmitAllocateTaskData :  SubmitTaskData
    {
        /// <summary>
        /// 扫描的序列知
        /// </summary>
        public List<string> BarcodeList { get; set; }
        /// <summary>
        /// Starts as an empty list, like BarcodeList, so both can be added to without null checks.
        /// </summary>
        public List<string> ScanNoList { get; set; } = new List<string>();
        /// <summary>
        /// Double  【批次标签库存ID】

        /// </summary>
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// Creates BarcodeList so it is never null after construction.
        /// </summary>
        public SubmitAllocateTaskData()
        {
            BarcodeList = new List<string>();
        }
    }
    /// <summary>
    /// 提交分配的任务数据
    /// </summary>
    public class SubmitAllocateTaskData_New : SubmitTaskData
    {
        /// <summary>
        /// ScanNo,OnhandID集合
        /// </summary>
        public List<ScanNoOnhandIdData> ScanNoOnhandIdDatas { get; set; } = new List<ScanNoOnhandIdData>();
        /// <summary>
        /// Creates BarcodeList, while ScanNoOnhandIdDatas is set by its initializer, so neither
        /// list is null.
        /// </summary>
        public SubmitAllocateTaskData_New()
        {
            BarcodeList = new List<string>();
        }
        /// <summary>
        /// 扫描的序列知
        /// </summary>
        public List<string> BarcodeList { get; set; }


    }

    /// <summary>
    /// Pairs a scanned barcode with the stock row it was taken from, so one scan maps to exactly
    /// one onhand id.
    /// </summary>
    public class ScanNoOnhandIdData
    {
        /// <summary>
        /// 扫描的条码号
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// Double  【批次标签库存ID】
        /// </summary>

        public double OnhandId { get; set; }


    }

    /// <summary>
    /// 库位分配/LPN分配数据
    /// </summary>
    public class SubmitInvAllocateData : BaseSubmitInvAllocateData
    {
        /// <summary>
        /// 库位转LPN代捡的库位

        /// </summary>
        public string PickToLocCode { get; set; }
        /// <summary>
        /// 是否是1转多
        /// </summary>
        public bool IsTwoAllocate { get; set; }
        /// <summary>
        /// Double  【批次标签库存ID】

        /// </summary>
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// 当前分摊扫描总数量

        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 目标的更新的LPN
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 源库位

        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 目标的更新的库位编码
        /// </summary>
        public string TargetLocCode { get; set; }

        /// <summary>
        /// 目标的更新的库位ID
        /// </summary>
        public double TargetLocId { get; set; }


        /// <summary>
        /// 目标的更新的LPN
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        /// 目标的更新的ERP库位ID
        /// </summary>
        public double TargetErpLocId { get; set; }
        /// <summary>
        /// 扫描的序列号

        /// </summary>
        public List<string> BarcodeList { get; set; } = new List<string>();
        /// <summary>
        /// 扫描的条码号
        /// </summary>
        public List<string> ScanNoList { get; set; } = new List<string>();
        /// <summary>
        /// int 企业ID 如果传递过来了，那么就验证，没有传递过来就获取当前的企业ID
        /// 【是否跨企业扫描的判断标志，如果是这个值和库存关联的仓库的企业ID是否一至】
        /// </summary>
        public double? EnterpriseId { get; set; }

        /// <summary>
        /// 企业名称，如果没有获取到企业ID，则根据企业名

        /// </summary>
        public string EnterpriseName { get; set; }
    }

    /// <summary>
    /// LPN分配数据
    /// </summary>
    public class SubmitLpnAllocateData : SubmitLocAllocateData
    {
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        /// 源LPN
        /// </summary>
        public string SourceLpn { get; set; }
    }

    /// <summary>
    /// 库位分配数据
    /// </summary>
    public class SubmitLocAllocateData : BaseSubmitInvAllocateData
    {
        /// <summary>
        /// 源库位编码
        /// </summary>
        public string SourceLocCode { get; set; }

        /// <summary>
        /// 目标的库位编码
        /// </summary>
        public string TargetLocCode { get; set; }
       
        /// <summary>
        /// 库位转LPN代捡的库位

        /// </summary>
        public string PickToLocCode { get; set; }

        /// <summary>
        /// 是否是1转多
        /// </summary>
        public bool IsTwoAllocate { get; set; }
    }
    /// <summary>
    /// Reel data returned by a scan.
    /// </summary>
    public class ScanReturnData
    {
        /// <summary>
        /// 标签编号
        /// </summary>
        public string ReelId { get; set; }

        /// <summary>
        /// 物料代码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// DC
        /// </summary>
        public string DC { get; set; }

        /// <summary>
        /// 数量

        /// </summary>
        public decimal Qty { get; set; }
    }
    /// <summary>
    /// Warehouse and reel id sent with a scan.
    /// </summary>
    public class ScanData
    {
        /// <summary>
        /// Double 【仓库Warehouse】

        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 
        /// 标签编号
        /// </summary>
        public string RID { get; set; }
    }



    /// <summary>
    /// Summary line of one whole-allocation bill.
    /// </summary>
    public class WholeAllocateData
    {
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public string OrderType { get; set; }

        /// <summary>
        /// 物料种类数

        /// </summary>
        public int ItemTypeCount { get; set; }

        /// <summary>
        /// 分配类型

        /// </summary>
        public string TaskLevel { get; set; }

        /// <summary>
        /// 源仓库

        /// </summary>
        public string SourceWarehouse { get; set; }

        /// <summary>
        /// 源仓库Id

        /// </summary>
        public double SourceWarehouseId { get; set; }

        /// <summary>
        /// 目标仓库

        /// </summary>
        public string TargetWarehouse { get; set; }

        /// <summary>
        /// 目标仓库Id

        /// </summary>
        public double TargetWarehouseId { get; set; }

        /// <summary>
        /// 数量

        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 物料名称集合
        /// </summary>
        public string ItemNames { get; set; }


        public bool IsAssignByPack { get; set; }

        public bool IsPcHas { get; set; }
    }

    /// <summary>
    /// Result of a whole-order allocation scan. SubmitShipMove later needs SnData with a non-empty
    /// SnList.
    /// </summary>
    public class WholeAllotScanSnData
    {
        public PackinglabelSnData SnData { get; set; }

        /// <summary>
        /// Ids of the detail lines created from this scan. Starts empty.
        /// </summary>
        public List<double> DtlIds { get; set; } = new();

        public List<string> ReplacePackageNos { get; set; } = new();
    }
    /// <summary>
    /// Packing label data for a whole-allocation bill. Both lists start empty.
    /// </summary>
    public class AllotScanLabelData {
        
        public List<string> ReplacePackageNos { get; set; } = new(); 
        public List<ScanInvLabelData> ScanSnData { get; set; } = new();


    }
    public class ScanInvLabelData {
        public string ScanNo { get; set; }
        public string Sn { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public string LotCode { get; set; }
        public decimal Qty { get; set; }
        public double ItemPkgRuleId { get; set; }
        public double ItemTypeId { get; set; }
    }


    /// <summary>
    /// Manual pick allocation request. The lists start empty.
    /// </summary>
    public class MunualPickAllotData
    {
        public List<MunualPickAllotRequire> RequireList { get; set; } = new();

        /// <summary>
        /// Defaults to "PICKTO" when the caller gives no target location.
        /// </summary>
        public string TargetLocCode { get; set; } = "PICKTO";

        public double BillId { get; set; }

        public string BillNo { get; set; }

        public double TargetWhId { get; set; }

        public string TargetWhCode { get; set; }

        public List<MunualPickAllotDtl> Details { get; set; } = new();

        public bool IsAssignByPack { get; set; }

        public bool IsAllowOut { get; set; }
    }


}
