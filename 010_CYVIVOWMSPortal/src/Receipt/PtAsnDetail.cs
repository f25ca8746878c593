/*
 * Defines the portal ASN detail line, a child entity of PtAsn built on BaseAsnDetail, together
 * with its persistence configuration and a post-save handler. The entity holds a strong reference
 * to its parent ASN and exposes read-only view properties drawn through that reference, the
 * purchase order detail and its own expected quantity. It also carries batch input flags, package
 * rule data and quantity fields that are held in memory only. The config maps the entity to
 * ASN_DTL, keeps those in-memory properties out of column mapping, and forbids a repeated line
 * number within one ASN. After an insert or update is submitted, the handler asks AsnService to
 * refresh the linked purchase order detail's state.
 */
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.WMS;

namespace CYVIVO.WMS.Portal.Receipt
{
    /// <summary>
    /// Child entity of an ASN. LineNo is the member shown when a row is displayed, and the
    /// duplicate rule in PtAsnDetailConfig uses the same LineNo.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("ASN明细(门户)")]
    [DisplayMember("LineNo")]
    public class PtAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// A newly built detail starts with all eleven batch input flags set to FromScanData.
        /// ConfigMeta keeps these flags out of column mapping, so no ASN_DTL column supplies them,
        /// and they keep this default until code changes them.
        /// </summary>
        public PtAsnDetail()
        {
            IsProductDate = InputType.FromScanData;
            IsInvalidDate = InputType.FromScanData;
            IsProductBatch = InputType.FromScanData;
            IsBatchArr05 = InputType.FromScanData;
            IsBatchArr06 = InputType.FromScanData;
            IsBatchArr07 = InputType.FromScanData;
            IsBatchArr08 = InputType.FromScanData;
            IsBatchArr09 = InputType.FromScanData;
            IsBatchArr10 = InputType.FromScanData;
            IsBatchArr11 = InputType.FromScanData;
            IsBatchArr12 = InputType.FromScanData;
        }

        #region 属性

        /// <summary>
        /// Redeclared with new so that this entity's parent reference and its navigation property
        /// resolve to the portal PtAsn type. The reference is strong, and the duplicate rule below
        /// pairs this id with LineNo.
        /// </summary>
        [Label("ASN管理")]
        public new static readonly IRefIdProperty AsnIdProperty = P<PtAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Strong);
        public new static readonly RefEntityProperty<PtAsn> AsnProperty = P<PtAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// View properties are read-only and get their values through a navigation path. AsnNo
        /// follows Asn to No, so it is only meaningful once the parent reference can be resolved.
        /// </summary>
        [Label("AsnNo")]
        public static readonly Property<string> AsnNoProperty = P<PtAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        /// <summary>
        /// Follows the PurchaseOrderDetail reference declared on the base class to the purchase
        /// order line's LineNo.
        /// </summary>
        [Label("采购单行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<PtAsnDetail>.RegisterView(e => e.PurchaseOrderDetailLineNo, p => p.PurchaseOrderDetail.LineNo);
        [Label("备货进度")]
        public static readonly Property<int> AsnPrepareStateProperty = P<PtAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// Reads the same Asn.AsnSource path as AsnSourceProperty below, but typed as int rather
        /// than the AsnSource enum.
        /// </summary>
        [Label("来源")]
        public static readonly Property<int> AsnAsnSourceProperty = P<PtAsnDetail>.RegisterView(e => e.AsnAsnSource, p => p.Asn.AsnSource);
        /// <summary>
        /// Has no Label attribute. The getter's summary names it as the document type.
        /// </summary>
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<PtAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);
        /// <summary>
        /// Unlike the other view properties, this path reads the detail's own ExpectQty instead of
        /// going through Asn.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<PtAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);
        /// <summary>
        /// Mirrors the parent ASN's IsEnableDelivery flag onto each line.
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<PtAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<PtAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);

        /// <summary>
        /// Eleven nullable input-type flags hide the base class members of the same names.
        /// ConfigMeta marks every one of them DontMapColumn, so they exist only in memory.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<PtAsnDetail>.Register(e => e.IsProductDate);
        public static readonly Property<InputType?> IsInvalidDateProperty = P<PtAsnDetail>.Register(e => e.IsInvalidDate);
        public static readonly Property<InputType?> IsProductBatchProperty = P<PtAsnDetail>.Register(e => e.IsProductBatch);
        public static readonly Property<InputType?> IsBatchArr05Property = P<PtAsnDetail>.Register(e => e.IsBatchArr05);
        public static readonly Property<InputType?> IsBatchArr06Property = P<PtAsnDetail>.Register(e => e.IsBatchArr06);
        public static readonly Property<InputType?> IsBatchArr07Property = P<PtAsnDetail>.Register(e => e.IsBatchArr07);
        public static readonly Property<InputType?> IsBatchArr08Property = P<PtAsnDetail>.Register(e => e.IsBatchArr08);
        public static readonly Property<InputType?> IsBatchArr09Property = P<PtAsnDetail>.Register(e => e.IsBatchArr09);
        public static readonly Property<InputType?> IsBatchArr10Property = P<PtAsnDetail>.Register(e => e.IsBatchArr10);
        public static readonly Property<InputType?> IsBatchArr11Property = P<PtAsnDetail>.Register(e => e.IsBatchArr11);
        public static readonly Property<InputType?> IsBatchArr12Property = P<PtAsnDetail>.Register(e => e.IsBatchArr12);

        /// <summary>
        /// The package rule name, detail id, unit name and detail quantity below are all excluded
        /// from column mapping in ConfigMeta.
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<PtAsnDetail>.Register(e => e.ItemPackageRuleName);

        [Label("包装规则明细Id")]
        public static readonly Property<double> PtItemPackageRuleDetailIdProperty = P<PtAsnDetail>.Register(e => e.PtItemPackageRuleDetailId);
       
        [Label("包装单位名称")]
        public static readonly Property<string> PtPackageUnitNameProperty = P<PtAsnDetail>.Register(e => e.PtPackageUnitName);
       
        [Label("包装规则明细数量")]
        public static readonly Property<decimal> PtItemPackageRuleDetailQtyProperty = P<PtAsnDetail>.Register(e => e.PtItemPackageRuleDetailQty);

        /// <summary>
        /// Registered without a label. The getter's summary calls it whether batch attributes were
        /// changed. It is not mapped to a column.
        /// </summary>
        public static readonly Property<bool> HasLotChangeProperty = P<PtAsnDetail>.Register(e => e.HasLotChange);
        /// <summary>
        /// Not stored. It holds a value set by the caller and is not derived here.
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<PtAsnDetail>.Register(e => e.NotRecQty);

        /// <summary>
        /// Not stored, like NotRecQty. This class gives it no computation.
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<PtAsnDetail>.Register(e => e.UnbuiltQty);

        /// <summary>
        /// A flag with no label or summary. ConfigMeta keeps it out of column mapping.
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<PtAsnDetail>.Register(e => e.HasIsUpExpect);

        /// <summary>
        /// ASN管理Id
        /// </summary>
        public double AsnId
        {
            // The id is read and written through the ref-id API, so it can be set without loading
            // the PtAsn entity.
            get => GetRefId(AsnIdProperty);
            set => SetRefId(AsnIdProperty, value);
        }

        /// <summary>
        /// ASN管理
        /// </summary>
        public new PtAsn Asn
        {
            // Goes through the hiding AsnProperty, so callers get a PtAsn instead of the base
            // class's parent type.
            get => GetRefEntity(AsnProperty);
            set => SetRefEntity(AsnProperty, value);
        }

        /// <summary>
        /// AsnNo
        /// </summary>
        public string AsnNo => GetProperty(AsnNoProperty);

        /// <summary>
        /// 采购单行号
        /// </summary>
        public string PurchaseOrderDetailLineNo => GetProperty(PurchaseOrderDetailLineNoProperty);

        /// <summary>
        /// 备货进度
        /// </summary>
        public int AsnPrepareState => GetProperty(AsnPrepareStateProperty);

        /// <summary>
        /// 来源
        /// </summary>
        public int AsnAsnSource => GetProperty(AsnAsnSourceProperty);

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType AsnOrderType => GetProperty(AsnOrderTypeProperty);

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal PtExpectQty => GetProperty(PtExpectQtyProperty);

        /// <summary>
        /// 启用送货明细
        /// </summary>
        public bool IsEnableDelivery => GetProperty(IsEnableDeliveryProperty);

        /// <summary>
        /// 来源
        /// </summary>
        public AsnSource AsnSource => GetProperty(AsnSourceProperty);

        /// <summary>
        /// IsProductDate
        /// </summary>
        public new InputType? IsProductDate { get => GetProperty(IsProductDateProperty); set => SetProperty(IsProductDateProperty, value); }
        /// <summary>
        /// IsInvalidDate
        /// </summary>
        public new InputType? IsInvalidDate { get => GetProperty(IsInvalidDateProperty); set => SetProperty(IsInvalidDateProperty, value); }
        /// <summary>
        /// IsProductBatch
        /// </summary>
        public new InputType? IsProductBatch { get => GetProperty(IsProductBatchProperty); set => SetProperty(IsProductBatchProperty, value); }
        /// <summary>
        /// IsBatchArr05
        /// </summary>
        public new InputType? IsBatchArr05 { get => GetProperty(IsBatchArr05Property); set => SetProperty(IsBatchArr05Property, value); }
        /// <summary>
        /// IsBatchArr06
        /// </summary>
        public new InputType? IsBatchArr06 { get => GetProperty(IsBatchArr06Property); set => SetProperty(IsBatchArr06Property, value); }
        /// <summary>
        /// IsBatchArr07
        /// </summary>
        public new InputType? IsBatchArr07 { get => GetProperty(IsBatchArr07Property); set => SetProperty(IsBatchArr07Property, value); }
        /// <summary>
        /// IsBatchArr08
        /// </summary>
        public new InputType? IsBatchArr08 { get => GetProperty(IsBatchArr08Property); set => SetProperty(IsBatchArr08Property, value); }
        /// <summary>
        /// IsBatchArr09
        /// </summary>
        public new InputType? IsBatchArr09 { get => GetProperty(IsBatchArr09Property); set => SetProperty(IsBatchArr09Property, value); }
        /// <summary>
        /// IsBatchArr10
        /// </summary>
        public new InputType? IsBatchArr10 { get => GetProperty(IsBatchArr10Property); set => SetProperty(IsBatchArr10Property, value); }
        /// <summary>
        /// IsBatchArr11
        /// </summary>
        public new InputType? IsBatchArr11 { get => GetProperty(IsBatchArr11Property); set => SetProperty(IsBatchArr11Property, value); }
        /// <summary>
        /// IsBatchArr12
        /// </summary>
        public new InputType? IsBatchArr12 { get => GetProperty(IsBatchArr12Property); set => SetProperty(IsBatchArr12Property, value); }
        
        /// <summary>
        /// 包装规则
        /// </summary>
        public string ItemPackageRuleName
        {
            get => GetProperty(ItemPackageRuleNameProperty);
            set => SetProperty(ItemPackageRuleNameProperty, value);
        }

        /// <summary>
        /// 包装规则明细Id
        /// </summary>
        public double PtItemPackageRuleDetailId
        {
            get { return GetProperty(PtItemPackageRuleDetailIdProperty); }
            set { SetProperty(PtItemPackageRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// 包装单位名称
        /// </summary>
        public string PtPackageUnitName
        {
            get { return GetProperty(PtPackageUnitNameProperty); }
            set { SetProperty(PtPackageUnitNameProperty, value); }
        }

        /// <summary>
        /// 包装规则明细数量
        /// </summary>
        public decimal PtItemPackageRuleDetailQty
        {
            get { return GetProperty(PtItemPackageRuleDetailQtyProperty); }
            set { SetProperty(PtItemPackageRuleDetailQtyProperty, value); }
        }

        /// <summary>
        /// 是否修改批次属性
        /// </summary>
        public bool HasLotChange
        {
            get => GetProperty(HasLotChangeProperty);
            set => SetProperty(HasLotChangeProperty, value);
        }

        /// <summary>
        /// 采购单未收数量
        /// </summary>
        public decimal NotRecQty
        {
            get => GetProperty(NotRecQtyProperty);
            set => SetProperty(NotRecQtyProperty, value);
        }

        /// <summary>
        /// 未建单未收数量
        /// </summary>
        public decimal UnbuiltQty
        {
            get => GetProperty(UnbuiltQtyProperty);
            set => SetProperty(UnbuiltQtyProperty, value);
        }

        public bool HasIsUpExpect
        {
            get { return GetProperty(HasIsUpExpectProperty); }
            set { SetProperty(HasIsUpExpectProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Configures ASN_DTL mapping and validation for PtAsnDetail. It is internal, so only this
    /// assembly refers to it directly.
    /// </summary>
    internal class PtAsnDetailConfig : EntityConfig<PtAsnDetail>
    {
        /// <summary>
        /// Keeps the base validations and then adds the portal line number rule.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            rules.AddRule(new NotDuplicateRule
            {
                Properties = { PtAsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty },
                MessageBuilder = o => "已经存在相同的行号".L10N()
            }, new RuleMeta() { Scope = EntityStatusScopes.Adding | EntityStatusScopes.Modifying });
        }

        protected override void ConfigMeta()
        {
            // Every property is mapped first, and the DontMapColumn calls after it take the
            // in-memory properties back out. If those calls were dropped, the ASN_DTL mapping
            // would expect columns for these properties.
            Meta.MapTable("ASN_DTL").MapAllProperties();
            //不映射数据库字段
            Meta.Property(PtAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(PtAsnDetail.IsBatchArr12Property).DontMapColumn();

            // Lot change, package rule fields and both quantity fields are computed or supplied
            // values that have no ASN_DTL column.
            Meta.Property(PtAsnDetail.HasLotChangeProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.PtItemPackageRuleDetailIdProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.PtPackageUnitNameProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.PtItemPackageRuleDetailQtyProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(PtAsnDetail.UnbuiltQtyProperty).DontMapColumn();

            Meta.Property(PtAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            // Turns on phantom support for this entity's mapping.
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// ASN明细保存后回写采购订单
    /// </summary>
    [DisplayName("ASN明细保存后事件")]
    [Description("ASN明细保存后回写采购订单")]
    public class PtAsnDetailSubmitted : OnSubmitted<PtAsnDetail>
    {
        /// <summary>
        /// Runs after a PtAsnDetail is submitted and syncs the purchase order from the line.
        /// </summary>
        protected override void Invoke(PtAsnDetail entity, EntitySubmittedEventArgs e)
        {
            // Deletes and any other actions skip the sync. Only an insert or an update triggers
            // it.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // PurchaseOrderDetailId is nullable. A null value, or one of 0 or less such as an
                // ASN line with no purchase order behind it, skips the service call.
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    // The AsnService instance is resolved from the runtime container each time the
                    // handler runs.
                    var asnService = AppRuntime.Service.Resolve<AsnService>();

                    // Passes a one-element id list holding this line's purchase order detail id,
                    // with null as the second argument.
                    asnService.UpdatePurchaseOrderState(new List<double>() { entity.PurchaseOrderDetailId.Value }, null);
                }
            }
        }
    }
}
