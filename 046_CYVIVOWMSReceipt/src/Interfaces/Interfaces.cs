using CYVIVO.Common;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Interfaces.Datas;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 扫描应收信息
    /// </summary>
    [Serializable]
    public class LabelLot
    {
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 物料代码
        /// </summary>
        public string ItemCode { get; set; }
    }

    /// <summary>
    /// 标准采集单据明细数据
    /// </summary>
    [Serializable]
    public class StandardCollectDetailData : LotData
    {
        /// <summary>
        /// 送货通知单明细编号
        /// </summary>
        public double? AsnDetailId { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料号
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        #region 计划库位
        /// <summary>
        /// 计划上架库位编码
        /// </summary> 
        public string RecStorageLocationCode { get; set; }
        #endregion 计划库位

        #region 计划LPN
        /// <summary>
        /// 计划上架LPN
        /// </summary>
        public string RecLpn { get; set; }
        #endregion

        #region 数量属性

        /// <summary>
        /// 可收数量
        /// </summary>
        public decimal CanRecQty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }
        #endregion
    }

    /// <summary>
    /// 校验Sn和物料可否重复扫描传入参数
    /// </summary>
    [Serializable]
    public class CheckSnAndItemProgram : LotData
    {
        #region 物料属性
        /// <summary>
        /// 自定义物料是否需要SN
        /// </summary>
        public bool IsImportedSn { get; set; }

        /// <summary>
        /// 可否序列号管理
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 可否批次管理
        /// </summary>
        public bool IsBatch { get; set; }
        #endregion
    }

    /// <summary>
    /// 标准收货提交数据
    /// </summary>
    [Serializable]
    public class StandardCollectSubmmitData
    {
        #region 界面属性

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 送货通知单Id
        /// </summary>
        public double AsnId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 自定义属性Code
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 自定义属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 送货通知单明细Id
        /// </summary>
        public double? AsnDetailId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 库位Code
        /// </summary>
        public string LocCode { get; set; }

        /// <summary>
        /// Lpn框号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 批次数据
        /// </summary>
        public LotData LotData { get; set; } = new LotData();
        #endregion

        /// <summary>
        /// SN列表
        /// </summary>
        public List<SnData> SnList { get; set; } = new List<SnData>();
    }

    /// <summary>
    /// 收货提交传参
    /// </summary>
    public class SubmitAsnDiskData
    {
        /// <summary>
        /// The constructor always creates SnList as an empty list, so reading it right after
        /// construction never gives null. PackingLabelSnDataList, Lot and StorageLocationData get
        /// no such setup and stay null until assigned. The class has no Serializable attribute,
        /// unlike its neighbours.
        /// </summary>
        public SubmitAsnDiskData()
        {
            // Creating the list here lets callers add serial numbers straight away without a null
            // check. Assigning null through the public setter would still undo this.
            SnList = new List<string>();
        }

        /// <summary>
        /// 送货通知单明细Id
        /// </summary>
        public double AsnDetailId { get; set; }
        /// <summary>
        /// Lpn框号
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 库位Id
        /// </summary>
        public double LocationId { get; set; }
        /// <summary>
        /// 库位Code
        /// </summary>
        public string LocationCode { get; set; }
        /// <summary>
        /// SN列表
        /// </summary>
        public List<string> SnList { get; set; }

        #region 箱号
        /// <summary>
        /// 箱子标贴列表
        /// </summary>
        public List<PackingLabelSnData> PackingLabelSnDataList { get; set; }
        #endregion

        #region 批次
        /// <summary>
        /// 批次信息
        /// </summary>
        public LotData Lot { get; set; }
        #endregion

        #region 库位
        /// <summary>
        /// 库位信息
        /// </summary>
        public StorageLocationData StorageLocationData { get; set; }
        #endregion 库位
    }
}
