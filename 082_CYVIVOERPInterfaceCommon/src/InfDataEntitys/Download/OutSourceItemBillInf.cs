/*
 * Defines a root, serializable, criteria-queryable entity for rows of an outsourcing material
 * list, and the metadata class that maps it to table INF_OS_ITEM_BILL. Each value is a string,
 * decimal or DateTime registered as a static managed Property through
 * P<OutSourceItemBillInf>.Register. Each value is read and written only through GetProperty and
 * SetProperty, so the class declares no ordinary backing fields. OutSourceItemBillInfConfig maps
 * the table and all properties in one MapAllProperties call, with no mapping for any single
 * property in this file. It then enables phantoms on the entity metadata.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    #region  金蝶 获取委外用料清单中间表
    /// <summary>
    /// 金蝶 获取委外用料清单中间表
    /// </summary>
    [Serializable, RootEntity, CriteriaQuery]
    [Label("委外用料清单中间表")]
    public class OutSourceItemBillInf : CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DownloadBaseEntity
    {
        /// <summary>
        /// 委外用料清单单号属性
        /// </summary>
        [Label("委外用料清单单号")]
        public static readonly Property<string> FBillNoProperty = P<OutSourceItemBillInf>.Register(e => e.FBillNo);
        /// <summary>
        /// 委外用料清单单号
        /// </summary>

        public string FBillNo
        {
            // The value comes from the entity's managed property store, keyed by the static
            // FBillNoProperty registered when the type initialises, not from a field.
            get { return this.GetProperty(FBillNoProperty); }
            // Writes through the same FBillNoProperty key, so the getter and anything else that
            // uses this Property object see the stored value.
            set { this.SetProperty(FBillNoProperty, value); }
        }

        /// <summary>
        /// 状态属性
        /// </summary>
        [Label("状态")]
        public static readonly Property<string> FDocumentStatusProperty = P<OutSourceItemBillInf>.Register(e => e.FDocumentStatus);

        /// <summary>
        /// 状态
        /// </summary>

        public string FDocumentStatus
        {
            // The status is plain text and the setter checks it against no list of allowed values,
            // so any string, including null, is stored.
            get { return this.GetProperty(FDocumentStatusProperty); }
            set { this.SetProperty(FDocumentStatusProperty, value); }
        }

        /// <summary>
        /// 委外订单号属性
        /// </summary>
        [Label("委外订单")]
        public static readonly Property<string> FSubReqBillNoProperty = P<OutSourceItemBillInf>.Register(e => e.FSubReqBillNo);
        /// <summary>
        /// 委外订单号
        /// </summary>

        public string FSubReqBillNo
        {
            // The outsourcing order number is stored on its own, and nothing here ties it to
            // FSubReqEntrySeq or SubReqEntryId or checks that they agree.
            get { return this.GetProperty(FSubReqBillNoProperty); }
            set { this.SetProperty(FSubReqBillNoProperty, value); }
        }

        /// <summary>
        /// 委外订单行号属性
        /// </summary>
        [Label("委外订单行号")]
        public static readonly Property<string> FSubReqEntrySeqProperty = P<OutSourceItemBillInf>.Register(e => e.FSubReqEntrySeq);
        /// <summary>
        /// 委外订单行号
        /// </summary>

        public string FSubReqEntrySeq
        {
            // The row number is a string, so any ordering on it is textual: ordinally "10" sorts
            // before "9".
            get { return this.GetProperty(FSubReqEntrySeqProperty); }
            set { this.SetProperty(FSubReqEntrySeqProperty, value); }
        }

        /// <summary>
        /// 采购订单单号属性
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> FPurOrderNoProperty = P<OutSourceItemBillInf>.Register(e => e.FPurOrderNo);
        /// <summary>
        /// 采购订单单号
        /// </summary>

        public string FPurOrderNo
        {
            // The purchase order number is independent of FSubReqBillNo, and neither one is
            // required before the other is set.
            get { return this.GetProperty(FPurOrderNoProperty); }
            set { this.SetProperty(FPurOrderNoProperty, value); }
        }

        /// <summary>
        /// 委外采购订单行号属性
        /// </summary>
        [Label("委外采购订单行号")]
        public static readonly Property<string> FPurOrderEntrySeqProperty = P<OutSourceItemBillInf>.Register(e => e.FPurOrderEntrySeq);
        /// <summary>
        /// 委外采购订单行号
        /// </summary>

        public string FPurOrderEntrySeq
        {
            // Also a string row number, so it has the same textual-ordering behaviour as
            // FSubReqEntrySeq.
            get { return this.GetProperty(FPurOrderEntrySeqProperty); }
            set { this.SetProperty(FPurOrderEntrySeqProperty, value); }
        }

        /// <summary>
        /// 委外产品编码属性
        /// </summary>
        [Label("委外产品编码")]
        public static readonly Property<string> BillItemCodeProperty = P<OutSourceItemBillInf>.Register(e => e.BillItemCode);
        /// <summary>
        /// 委外产品编码
        /// </summary>

        public string BillItemCode
        {
            // The outsourced product code is a separate property from BomItemCode, so product and
            // component codes never share storage.
            get { return this.GetProperty(BillItemCodeProperty); }
            set { this.SetProperty(BillItemCodeProperty, value); }
        }

        /// <summary>
        /// 委外产品数量属性
        /// </summary>
        [Label("委外产品数量")]
        public static readonly Property<decimal> FQtyProperty = P<OutSourceItemBillInf>.Register(e => e.FQty);
        /// <summary>
        /// 委外产品数量
        /// </summary>

        public decimal FQty
        {
            // A decimal property with no range check, so zero or negative quantities are stored as
            // given.
            get { return this.GetProperty(FQtyProperty); }
            set { this.SetProperty(FQtyProperty, value); }
        }

        /// <summary>
        /// 委外产品BOM版本属性
        /// </summary>
        [Label("委外产品BOM版本")]
        public static readonly Property<string> FBomNumberProperty = P<OutSourceItemBillInf>.Register(e => e.FBomNumber);
        /// <summary>
        /// 委外产品BOM版本
        /// </summary>

        public string FBomNumber
        {
            // The BOM version is kept as text rather than as a number, so any comparison between
            // versions is textual.
            get { return this.GetProperty(FBomNumberProperty); }
            set { this.SetProperty(FBomNumberProperty, value); }
        }

        /// <summary>
        /// 供应商属性
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierCodeProperty = P<OutSourceItemBillInf>.Register(e => e.SupplierCode);
        /// <summary>
        /// 供应商
        /// </summary>

        public string SupplierCode
        {
            // The supplier is held as a code string, not as a reference to another entity, so
            // nothing here checks that the supplier exists.
            get { return this.GetProperty(SupplierCodeProperty); }
            set { this.SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 审核时间属性
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime> FApproveDateProperty = P<OutSourceItemBillInf>.Register(e => e.FApproveDate);
        /// <summary>
        /// 审核时间
        /// </summary>

        public DateTime FApproveDate
        {
            // DateTime is a non-nullable value type, so this property cannot hold null to mean
            // that no approval time is known.
            get { return this.GetProperty(FApproveDateProperty); }
            set { this.SetProperty(FApproveDateProperty, value); }
        }

        /// <summary>
        /// 明细内码属性
        /// </summary>
        [Label("明细内码")]
        public static readonly Property<string> BomErpKeyProperty = P<OutSourceItemBillInf>.Register(e => e.BomErpKey);
        /// <summary>
        /// 明细内码
        /// </summary>

        public string BomErpKey
        {
            // The detail key is kept as a string, so keys are compared as text and not as numbers.
            get { return this.GetProperty(BomErpKeyProperty); }
            set { this.SetProperty(BomErpKeyProperty, value); }
        }

        /// <summary>
        /// ERP子库属性
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<string> ErpWarehouseCodeProperty = P<OutSourceItemBillInf>.Register(e => e.ErpWarehouseCode);
        /// <summary>
        /// ERP子库
        /// </summary>

        public string ErpWarehouseCode
        {
            // The warehouse code is a plain string with no lookup or validation against known
            // warehouses.
            get { return this.GetProperty(ErpWarehouseCodeProperty); }
            set { this.SetProperty(ErpWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// BOM物料编码属性
        /// </summary>
        [Label("BOM物料编码")]
        public static readonly Property<string> BomItemCodeProperty = P<OutSourceItemBillInf>.Register(e => e.BomItemCode);
        /// <summary>
        /// BOM物料编码
        /// </summary>

        public string BomItemCode
        {
            // The component material code is separate from BillItemCode, the outsourced product
            // code.
            get { return this.GetProperty(BomItemCodeProperty); }
            set { this.SetProperty(BomItemCodeProperty, value); }
        }

        /// <summary>
        ///未领数量属性
        /// </summary>
        [Label("未领数量")]
        public static readonly Property<decimal> NoPickedQtyProperty = P<OutSourceItemBillInf>.Register(e => e.NoPickedQty);
        /// <summary>
        /// 未领数量
        /// </summary>

        public decimal NoPickedQty
        {
            // The setter does not compare this value with NeedQty, so an unpicked quantity larger
            // than the required quantity is accepted.
            get { return this.GetProperty(NoPickedQtyProperty); }
            set { this.SetProperty(NoPickedQtyProperty, value); }
        }

        /// <summary>
        /// 需求数量属性
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> NeedQtyProperty = P<OutSourceItemBillInf>.Register(e => e.NeedQty);
        /// <summary>
        /// 需求数量
        /// </summary>

        public decimal NeedQty
        {
            // Stored as given, with no link to FQty or UseRate in this class.
            get { return this.GetProperty(NeedQtyProperty); }
            set { this.SetProperty(NeedQtyProperty, value); }
        }

        /// <summary>
        /// 源单行内码属性
        /// </summary>
        [Label("源单行内码")]
        public static readonly Property<string> SubReqEntryIdProperty = P<OutSourceItemBillInf>.Register(e => e.SubReqEntryId);
        /// <summary>
        /// 源单行内码
        /// </summary>

        public string SubReqEntryId
        {
            // The source row internal key is a string and is independent of the textual row number
            // in FSubReqEntrySeq.
            get { return this.GetProperty(SubReqEntryIdProperty); }
            set { this.SetProperty(SubReqEntryIdProperty, value); }
        }

        /// <summary>
        /// 用料比例属性
        /// </summary>
        [Label("用料比例")]
        public static readonly Property<decimal> UseRateProperty = P<OutSourceItemBillInf>.Register(e => e.UseRate);
        /// <summary>
        /// 用料比例
        /// </summary>

        public decimal UseRate
        {
            // UseRate is stored separately and is never derived from FNumerator and FDenominator
            // here, so the three values can disagree.
            get { return this.GetProperty(UseRateProperty); }
            set { this.SetProperty(UseRateProperty, value); }
        }

        /// <summary>
        /// 分子属性
        /// </summary>
        [Label("分子")]
        public static readonly Property<decimal> FNumeratorProperty = P<OutSourceItemBillInf>.Register(e => e.FNumerator);
        /// <summary>
        /// 分子
        /// </summary>

        public decimal FNumerator
        {
            // The numerator is stored as given, and no ratio is computed from it in this class.
            get { return this.GetProperty(FNumeratorProperty); }
            set { this.SetProperty(FNumeratorProperty, value); }
        }

        /// <summary>
        /// 分母属性
        /// </summary>
        [Label("分母")]
        public static readonly Property<decimal> FDenominatorProperty = P<OutSourceItemBillInf>.Register(e => e.FDenominator);
        /// <summary>
        /// 分母
        /// </summary>

        public decimal FDenominator
        {
            // Like every decimal property here, the denominator accepts zero, and this class
            // performs no division with it.
            get { return this.GetProperty(FDenominatorProperty); }
            set { this.SetProperty(FDenominatorProperty, value); }
        }

        /// <summary>
        /// 发料方式属性
        /// </summary>
        [Label("发料方式")]
        public static readonly Property<string> FIssueTypeProperty = P<OutSourceItemBillInf>.Register(e => e.FIssueType);
        /// <summary>
        /// 发料方式
        /// </summary>

        public string FIssueType
        {
            // The issue type is free text, and no allowed values are enforced by the setter.
            get { return this.GetProperty(FIssueTypeProperty); }
            set { this.SetProperty(FIssueTypeProperty, value); }
        }

        /// <summary>
        /// 需求日期属性
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> FNeedDateProperty = P<OutSourceItemBillInf>.Register(e => e.FNeedDate);
        /// <summary>
        /// 需求日期
        /// </summary>

        public DateTime FNeedDate
        {
            // A non-nullable DateTime, so an unset requirement date cannot be told apart from null
            // at this level.
            get { return this.GetProperty(FNeedDateProperty); }
            set { this.SetProperty(FNeedDateProperty, value); }
        }

        /// <summary>
        /// 子项类型属性
        /// </summary>
        [Label("子项类型")]
        public static readonly Property<string> FMaterialTypeProperty = P<OutSourceItemBillInf>.Register(e => e.FMaterialType);
        /// <summary>
        /// 子项类型
        /// </summary>

        public string FMaterialType
        {
            // The component type is plain text, checked by nothing in this class.
            get { return this.GetProperty(FMaterialTypeProperty); }
            set { this.SetProperty(FMaterialTypeProperty, value); }
        }
    }
    #endregion

    #region Meta

    /// <summary>
    /// The generic argument binds this internal metadata class to OutSourceItemBillInf, and nothing
    /// in this file instantiates it.
    /// </summary>
    internal class OutSourceItemBillInfConfig : EntityConfig<OutSourceItemBillInf>
    {
        /// <summary>
        /// Overrides the EntityConfig&lt;OutSourceItemBillInf&gt; hook that holds this entity's
        /// table and metadata setup.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Names the table and maps every property in a single fluent chain, leaving no column
            // override for any single property.
            Meta.MapTable("INF_OS_ITEM_BILL").MapAllProperties();

            // Runs after the table mapping, on the same Meta object, to enable phantoms for this
            // entity.
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
