/*
 * Defines the supplier shipment inspection bill as a root entity that holds delivery, purchase
 * order and lot data, a supplier reference, detail and attachment child lists, and a
 * self-reference that can place one bill under a master bill. Each value is declared as a static
 * registered property descriptor, and the instance accessor reads or writes it through
 * GetProperty/SetProperty or the reference and list helpers, not through backing fields. Two
 * overrides give BillBase the supplier id and the detail list. The internal config class maps the
 * entity to table IQC_SUP_SHIP_BILL and then adjusts individual columns.
 */
using System;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Common.Prints;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 供应商出货检单
    /// </summary>
    [Label("供应商出货检验（供方）")]
    [ConditionQueryType(typeof(SupplierShipBillCriteria))]
    [EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(ValueConfig))]
    [EntityWithConfig(typeof(MergeBillsDayConfig))]
    [BillPrintable(typeof(SupplierShipBillPrintable))]
    [DisplayMember("No")]
    [Serializable]
    [RootEntity]
    public class SupplierShipBill : BillBase
    {
        #region 构造函数
        public SupplierShipBill() { }
        #endregion

        #region 属性
        ///<summary>
        /// 批次号
        ///</summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<SupplierShipBill>.Register(e => e.LotCode);

        public virtual string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        ///<summary>
        /// 采购单ID
        ///</summary>
        [Label("采购单ID")]
        public static readonly Property<Double?> PoIdProperty = P<SupplierShipBill>.Register(e => e.PoId);

        /// <summary>
        /// PoId and AsnId are nullable doubles, so a bill can be saved without either linked id,
        /// whereas AsnNo below is marked Required.
        /// </summary>
        public virtual Double? PoId
        {
            get 
            { return GetProperty(PoIdProperty); }
            set { SetProperty(PoIdProperty, value); }
        }
        ///<summary>
        /// 采购单号
        ///</summary>
        [Label("采购单号")]
        public static readonly Property<String> PoNoProperty = P<SupplierShipBill>.Register(e => e.PoNo);
        public virtual String PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }
        ///<summary>
        /// 送货单ID
        ///</summary>
        [Label("送货单ID")]
        public static readonly Property<Double?> AsnIdProperty = P<SupplierShipBill>.Register(e => e.AsnId);

        public virtual Double? AsnId
        {
            get
            { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }
        ///<summary>
        /// 送货单号
        ///</summary>
        [Label("送货单号")]
        [Required]
        public static readonly Property<String> AsnNoProperty = P<SupplierShipBill>.Register(e => e.AsnNo);
        public virtual String AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }
        ///<summary>
        /// 送货单明细ID
        ///</summary>
        [Label("送货单明细ID")]
        public static readonly Property<String> AsnDtlIdProperty = P<SupplierShipBill>.Register(e => e.AsnDtlId);
        /// <summary>
        /// Unlike PoId and AsnId, the delivery note detail id is held as a string.
        /// </summary>
        public virtual String AsnDtlId
        {
            get { return GetProperty(AsnDtlIdProperty); }
            set { SetProperty(AsnDtlIdProperty, value); }
        }
        ///<summary>
        /// 供应商编码
        ///</summary>
        [Label("供应商编码")]
        [Required]
        public static readonly IRefIdProperty SupplierIdProperty = P<SupplierShipBill>.RegisterRefId(e => e.SupplierId);
        /// <summary>
        /// The getter casts the nullable reference id to a non-nullable double, so it expects a
        /// supplier to have been assigned; SupplierProperty below is registered against this same
        /// id property.
        /// </summary>
        public double SupplierId
        {
            get { return (double)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        
        /// <summary>
        /// Passing SupplierIdProperty binds the Supplier entity reference to that id, so the entity
        /// and the id are one reference, not two separate values.
        /// </summary>
        [Required]
        public static readonly RefEntityProperty<Supplier> SupplierProperty =
            P<SupplierShipBill>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity<Supplier>(SupplierProperty); }
            set
            { SetRefEntity(SupplierProperty, value); }
        }
        /// <summary>
        /// 附件
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<SupplierShipBillAttachment>> SupplierShipBillAttachmentListProperty = P<SupplierShipBill>.RegisterList(e => e.SupplierShipBillAttachmentList);
        /// <summary>
        /// Only a getter is exposed: callers change the list's contents through GetLazyList's
        /// result and never replace the list itself.
        /// </summary>
        public EntityList<SupplierShipBillAttachment> SupplierShipBillAttachmentList
        {
            get { return GetLazyList(SupplierShipBillAttachmentListProperty); }
        }

        ///<summary>
        /// 检验明细
        ///</summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<SupplierShipBillDetail>> DetailListProperty = P<SupplierShipBill>.RegisterList(e => e.DetailList);

        public EntityList<SupplierShipBillDetail> DetailList
        {
            get
            {
                return GetLazyList(DetailListProperty);
            }
        }

        /// <summary>
        /// Gives BillBase the supplier id as the bill's context source.
        /// </summary>
        public override double ContextSourceId => this.SupplierId;

        /// <summary>
        /// Exposes DetailList to BillBase through its untyped BillDetails member.
        /// </summary>
        public override EntityList BillDetails => this.DetailList;
        #endregion

        #region 检验单

        /// <summary>
        /// 父单据（主单据）ID
        /// </summary>
        [Label("主单据")]
        public static readonly IRefIdProperty MasterBillIdProperty = P<SupplierShipBill>.RegisterRefId(e=>e.MasterBillId, ReferenceType.Parent);

        /// <summary>
        /// Registered with ReferenceType.Parent, so a bill can hang under another SupplierShipBill;
        /// null means the bill has no master.
        /// </summary>
        public double? MasterBillId
        {
            get { return (double?)GetRefNullableId(MasterBillIdProperty); }
            set { SetRefNullableId(MasterBillIdProperty, value); }
        }

        /// <summary>
        /// 父单据
        /// </summary>
        public static readonly RefEntityProperty<SupplierShipBill> MasterBillProperty = P<SupplierShipBill>.RegisterRef<SupplierShipBill>(e => e.MasterBill, MasterBillIdProperty);

        /// <summary>
        /// Resolves the master bill through MasterBillIdProperty, the same id MasterBillId reads.
        /// </summary>
        public SupplierShipBill MasterBill
        {
            get { return GetRefEntity(MasterBillProperty); }
            set
            { SetRefEntity(MasterBillProperty, value);}
        }
        /// <summary>
        /// 子单据
        /// </summary>
        [Label("子单据")]
        public static readonly ListProperty<EntityList<SupplierShipBill>> SupplierShipChildBillListProperty =
            P<SupplierShipBill>.RegisterList(e => e.SupplierShipChildBillList);

        /// <summary>
        /// The other side of the MasterBill reference: bills whose MasterBillId points at this
        /// bill.
        /// </summary>
        public EntityList<SupplierShipBill> SupplierShipChildBillList
        {
            get { return GetLazyList(SupplierShipChildBillListProperty); }
        }

        ///<summary>
        /// 供应商编码
        ///</summary>
        [Label("供应商编码")]
        public static readonly Property<String> SupplierCodeProperty = P<SupplierShipBill>.RegisterView(e => e.SupplierCode, p => p.Supplier.Code);
        /// <summary>
        /// View property with no setter, derived through the lambda from the referenced Supplier's
        /// Code; SupplierName and InspectionModeName below follow the same pattern from
        /// Supplier.Name and InspectionMode.Name.
        /// </summary>
        public String SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
        }
        ///<summary>
        /// 供应商名称
        ///</summary>
        [Label("供应商名称")]
        public static readonly Property<String> SupplierNameProperty = P<SupplierShipBill>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        public String SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }

        ///<summary>
        /// 检验方式
        ///</summary>
        [Label("检验方式")]
        public static readonly Property<String> InspectionModeNameProperty = P<SupplierShipBill>.RegisterView(e => e.InspectionModeName, p => p.InspectionMode.Name);
        public String InspectionModeName
        {
            get { return GetProperty(InspectionModeNameProperty); }
        }
        #endregion
    }

    #region 配置
    internal class SupplierShipBillConfig : EntityConfig<SupplierShipBill>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property first; the lines after it only
            // override settings for specific columns.
            Meta.MapTable("IQC_SUP_SHIP_BILL")
                .MapAllProperties();

            // The self-reference column gets no foreign key and is made optional, so bills without
            // a master can be stored with a null MasterBillId.
            Meta.Property(SupplierShipBill.MasterBillIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(SupplierShipBill.MasterBillIdProperty).ColumnMeta.IsRequired = false;

            // Column lengths: 400 for Memo and 3000 each for BatchNo, PoNo and AsnNo.
            Meta.Property(BillBase.MemoProperty).ColumnMeta.HasLength(400);
            Meta.Property(BillBase.BatchNoProperty).ColumnMeta.HasLength(3000);
            Meta.Property(SupplierShipBill.PoNoProperty).ColumnMeta.HasLength(3000);
            Meta.Property(SupplierShipBill.AsnNoProperty).ColumnMeta.HasLength(3000);

            // FailedListAuditorsDisplay is left out of the table, so its value is not stored in a
            // column.
            Meta.Property(BillBase.FailedListAuditorsDisplayProperty).DontMapColumn();

            Meta.EnablePhantoms();
            // Adds an index on the CreateDate column inherited from DataEntity.
            Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }
    #endregion
}
