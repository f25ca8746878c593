using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Packages;
using System.Collections.Generic;

namespace CYVIVO.WMS.Common.Datas
{ 
    /// <summary>
    /// 整合扫描标签返回对象
    /// </summary>
    public class WholeScanLabelReturnDataAllot
    {
        /// <summary>
        /// 扫码值
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// 是否序列号
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 是否是混物料标签
        /// </summary>
        public bool IsMixLabel { get; set; }
        /// <summary>
        /// 内部包装箱号
        /// </summary>
        public List<string> ReplacePackageNos { get; set; } = new List<string>();
        /// <summary>
        /// 可拆分部分数据集合
        /// </summary>
        public List<PackSnDataAllot> PackSnDatas { get; set; } = new List<PackSnDataAllot>();
    }

    /// <summary>
    /// 整合扫描标签返回对象-可拆分部分数据
    /// </summary>
    public class PackSnDataAllot
    {
        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }
        /// <summary>
        /// 托盘号
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 条码状态
        /// </summary>
        public string OnhandState { get; set; }
        /// <summary>
        /// 货主编码 （可拆分标签转换为 no）
        /// </summary>
        public string StorerCode { get; set; }
        /// <summary>
        /// 项目编码 (可拆分标签转换为 projectNo)
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 任务编码 （可拆分标签转换为 taskNo）
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 来源单据 （可拆分标签转换为 soNo）
        /// </summary>
        public string SoNo { get; set; }
        /// <summary>
        /// 明细行号 （可拆分标签转换为 dtlLineNo）
        /// </summary>
        public string DtlLineNo { get; set; }
        /// <summary>
        /// 二级行号 （可拆分标签转换为 secondLineNo）
        /// </summary>
        public string SecondLineNo { get; set; }
        /// <summary>
        /// 是否库位码
        /// </summary>
        public bool IsLocationSn { get; set; }
        /// <summary>
        /// 条码Id
        /// </summary>
        public double LabelId { get; set; }
        /// <summary>
        /// SN条码
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ItemId { get; set; }
        /// <summary>
        /// 批次码
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 批次码
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 条码数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 包装规则ID
        /// </summary>
        public double? ItemPackageRuleId { get; set; }
        /// <summary>
        /// 包装类型ID
        /// </summary>
        public double? PackingTypeId { get; set; }
        /// <summary>
        /// 是否PCB物料
        /// </summary>
        public bool IsPcbItem { get; set; }
        /// <summary>
        /// 包装块数
        /// </summary>
        public int XPlateQty { get; set; }
        /// <summary>
        /// 单板量
        /// </summary>
        public int SetQty { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName { get; set; }
    }
}
