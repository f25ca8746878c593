using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Common.Datas
{ 
    /// <summary>
    /// 打包终端扫描绑定数据对象
    /// </summary>
    [Serializable]
    public class PcScanBindData
    {
        /// <summary>
        /// 是否打印日志
        /// </summary>
        public bool IsLog { get; set; }
        /// <summary>
        /// 包装数量
        /// </summary>
        public int PackQty { get; set; }
        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal PackQtyFull { get; set; }
        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal ProductQty { get; set; }
        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal ProductQtyFull { get; set; }
        /// <summary>
        /// 规则编号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 包装规则编码
        /// </summary>
        public string ItemPackageRuleCode { get; set; }
        /// <summary>
        /// 包装类型名称
        /// </summary>
        public string PackingTypeName { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 物料描述
        /// </summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>
        /// 照片名
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// 系统数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 操作类型： 打包、拆包
        /// </summary>
        public string OpType { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string CreateByName { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime CreateByDate { get; set; }
        /// <summary>
        /// 包装箱号
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 是否满箱? 20221022,打包绑定时如果快速标签扫描数量满箱了, 这里把flag设置为true
        /// 方便客户端对满箱进行判断
        /// </summary>
        public bool IsFull { get; set; }
    }
}
