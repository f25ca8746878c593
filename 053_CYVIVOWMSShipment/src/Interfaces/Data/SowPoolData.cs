using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Warehouses.Shelves;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 播种引用池实体sow_pool
    /// </summary>
    public class SowPoolData : ItemData
    {
        /// <summary>
        /// 播种引用池对象的主键
        /// </summary>
        public double SowPoolId { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 容器
        /// </summary>
        public string Container { get; set; }
        /// <summary>
        ///是否带Sn
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 货位编码
        /// </summary>
        public string StoreCode { get; set; }
        /// <summary>
        /// Out库存项目号
        /// INV_STORE_PROJECT.PROJECT_NO
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// Out库存任务号
        /// INV_STORE_TASK.TASK_NO
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 库存状态编码
        /// INV_ONHAND_STATE.CODE
        /// </summary>
        public string OnhandState { get; set; }
        /// <summary>
        /// 扩展属性码
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 扩展属性码名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// Sn信息
        /// </summary>
        public SerialModel SerialModel { get; set; }
        /// <summary>
        /// 波次Id
        /// </summary>
        public double WavePlanId { get; set; }
    }
    /// <summary>
    /// 提交数据到播种墙
    /// </summary>
    public class SubmitWavSowData
    {
        /// <summary>
        /// 仓库id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 播种引用池Id
        /// </summary>
        public double SowPoolId { get; set; }
        /// <summary>
        /// 提交数据子表
        /// </summary>
        public List<SubmitWavSowDtlData> DetailList { get; set; }
    }
    /// <summary>
    /// 提交数据到播种的子表
    /// </summary>
    public class SubmitWavSowDtlData
    {
        /// <summary>
        /// 子表id
        /// </summary>
        public double DtlId { get; set; }
        /// <summary>
        /// 提交数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 目标载具的Code
        /// </summary>
        public string ToLocCode { get; set; }
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string ToLpn { get; set; }
        /// <summary>
        /// 归集情况
        /// </summary>
        public List<PackageLabelData> PackageLabelList { get; set; }
        /// <summary>
        /// 提交的Sn集
        /// </summary>
        public List<PackingLabelSnData> SNList { get; set; }
    }

    /// <summary>
    /// 根据箱码播种的扫描标签
    /// </summary>
    public class ScanLabelByWaveSow
    {
        /// <summary>
        /// App端扫描记录编码
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// 扫描物料Id
        /// </summary>
        public double? ScanItemId { get; set; }
        /// <summary>
        /// 扫描物料编码
        /// </summary>
        public string ScanItemCode { get; set; }
        /// <summary>
        /// 扫描物料名称
        /// </summary>
        public string ScanItemName { get; set; }
        /// <summary>
        /// 扫描箱码数量
        /// </summary>
        public decimal ScanQty { get; set; }
        /// <summary>
        /// 包装条码
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 根据箱码，获取唯一的拣选计划
        /// </summary>
        public List<LowLabelDataByWaveSow> LowLabelDataByWaveSows { get; set; } = new List<LowLabelDataByWaveSow>();
    }
}
