using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses;
using CYVIVO.MES;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.WMS.Enums;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// 是否关联采购单参数
    /// </summary>
    public class IsNotAsnItemData : LotAttrData
    {
        #region 是否关联采购单物料包装规则返回实体

        /// <summary>
        /// 条码规则
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        ///  条码规则名称
        /// </summary>
        public string ItemPackageRuleName { get; set; }
        /// <summary>   
        ///  包装明细Id
        /// </summary>
        public double ItemPackageRuleDetailId { get; set; }
        /// <summary>   
        /// 包装明细
        /// </summary>
        public string ItemPackageRuleDetailName { get; set; }
        /// <summary>   
        /// 包装明细(ea)
        /// </summary>
        public decimal? PackageQty { get; set; }
        /// <summary>
        /// 是否启用条码规则顺序号
        /// </summary>
        public bool? IsSequence { get; set; }
        /// <summary>
        /// 保质期
        /// </summary>
        public decimal? ShelfLife { get; set; }
        /// <summary>
        /// 保质期单位
        /// </summary>
        public ShelfLifeUnitEnum ShelfLifeUnit { get; set; }
        /// <summary>
        /// 物料表启用自定义属性
        /// </summary>
        public bool ItemEnableExtendProperty { get; set; }
        /// <summary>
        /// 条码规则顺序号
        /// </summary>
        public double? NumberRuleId { get; set; }

        /// <summary>
        /// 条码打印模板
        /// </summary>
        public double? TemplateId { get; set; }
        /// <summary>
        /// 条码打印模板
        /// </summary>
        public string TemplateName { get; set; }
        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool? IsGift { get; set; }
        #endregion

        #region 一箱关联多个包装和相应物料箱标规则的返回字段
        /// <summary>
        /// 箱子包装明细
        /// </summary>
        public double OutItemPackageRuleDetailId { get; set; }
        /// <summary>
        /// 箱子包装明细名称
        /// </summary>
        public string OutItemPackageRuleDetailName { get; set; }
        /// <summary>
        /// 箱子包装明细数量
        /// </summary>
        public decimal? BoxQty { get; set; }

        /// <summary>
        /// 箱条码是否启用条码规则顺序号
        /// </summary>
        public bool? OutIsSequence { get; set; }
        /// <summary>
        /// 箱条码规则顺序号
        /// </summary>
        public double? OutNumberRuleId { get; set; }
        /// <summary>
        /// 箱条码打印模板
        /// </summary>
        public double? OutTemplateId { get; set; }
        /// <summary>
        /// 箱条码打印模板名称
        /// </summary>
        public string OutTemplateName { get; set; }
        #endregion

        #region 托下箱的场景，返回提示信息

        /// <summary>
        /// Hint shown to the operator when boxes sit under a pallet; null or empty means there is
        /// nothing to show.
        /// </summary>
        public string TipMessage { get; set; }
        /// <summary>
        /// Matching hint for the outer box level, kept apart so the inner and outer prompts can
        /// differ.
        /// </summary>
        public string OutTipMsg { get; set; }

        #endregion
    }

    /// <summary>
    /// 记录当前的扫描的SN批次属性值
    /// </summary>
    public class LotAttrData
    {
        #region  批次属性返回字段
        /// <summary>
        /// 是否启用生产日期
        /// </summary>
        public InputType IsProductDate { get; set; }
        /// <summary>
        /// 是否启用失效日期
        /// </summary>
        public InputType IsInvalidDate { get; set; }
        /// <summary>
        /// 采集时间
        /// </summary>
        public InputType IsCollectTime { get; set; }
        /// <summary>
        /// 采购批
        /// </summary>
        public InputType IsProductBatch { get; set; }
        /// <summary>
        /// 是否启用自定义属性5
        /// </summary>
        public InputType IsBatchArr05 { get; set; }
        /// <summary>
        /// 是否启用自定义属性6
        /// </summary>
        public InputType IsBatchArr06 { get; set; }
        /// <summary>
        /// 是否启用自定义属性7
        /// </summary>
        public InputType IsBatchArr07 { get; set; }
        /// <summary>
        /// 是否启用自定义属性8
        /// </summary>
        public InputType IsBatchArr08 { get; set; }
        /// <summary>
        /// 是否启用自定义属性9
        /// </summary>
        public InputType IsBatchArr09 { get; set; }
        /// <summary>
        /// 是否启用自定义属性10
        /// </summary>
        public InputType IsBatchArr10 { get; set; }
        /// <summary>
        /// 是否启用自定义属性11
        /// </summary>
        public InputType IsBatchArr11 { get; set; }
        /// <summary>
        /// 是否启用自定义属性12
        /// </summary>
        public InputType IsBatchArr12 { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
