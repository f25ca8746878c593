/*
 * Holds one spare-part inspection record for received purchase goods and maps it to the
 * Asn_SparePartCheck table. Each stored value is a managed property registered once as a static
 * field and read or written through GetProperty/SetProperty, so values live in the entity's
 * property store rather than in backing fields. Two references tie a record to a receipt header
 * (PurAsn) and to one receipt line (PurAsnDetail). Three optional references hold the inspectors
 * for up to three levels. The remaining properties are read-only views whose values are read along
 * paths through the header and line references.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using CYVIVO.ObjectModel;
using CYVIVO.PO;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Receipt.SparePartChecks
{
    // 配置
    internal class SparePartCheckConfig : EntityConfig<SparePartCheck>
    {
        /// <summary>
        /// Builds the table metadata: MapAllProperties maps every registered property to a column
        /// first, and only after that is the Remark column adjusted on its own.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("Asn_SparePartCheck")
             .MapAllProperties();
            // Remark is the only column whose length the config sets explicitly; every other
            // column keeps what MapAllProperties gave it.
            Meta.Property(SparePartCheck.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// 概述：备件验收实体类
    /// </summary>
    [Serializable]
    [CYVIVO.RootEntity,EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [ConditionQueryType(typeof(SparePartCheckCriteria))]
    [Label("备件验收")]
    public class SparePartCheck : DataEntity
    {
        #region 属性

        /// <summary>
        /// 属性[验收单号]的静态定义
        /// </summary>
        [Label("验收单号")]
        public static readonly Property<string> NoProperty = P<SparePartCheck>.Register(e => e.No);
        /// <summary>
        /// 获取或设置属性[验收单号]值
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            // Every write goes through SetProperty into the managed property store, because no
            // backing field exists to assign directly.
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 属性[采购入库]的静态定义
        /// </summary>
        [Label("采购入库")]
        public static readonly IRefIdProperty PurAsnIdProperty =
            P<SparePartCheck>.RegisterRefId(e => e.PurAsnId);
        /// <summary>
        /// 获取或设置属性[采购入库]引用编号。
        /// </summary>
        [Reference()]
        public double PurAsnId
        {
            // GetRefId's result is cast to a non-nullable double, so the header id has no empty
            // state, unlike the three inspector ids further down.
            get { return (double)GetRefId(PurAsnIdProperty); }
            set { SetRefId(PurAsnIdProperty, value); }
        }
        /// <summary>
        /// Pairs the PurAsn entity with PurAsnIdProperty, so the id and the entity describe one
        /// reference. The supplier, PO number, delivery number and warehouse views below all read
        /// through this pairing.
        /// </summary>
        public static readonly RefEntityProperty<PurAsn> PurAsnProperty
            = P<SparePartCheck>.RegisterRef(e => e.PurAsn, PurAsnIdProperty);
        /// <summary>
        /// 获取或设置采购入库
        /// </summary>
        public PurAsn PurAsn
        {
            // The entity is resolved through the id it was paired with at registration, so
            // changing PurAsnId changes what this getter returns.
            get { return this.GetRefEntity(PurAsnProperty); }
            set { this.SetRefEntity(PurAsnProperty, value); }
        }

        /// <summary>
        /// 属性[收货明细]的静态定义
        /// </summary>
        [Label("收货明细")]
        public static readonly IRefIdProperty PurAsnDetailIdProperty =
            P<SparePartCheck>.RegisterRefId(e => e.PurAsnDetailId, ReferenceType.Parent);
        /// <summary>
        /// 获取或设置属性[收货明细]引用编号。
        /// </summary>
        [Reference()]
        public double PurAsnDetailId
        {
            // Unlike the header reference, this id is registered with ReferenceType.Parent, which
            // marks the receipt line as this record's parent in the framework's reference model.
            get { return (double)GetRefId(PurAsnDetailIdProperty); }
            set { SetRefId(PurAsnDetailIdProperty, value); }
        }
        /// <summary>
        /// The item code and name, PO line number and received quantity views all read through this
        /// line reference.
        /// </summary>
        public static readonly RefEntityProperty<PurAsnDetail> PurAsnDetailProperty
            = P<SparePartCheck>.RegisterRef(e => e.PurAsnDetail, PurAsnDetailIdProperty);
        /// <summary>
        /// 获取或设置收货明细
        /// </summary>
        public PurAsnDetail PurAsnDetail
        {
            get { return this.GetRefEntity(PurAsnDetailProperty); }
            set { this.SetRefEntity(PurAsnDetailProperty, value); }
        }

        /// <summary>
        /// 属性[合格数量(主)]的静态定义
        /// </summary>
        [Label("合格数量(主)")]
        public static readonly Property<decimal?> QualifiedQtyProperty =
            P<SparePartCheck>.Register(e => e.QualifiedQty);
        /// <summary>
        /// 获取或设置属性[合格数量(主)]值
        /// </summary>
        public decimal? QualifiedQty
        {
            // Nullable, so an unset count reads as null and stays distinct from a recorded zero.
            get { return GetProperty(QualifiedQtyProperty); }
            set { this.SetProperty(QualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 属性[不合格数(主)]的静态定义
        /// </summary>
        [Label("不合格数(主)")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty =
            P<SparePartCheck>.Register(e => e.UnQualifiedQty);
        /// <summary>
        /// 获取或设置属性[不合格数(主)]值
        /// </summary>
        public decimal? UnQualifiedQty
        {
            // The class itself enforces no relation between this value, QualifiedQty and the
            // received ActualQty. For example, 8 qualified and 3 unqualified against 10 received
            // is not rejected here.
            get { return GetProperty(UnQualifiedQtyProperty); }
            set { this.SetProperty(UnQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 属性[验收状态]的静态定义
        /// </summary>
        [Label("验收状态")]
        public static readonly Property<SparePartCheckStatus> SparePartCheckStatusProperty =
            P<SparePartCheck>.Register(e => e.SparePartCheckStatus);
        /// <summary>
        /// 获取或设置属性[验收状态]值
        /// </summary>
        public SparePartCheckStatus SparePartCheckStatus
        {
            // Unlike the two result fields, the status is not nullable, so reading it always
            // yields an enum value.
            get { return GetProperty(SparePartCheckStatusProperty); }
            set { this.SetProperty(SparePartCheckStatusProperty, value); }
        }

        /// <summary>
        /// 属性[验收结果]的静态定义
        /// </summary>
        [Label("验收结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty =
            P<SparePartCheck>.Register(e => e.InspectionResult);
        /// <summary>
        /// 获取或设置属性[验收结果]值
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // Nullable, so a record can exist with no result given; the additional inspection
            // result below uses the same enum.
            get { return GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 属性[加验结果]的静态定义
        /// </summary>
        [Label("加验结果")]
        public static readonly Property<InspectionResult?> InspectionResult2Property =
            P<SparePartCheck>.Register(e => e.InspectionResult2);
        /// <summary>
        /// 获取或设置属性[加验结果]值
        /// </summary>
        public InspectionResult? InspectionResult2
        {
            // Stored separately from InspectionResult, so recording this value leaves the first
            // result in place.
            get { return GetProperty(InspectionResult2Property); }
            set { this.SetProperty(InspectionResult2Property, value); }
        }

        /// <summary>
        /// 属性[判退原因]的静态定义
        /// </summary>
        [Label("判退原因")]
        public static readonly Property<string> RejectReasonProperty =
            P<SparePartCheck>.Register(e => e.RejectReason);
        /// <summary>
        /// 获取或设置属性[判退原因]值
        /// </summary>
        public string RejectReason
        {
            // Free text with no length set in the config, so its column takes whatever
            // MapAllProperties assigns.
            get { return GetProperty(RejectReasonProperty); }
            set { this.SetProperty(RejectReasonProperty, value); }
        }

        /// <summary>
        /// 属性[一级验收员]的静态定义
        /// </summary>
        [Label("一级验收员")]
        public static readonly IRefIdProperty InspectorIdProperty =
            P<SparePartCheck>.RegisterRefId(e => e.InspectorId);
        /// <summary>
        /// 获取或设置属性[一级验收员]引用编号。
        /// </summary>
        [Reference()]
        public double? InspectorId
        {
            // GetRefNullableId is used for every inspector level, so an unassigned inspector reads
            // as null instead of a zero id.
            get { return (double?)GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// All three inspector levels point at Employee, each through its own id property; nothing
        /// here stops one employee from filling more than one level.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> InspectorProperty
            = P<SparePartCheck>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// 获取或设置一级验收员
        /// </summary>
        public CYVIVO.Resources.Employees.Employee Inspector
        {
            get { return this.GetRefEntity(InspectorProperty); }
            set { this.SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 属性[二级验收员]的静态定义
        /// </summary>
        [Label("二级验收员")]
        public static readonly IRefIdProperty Inspector2IdProperty =
            P<SparePartCheck>.RegisterRefId(e => e.Inspector2Id);
        /// <summary>
        /// 获取或设置属性[二级验收员]引用编号。
        /// </summary>
        [Reference()]
        public double? Inspector2Id
        {
            // Second level, read the same way as the first: null when no inspector is assigned.
            get { return (double?)GetRefNullableId(Inspector2IdProperty); }
            set { SetRefNullableId(Inspector2IdProperty, value); }
        }
        /// <summary>
        /// Separate pairing from Inspector, so assigning the second-level employee leaves the first
        /// level untouched.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> Inspector2Property
            = P<SparePartCheck>.RegisterRef(e => e.Inspector2, Inspector2IdProperty);
        /// <summary>
        /// 获取或设置二级验收员
        /// </summary>
        public CYVIVO.Resources.Employees.Employee Inspector2
        {
            get { return this.GetRefEntity(Inspector2Property); }
            set { this.SetRefEntity(Inspector2Property, value); }
        }

        /// <summary>
        /// 属性[三级验收员]的静态定义
        /// </summary>
        [Label("三级验收员")]
        public static readonly IRefIdProperty Inspector3IdProperty =
            P<SparePartCheck>.RegisterRefId(e => e.Inspector3Id);
        /// <summary>
        /// 获取或设置属性[三级验收员]引用编号。
        /// </summary>
        [Reference()]
        public double? Inspector3Id
        {
            // Third level, read the same way as the first two.
            get { return (double?)GetRefNullableId(Inspector3IdProperty); }
            set { SetRefNullableId(Inspector3IdProperty, value); }
        }
        /// <summary>
        /// Its own pairing again, so each of the three levels resolves independently.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> Inspector3Property
        = P<SparePartCheck>.RegisterRef(e => e.Inspector3, Inspector3IdProperty);
        /// <summary>
        /// 获取或设置三级验收员
        /// </summary>
        public CYVIVO.Resources.Employees.Employee Inspector3
        {
            get { return this.GetRefEntity(Inspector3Property); }
            set { this.SetRefEntity(Inspector3Property, value); }
        }


        /// <summary>
        /// 属性[备注]的静态定义
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty =
            P<SparePartCheck>.Register(e => e.Remark);
        /// <summary>
        /// 获取或设置属性[备注]值
        /// </summary>
        public string Remark
        {
            // Read and written like the other stored fields; this column's length comes from the
            // explicit setting in the config rather than from MapAllProperties.
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 属性[供应商编码]的静态定义
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> AsnSupplierCodeProperty =
            P<SparePartCheck>.RegisterView(e => e.AsnSupplierCode, p => p.PurAsn.Supplier.Code);
        /// <summary>
        /// 获取或设置属性[供应商编码]值
        /// </summary>
        public string AsnSupplierCode
        {
            // View properties have no setter: the value follows PurAsn.Supplier.Code, so it
            // changes only when the referenced receipt or its supplier changes.
            get { return GetProperty(AsnSupplierCodeProperty); }
        }

        /// <summary>
        /// 属性[供应商名称]的静态定义
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty =
            P<SparePartCheck>.RegisterView(e => e.AsnSupplierName, p => p.PurAsn.Supplier.Name);
        /// <summary>
        /// 获取或设置属性[供应商名称]值
        /// </summary>
        public string AsnSupplierName
        {
            // Follows the same path as AsnSupplierCode and ends at the supplier's Name.
            get { return GetProperty(AsnSupplierNameProperty); }
        }

        /// <summary>
        /// 属性[物料编码]的静态定义
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<SparePartCheck>.RegisterView(e => e.ItemCode, p => p.PurAsnDetail.Item.Code);
        /// <summary>
        /// 获取或设置属性[物料编码]值
        /// </summary>
        public string ItemCode
        {
            // Read through the receipt line, not the header: PurAsnDetail.Item.Code.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 属性[物料名称]的静态定义
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<SparePartCheck>.RegisterView(e => e.ItemName, p => p.PurAsnDetail.Item.Name);
        /// <summary>
        /// 获取或设置属性[物料名称]值
        /// </summary>
        public string ItemName
        {
            // Follows the same line-to-item path as ItemCode and ends at Name.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 属性[采购订单号]的静态定义
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty =
            P<SparePartCheck>.RegisterView(e => e.PoNo, p => p.PurAsn.PoNo);
        /// <summary>
        /// 获取或设置属性[采购订单号]值
        /// </summary>
        public string PoNo
        {
            // Taken from the receipt header's PoNo, while the PO line number below comes through
            // the line, so the two parts of the PO reference arrive by different references.
            get { return GetProperty(PoNoProperty); }
        }

        /// <summary>
        /// 属性[采购订单明细行号]的静态定义
        /// </summary>
        [Label("采购订单明细行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty =
            P<SparePartCheck>.RegisterView(e => e.PurchaseOrderDetailLineNo, p => p.PurAsnDetail.PurchaseOrderDetail.LineNo);
        /// <summary>
        /// 获取或设置属性[采购订单明细行号]值
        /// </summary>
        public string PurchaseOrderDetailLineNo
        {
            // Goes two references deep from the line, PurAsnDetail then PurchaseOrderDetail, and
            // reads LineNo as a string rather than a number.
            get { return GetProperty(PurchaseOrderDetailLineNoProperty); }
        }

        /// <summary>
        /// 属性[送货单号]的静态定义
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> DeliveryOrderNoProperty =
            P<SparePartCheck>.RegisterView(e => e.DeliveryOrderNo, p => p.PurAsn.No);
        /// <summary>
        /// 获取或设置属性[送货单号]值
        /// </summary>
        public string DeliveryOrderNo
        {
            // Reads the receipt header's own No, so DeliveryOrderNo always shows the same value as
            // the referenced PurAsn's number.
            get { return GetProperty(DeliveryOrderNoProperty); }
        }

        /// <summary>
        /// 属性[接收数量]的静态定义
        /// </summary>
        [Label("接收数量")]
        public static readonly Property<decimal?> ActualQtyProperty =
            P<SparePartCheck>.RegisterView(e => e.ActualQty, p => p.PurAsnDetail.ActualQty);
        /// <summary>
        /// 获取或设置属性[接收数量]值
        /// </summary>
        public decimal? ActualQty
        {
            // Received quantity from the receipt line, shown beside the qualified and unqualified
            // counts. It is read-only here, so changing it means editing the PurAsnDetail.
            get { return GetProperty(ActualQtyProperty); }
        }

        /// <summary>
        /// 属性[收货仓库编码]的静态定义
        /// </summary>
        [Label("收货仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty =
            P<SparePartCheck>.RegisterView(e => e.WarehouseCode, p => p.PurAsn.Warehouse.Code);
        /// <summary>
        /// 获取或设置属性[收货仓库编码]值
        /// </summary>
        public string WarehouseCode
        {
            // The warehouse comes from the receipt header, not from the line, so every check on
            // one receipt shows the same warehouse.
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 属性[收货仓库名称]的静态定义
        /// </summary>
        [Label("收货仓库名称")]
        public static readonly Property<string> WarehouseNameProperty =
            P<SparePartCheck>.RegisterView(e => e.WarehouseName, p => p.PurAsn.Warehouse.Name);
        /// <summary>
        /// 获取或设置属性[收货仓库名称]值
        /// </summary>
        public string WarehouseName
        {
            // Follows the same header-to-warehouse path as WarehouseCode and ends at Name.
            get { return GetProperty(WarehouseNameProperty); }
        }

        #endregion
    }
}
