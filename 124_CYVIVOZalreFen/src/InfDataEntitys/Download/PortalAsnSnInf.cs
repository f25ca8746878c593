/*
 * Holds one serial-number row of a portal ASN interface table as a serializable root entity
 * derived from DownloadBaseEntity. Each field is declared twice: a static descriptor registered
 * with a label, and an instance property whose getter and setter pass that descriptor to the base
 * class's GetProperty and SetProperty. Values therefore live in the managed property store rather
 * than in backing fields. The parent PortalAsnInf row is linked by a string id descriptor plus a
 * reference-entity descriptor registered on top of it, so both members address one stored
 * reference. The class has no behaviour of its own, and PortalAsnSnInfConfig maps it to its table.
 */
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.Inventory.Task;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.WMS.Receipt;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    /// <summary>
    /// 门户ASN序列号中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("门户ASN序列号中间表")]
    public class PortalAsnSnInf : DownloadBaseEntity
    {
        #region Static Properties

        
        /// <summary>
        /// 门户ASN中间表
        /// </summary>
        [Label("门户ASN中间表")]
        public static readonly IRefIdProperty PortalAsnInfIdProperty = P<PortalAsnSnInf>.RegisterRefId<string>(e => e.PortalAsnInfId, ReferenceType.Tight);
        /// <summary>
        /// 门户ASN
        /// </summary>
        public static readonly RefEntityProperty<PortalAsnInf> PortalAsnInfProperty = P<PortalAsnSnInf>.RegisterRef(e => e.PortalAsnInf, PortalAsnInfIdProperty);

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PortalAsnSnInf>.Register(e => e.LineNo);

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<PortalAsnSnInf>.Register(e => e.PackageNo);

        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<PortalAsnSnInf>.Register(e => e.Lpn);

        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SNProperty = P<PortalAsnSnInf>.Register(e => e.SN);

        /// <summary>
        /// 数量(主)
        /// </summary>
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<PortalAsnSnInf>.Register(e => e.Qty);

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<PortalAsnSnInf>.Register(e => e.ItemId);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PortalAsnSnInf>.Register(e => e.ItemCode);

        /// <summary>
        /// Asn来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<PortalAsnSnInf>.Register(e => e.SourceType);

        /// <summary>
        /// AsnId
        /// </summary>
        [Label("AsnId")]
        public static readonly Property<double> AsnIdProperty = P<PortalAsnSnInf>.Register(e => e.AsnId);

        /// <summary>
        /// Asn单号
        /// </summary>
        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<PortalAsnSnInf>.Register(e => e.AsnNo);

        /// <summary>
        /// ASN明细Id
        /// </summary>
        [Label("ASN明细Id")]
        public static readonly Property<double> AsnDetailIdProperty = P<PortalAsnSnInf>.Register(e => e.AsnDetailId);
        /// <summary>
        /// ASN明细行号
        /// </summary>
        [Label("ASN明细行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<PortalAsnSnInf>.Register(e => e.AsnDetailLineNo);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PortalAsnSnInf>.Register(e => e.ItemExtPropName);
       
        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<AsnSnInspectionResult?> InspectionResultProperty = P<PortalAsnSnInf>.Register(e => e.InspectionResult);

        /// <summary>
        /// 采购单位
        /// </summary>
        [Label("单位(采)")]
        public static readonly Property<string> PurchaseUnitProperty = P<PortalAsnSnInf>.Register(e => e.PurchaseUnit);

        /// <summary>
        /// 采购数量
        /// </summary>
        [Label("数量(采)")]
        public static readonly Property<decimal?> PurchaseQtyProperty = P<PortalAsnSnInf>.Register(e => e.PurchaseQty);

        /// <summary>
        /// 上架确认
        /// </summary>
        [Label("上架确认")]
        public static readonly Property<bool> GroudingConfirmProperty = P<PortalAsnSnInf>.Register(e => e.GroudingConfirm);

        /// <summary>
        /// 上架任务号
        /// </summary>
        [Label("上架任务号")]
        public static readonly Property<string> TaskNoProperty = P<PortalAsnSnInf>.Register(e => e.TaskNo);

        /// <summary>
        /// 上架库位Id
        /// </summary>
        [Label("上架库位Id")]
        public static readonly Property<double?> GroudingStorageLocationIdProperty = P<PortalAsnSnInf>.Register(e => e.GroudingStorageLocationId);

        /// <summary>
        /// 上架库位编码
        /// </summary>
        [Label("上架库位编码")]
        public static readonly Property<string> GroudingStorageLocationCodeProperty = P<PortalAsnSnInf>.Register(e => e.GroudingStorageLocationCode);

        #endregion

        #region Properties
        /// <summary>
        /// The parent key is a string, unlike the double ids used for item, ASN and ASN line
        /// further down, and it is stored through the reference-id API rather than through
        /// GetProperty.
        /// </summary>
        public string PortalAsnInfId
        {
            // GetRefId returns an untyped value, so this cast relies on PortalAsnInfIdProperty
            // being registered with RegisterRefId<string>; changing that generic argument means
            // changing this cast as well.
            get { return (string)GetRefId(PortalAsnInfIdProperty); }
            // The id is written through the same descriptor that PortalAsnInfProperty was
            // registered against, so this id and the navigation property below refer to one
            // reference.
            set { SetRefId(PortalAsnInfIdProperty, value); }
        }
       /// <summary>
       /// Navigation to the owning ASN header row; its descriptor was registered with
       /// PortalAsnInfIdProperty as its key, so it resolves through PortalAsnInfId.
       /// </summary>
       public PortalAsnInf PortalAsnInf
        {
            get { return GetRefEntity(PortalAsnInfProperty); }
            // Assigning an entity goes through SetRefEntity with the reference descriptor, which
            // the registration above ties to the PortalAsnInfId key.
            set { SetRefEntity(PortalAsnInfProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Like every accessor in this region, this reads from the property store keyed by the
            // static descriptor, so renaming a property also means changing the lambda in its
            // Register call.
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            // PackageNo, Lpn and SN are independent strings, and nothing in this class checks how
            // a serial relates to its parent barcode or LPN.
            get { return this.GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            get { return this.GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }
        /// <summary>
        /// SN
        /// </summary>
        public string SN
        {
            get { return this.GetProperty(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty is a non-nullable decimal in the main unit and cannot hold null, unlike
            // PurchaseQty, which is its nullable purchase-unit counterpart.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // ItemId is a double, as are AsnId and AsnDetailId; these are plain values, not
            // references, so nothing here keeps them consistent with ItemCode, AsnNo or
            // AsnDetailLineNo.
            get { return this.GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// Asn来源
        /// </summary>
        public SourceType SourceType
        {
            // The source is a non-nullable enum, unlike InspectionResult, so every row carries
            // some SourceType value.
            get { return this.GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }
        /// <summary>
        /// AsnId
        /// </summary>
        public double AsnId
        {
            get { return this.GetProperty(AsnIdProperty); }
            set { this.SetProperty(AsnIdProperty, value); }
        }
        /// <summary>
        /// Asn单号
        /// </summary>
        public string AsnNo
        {
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }
        /// <summary>
        /// ASN明细Id
        /// </summary>
        public double AsnDetailId
        {
            get { return this.GetProperty(AsnDetailIdProperty); }
            set { this.SetProperty(AsnDetailIdProperty, value); }
        }
        /// <summary>
        /// ASN明细行号
        /// </summary>
        public string AsnDetailLineNo
        {
            // The ASN line number is kept as a string next to the numeric AsnDetailId, so both
            // identifiers of the ASN line are stored on the row.
            get { return this.GetProperty(AsnDetailLineNoProperty); }
            set { this.SetProperty(AsnDetailLineNoProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 检验结果
        /// </summary>
        public AsnSnInspectionResult? InspectionResult
        {
            // Nullable enum: null is a stored state distinct from every AsnSnInspectionResult
            // member, so callers must handle it before switching on the value.
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }
        /// <summary>
        /// 采购单位
        /// </summary>
        public string PurchaseUnit
        {
            // PurchaseUnit and PurchaseQty together give the quantity in the purchase unit; this
            // class does no conversion between that and Qty.
            get { return this.GetProperty(PurchaseUnitProperty); }
            set { this.SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal? PurchaseQty
        {
            // Nullable, so a row may carry a main-unit Qty with no purchase quantity at all.
            get { return this.GetProperty(PurchaseQtyProperty); }
            set { this.SetProperty(PurchaseQtyProperty, value); }
        }
        /// <summary>
        /// 上架确认
        /// </summary>
        public bool GroudingConfirm
        {
            // Non-nullable flag; its registration sets no explicit default, and nothing in this
            // class ties it to TaskNo or the storage location fields.
            get { return this.GetProperty(GroudingConfirmProperty); }
            set { this.SetProperty(GroudingConfirmProperty, value); }
        }
        /// <summary>
        /// 上架任务号
        /// </summary>
        public string TaskNo
        {
            get { return this.GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// 上架库位Id
        /// </summary>
        public double? GroudingStorageLocationId
        {
            // The location id is a nullable double while its code is a string, so a row may hold
            // either, both or neither, and nothing here keeps them in step.
            get { return this.GetProperty(GroudingStorageLocationIdProperty); }
            set { this.SetProperty(GroudingStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 上架库位编码
        /// </summary>
        public string GroudingStorageLocationCode
        {
            // Like the other fields, this one is picked up by MapAllProperties in
            // PortalAsnSnInfConfig, so a new field only needs its static descriptor and accessor
            // pair here.
            get { return this.GetProperty(GroudingStorageLocationCodeProperty); }
            set { this.SetProperty(GroudingStorageLocationCodeProperty, value); }
        }
        #endregion

    }
}
