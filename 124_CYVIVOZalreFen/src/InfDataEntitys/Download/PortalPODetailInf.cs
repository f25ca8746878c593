/*
 * Defines the row of a downloaded portal purchase-order detail kept in the PORTAL_INF_PO_DETAIL
 * intermediate table, plus the config that maps it. Each field is declared twice: a static
 * registered property that carries label, length and required attributes, and an instance accessor
 * that reads and writes through the entity's property store by that key. A row points to its
 * parent PortalPOInf by a string id. Quantities exist in both the main unit and the purchase unit,
 * beside numerator, denominator and conversion-rate fields, but nothing here derives one from
 * another, so whoever fills a row must keep them consistent.
 */
using System;
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.PO.PurchaseOrders;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    /// <summary>
    /// 门户采购订单明细
    /// </summary>
    [Label("门户采购订单明细中间表")]
    [Serializable, RootEntity, CriteriaQuery]
    public class PortalPODetailInf : DownloadBaseEntity
    {
        #region Constructor

        /// <summary>
        /// Takes no arguments and assigns nothing, so a new row holds only what the registrations
        /// and the DownloadBaseEntity base give it until a loader sets each field.
        /// </summary>
        public PortalPODetailInf()
        {
        }
        #endregion Constructor
        #region PropertyDefinition

        /// <summary>
        /// 门户采购订单Id
        /// </summary>
        [Label("采购订单中间表")]
        public static readonly IRefIdProperty PortalPOInfIdProperty = P<PortalPODetailInf>.RegisterRefId<string>(e => e.PortalPOInfId, ReferenceType.Strong);

        /// <summary>
        /// 门户采购订单
        /// </summary>
        public static readonly RefEntityProperty<PortalPOInf> PortalPOInfProperty = P<PortalPODetailInf>.RegisterRef<PortalPOInf>(e => e.PortalPOInf, PortalPOInfIdProperty);

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        [MaxLength(80)]
        public static readonly Property<string> LineNoProperty = P<PortalPODetailInf>.Register<string>(e => e.LineNo);

        /// <summary>
        /// 采购数量(主)
        /// </summary>
        [Label("采购数量(主)")]
        public static readonly Property<decimal> QuantityProperty = P<PortalPODetailInf>.Register<decimal>(e => e.Quantity);

        /// <summary>
        /// 采购单价(CNY)
        /// </summary>
        [Label("采购单价(CNY)")]
        public static readonly Property<decimal> UnitPriceProperty = P<PortalPODetailInf>.Register<decimal>(e => e.UnitPrice);

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime> DeliveryDateProperty = P<PortalPODetailInf>.Register<DateTime>(e => e.DeliveryDate);

        /// <summary>
        /// 已收数量
        /// </summary>
        [Label("已收数量(主)")]
        public static readonly Property<decimal> ReceiveQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.ReceiveQty);

        /// <summary>
        /// 上线前已收数
        /// </summary>
        [Label("上线前已收数(主)")]
        public static readonly Property<decimal> FirstReceiveQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.FirstReceiveQty);

        /// <summary>
        /// 未收数量
        /// </summary>
        [Label("未收数量(主)")]
        public static readonly Property<decimal> NotReceiveQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.NotReceiveQty);

        /// <summary>
        /// 退货数量
        /// </summary>
        [Label("退货数量(主)")]
        public static readonly Property<decimal> RejectedQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.RejectedQty);

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<PortalPODetailInf>.Register<double>(e => e.ItemId);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PortalPODetailInf>.Register<string>(e => e.ItemCode);

        /// <summary>
        /// 已建采购单未收数量
        /// </summary>
        [Label("已建单未收数(主)")]
        public static readonly Property<decimal> DeliveredQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.DeliveredQty);

        /// <summary>
        /// 未建采购单未收数量
        /// </summary>
        [Label("未建单未收数(主)")]
        public static readonly Property<decimal> UnDeliveredQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.UnDeliveredQty);

        /// <summary>
        /// 已建采购单但未退货数量
        /// </summary>
        [Label("已建单待退货数(主)")]
        public static readonly Property<decimal> CreateReturnQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.CreateReturnQty);

        /// <summary>
        /// 未建采购单可退货数量
        /// </summary>
        [Label("未建单可退货数(主)")]
        public static readonly Property<decimal> UnCreateReturnQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.UnCreateReturnQty);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<PortalPODetailInf>.Register<string>(e => e.ItemExtProp);

        /// <summary>
        /// 物料扩展属性信息
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<PortalPODetailInf>.Register<string>(e => e.ItemExtPropName);

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<PortalPODetailInf>.Register<string>(e => e.SourceKey);

        /// <summary>
        /// 采购数量(采)
        /// </summary>
        [Label("采购数量(采)")]
        public static readonly Property<decimal> PurchaseQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.PurchaseQty);

        /// <summary>
        /// 单位(采)
        /// </summary>
        [Label("单位(采)")]
        [MaxLength(80)]
        [Required]
        public static readonly Property<string> PurchaseUnitProperty = P<PortalPODetailInf>.Register<string>(e => e.PurchaseUnit);

        /// <summary>
        /// 分子
        /// </summary>
        [Label("分子")]
        public static readonly Property<decimal> NumeratorProperty = P<PortalPODetailInf>.Register<decimal>(e => e.Numerator);

        /// <summary>
        /// 分母
        /// </summary>
        [Label("分母")]
        public static readonly Property<decimal> DenominatorProperty = P<PortalPODetailInf>.Register<decimal>(e => e.Denominator);

        /// <summary>
        /// 采购转主转换率
        /// </summary>
        [Label("采购转主转换率")]
        public static readonly Property<decimal> ConvertFigreProperty = P<PortalPODetailInf>.Register<decimal>(e => e.ConvertFigre);

        /// <summary>
        /// 已收数量(采)
        /// </summary>
        [Label("已收数量(采)")]
        public static readonly Property<decimal> PurchaseReceiveQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.PurchaseReceiveQty);

        /// <summary>
        /// 未收数量(采)
        /// </summary>
        [Label("未收数量(采)")]
        public static readonly Property<decimal> PurchaseNotReceiveQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.PurchaseNotReceiveQty);

        /// <summary>
        /// 退货数量(采)
        /// </summary>
        [Label("退货数量(采)")]
        public static readonly Property<decimal> PurchaseRejectedQtyProperty = P<PortalPODetailInf>.Register<decimal>(e => e.PurchaseRejectedQty);

        /// <summary>
        /// 项目类别
        /// </summary>
        [Label("项目类别")]
        public static readonly Property<PsType> PsTypeProperty = P<PortalPODetailInf>.Register<PsType>(e => e.PsType);

        /// <summary>
        /// 允许超收数
        /// </summary>
        [Label("允许超收数")]
        public static readonly Property<decimal?> FDeliveryMaxQtyProperty = P<PortalPODetailInf>.Register<decimal?>(e => e.FDeliveryMaxQty);

        /// <summary>
        /// ERP订单关闭状态
        /// </summary>
        [Label("ERP订单关闭状态")]
        public static readonly Property<FMRPCloseStatus?> FMRPCloseStatusProperty = P<PortalPODetailInf>.Register<FMRPCloseStatus?>(e => e.FMRPCloseStatus);

        /// <summary>
        /// ERP订单关闭状态
        /// </summary>
        [Label("ERP订单关闭状态")]
        public static readonly Property<FMRPTERMINATESTATUS?> FMrpTerminateStatusProperty = P<PortalPODetailInf>.Register<FMRPTERMINATESTATUS?>(e => e.FMrpTerminateStatus);

        #endregion PropertyDefinition
        #region Properties

        #region RefProperty

        /// <summary>
        /// 门户采购订单Id
        /// </summary>		
        public string PortalPOInfId
        {
            // The parent key is read as a string because PortalPOInfIdProperty was registered with
            // RegisterRefId<string>; changing the key type there means changing this cast too, or
            // reads will fail at run time.
            get { return (string)this.GetRefId(PortalPOInfIdProperty); }
            // Writing the id through SetRefId rather than a field keeps it in the same slot the
            // PortalPOInf accessor below is registered against, so both accessors describe one
            // link.
            set { this.SetRefId(PortalPOInfIdProperty, value); }
        }

        /// <summary>
        /// 门户采购订单
        /// </summary>		
        public PortalPOInf PortalPOInf
        {
            // PortalPOInfProperty was registered with PortalPOInfIdProperty as its id, so this
            // entity and the PortalPOInfId string are two views of the same reference rather than
            // two separate values.
            get { return this.GetRefEntity(PortalPOInfProperty); }
            // Assigning the parent entity goes through SetRefEntity on the reference property
            // bound to the id, so callers can link a detail either by id or by entity without
            // touching a second field.
            set { this.SetRefEntity(PortalPOInfProperty, value); }
        }

        #endregion RefProperty

        /// <summary>
        /// 行号
        /// </summary>		
        public string LineNo
        {
            // LineNo is capped at 80 characters by its registration attribute; a longer line
            // number coming from the source must be shortened before it is stored.
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 采购数量(主)
        /// </summary>		
        public decimal Quantity
        {
            // Quantity holds the ordered amount in the main unit, while PurchaseQty further down
            // holds it in the purchase unit; the class keeps both as given and never converts one
            // into the other.
            get { return this.GetProperty(QuantityProperty); }
            set { this.SetProperty(QuantityProperty, value); }
        }

        /// <summary>
        /// 采购单价(CNY)
        /// </summary>		
        public decimal UnitPrice
        {
            get { return this.GetProperty(UnitPriceProperty); }
            set { this.SetProperty(UnitPriceProperty, value); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>		
        public DateTime DeliveryDate
        {
            get { return this.GetProperty(DeliveryDateProperty); }
            set { this.SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// 已收数量
        /// </summary>		
        public decimal ReceiveQty
        {
            // ReceiveQty, NotReceiveQty and RejectedQty are main-unit figures, mirrored by the
            // PurchaseReceiveQty, PurchaseNotReceiveQty and PurchaseRejectedQty fields in the
            // purchase unit.
            get { return this.GetProperty(ReceiveQtyProperty); }
            set { this.SetProperty(ReceiveQtyProperty, value); }
        }       

        /// <summary>
        /// 上线前已收数
        /// </summary>		
        public decimal FirstReceiveQty
        {
            // FirstReceiveQty is a separate stored figure for amounts received before go-live; no
            // code in this class adds it to ReceiveQty or subtracts it from NotReceiveQty.
            get { return this.GetProperty(FirstReceiveQtyProperty); }
            set { this.SetProperty(FirstReceiveQtyProperty, value); }
        }

        /// <summary>
        /// 未收数量
        /// </summary>		
        public decimal NotReceiveQty
        {
            get { return this.GetProperty(NotReceiveQtyProperty); }
            set { this.SetProperty(NotReceiveQtyProperty, value); }
        }

        /// <summary>
        /// 退货数量
        /// </summary>		
        public decimal RejectedQty
        {
            get { return this.GetProperty(RejectedQtyProperty); }
            set { this.SetProperty(RejectedQtyProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>		
        public double ItemId
        {
            // The item id is kept as a double, unlike the string parent key and the decimal
            // quantities, so it must be assigned and compared as a double.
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
        /// 已建采购单未收数量
        /// </summary>		
        public decimal DeliveredQty
        {
            // DeliveredQty and UnDeliveredQty split the unreceived amount by whether a purchase
            // document already exists for it; both are plain stored values with no check that they
            // add up to NotReceiveQty.
            get { return this.GetProperty(DeliveredQtyProperty); }
            set { this.SetProperty(DeliveredQtyProperty, value); }
        }

        /// <summary>
        /// 未建采购单未收数量
        /// </summary>		
        public decimal UnDeliveredQty
        {
            get { return this.GetProperty(UnDeliveredQtyProperty); }
            set { this.SetProperty(UnDeliveredQtyProperty, value); }
        }

        /// <summary>
        /// 已建采购单但未退货数量
        /// </summary>		
        public decimal CreateReturnQty
        {
            // CreateReturnQty and UnCreateReturnQty split returnable amounts the same way, by
            // whether a document has been created, and like the receipt split they are stored as
            // given.
            get { return this.GetProperty(CreateReturnQtyProperty); }
            set { this.SetProperty(CreateReturnQtyProperty, value); }
        }

        /// <summary>
        /// 未建采购单可退货数量
        /// </summary>		
        public decimal UnCreateReturnQty
        {
            get { return this.GetProperty(UnCreateReturnQtyProperty); }
            set { this.SetProperty(UnCreateReturnQtyProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>		
        public string ItemExtProp
        {
            // ItemExtProp is limited to 120 characters, while ItemExtPropName below allows 500, so
            // the descriptive text can be much longer than the property value it describes.
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性信息
        /// </summary>		
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 来源主键
        /// </summary>		
        public string SourceKey
        {
            // SourceKey carries no MaxLength attribute, so any length limit on it comes from the
            // column mapping rather than from this class.
            get { return this.GetProperty(SourceKeyProperty); }
            set { this.SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 采购数量(采)
        /// </summary>		
        public decimal PurchaseQty
        {
            get { return this.GetProperty(PurchaseQtyProperty); }
            set { this.SetProperty(PurchaseQtyProperty, value); }
        }

        /// <summary>
        /// 单位(采)
        /// </summary>		
        public string PurchaseUnit
        {
            // PurchaseUnit is the only field marked Required here and is also limited to 80
            // characters, so a row without a purchase unit does not meet its own declared rules.
            get { return this.GetProperty(PurchaseUnitProperty); }
            set { this.SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// 分子
        /// </summary>		
        public decimal Numerator
        {
            // Numerator and Denominator are stored exactly as received; no code here divides them,
            // so a zero Denominator never raises an error inside this class.
            get { return this.GetProperty(NumeratorProperty); }
            set { this.SetProperty(NumeratorProperty, value); }
        }

        /// <summary>
        /// 分母
        /// </summary>		
        public decimal Denominator
        {
            get { return this.GetProperty(DenominatorProperty); }
            set { this.SetProperty(DenominatorProperty, value); }
        }

        /// <summary>
        /// 采购转主转换率
        /// </summary>		
        public decimal ConvertFigre
        {
            // ConvertFigre is a separate stored rate, not worked out from Numerator and
            // Denominator here, so when they disagree the value that applies depends on which
            // field the reading code uses.
            get { return this.GetProperty(ConvertFigreProperty); }
            set { this.SetProperty(ConvertFigreProperty, value); }
        }

        /// <summary>
        /// 已收数量(采)
        /// </summary>		
        public decimal PurchaseReceiveQty
        {
            get { return this.GetProperty(PurchaseReceiveQtyProperty); }
            set { this.SetProperty(PurchaseReceiveQtyProperty, value); }
        }

        /// <summary>
        /// 未收数量(采)
        /// </summary>		
        public decimal PurchaseNotReceiveQty
        {
            get { return this.GetProperty(PurchaseNotReceiveQtyProperty); }
            set { this.SetProperty(PurchaseNotReceiveQtyProperty, value); }
        }

        /// <summary>
        /// 退货数量(采)
        /// </summary>		
        public decimal PurchaseRejectedQty
        {
            get { return this.GetProperty(PurchaseRejectedQtyProperty); }
            set { this.SetProperty(PurchaseRejectedQtyProperty, value); }
        }

        /// <summary>
        /// 项目类别
        /// </summary>		
        public PsType PsType
        {
            // PsType is a non-nullable enum, so a row that never sets it still returns a value of
            // that enum instead of null.
            get { return this.GetProperty(PsTypeProperty); }
            set { this.SetProperty(PsTypeProperty, value); }
        }

        /// <summary>
        /// 允许超收数
        /// </summary>		
        public decimal? FDeliveryMaxQty
        {
            // FDeliveryMaxQty is nullable, unlike the other quantities, so a row can record that
            // no over-receipt limit was given instead of having to store a number.
            get { return this.GetProperty(FDeliveryMaxQtyProperty); }
            set { this.SetProperty(FDeliveryMaxQtyProperty, value); }
        }

        /// <summary>
        /// ERP订单关闭状态
        /// </summary>		
        public FMRPCloseStatus? FMRPCloseStatus
        {
            // FMRPCloseStatus is nullable, so an absent ERP close status stays null instead of
            // taking a member of the enum.
            get { return this.GetProperty(FMRPCloseStatusProperty); }
            set { this.SetProperty(FMRPCloseStatusProperty, value); }
        }

        /// <summary>
        /// ERP订单关闭状态
        /// </summary>		
        public FMRPTERMINATESTATUS? FMrpTerminateStatus
        {
            // FMrpTerminateStatus is kept apart from FMRPCloseStatus under the same label, with a
            // nullable enum of its own, so both statuses can be read and written independently.
            get { return this.GetProperty(FMrpTerminateStatusProperty); }
            set { this.SetProperty(FMrpTerminateStatusProperty, value); }
        }
        #endregion Properties
    }

    /// <summary>
    /// 门户采购订单明细Config
    /// </summary>
    internal class PortalPODetailInfConfig : EntityConfig<PortalPODetailInf>
    {
        /// <summary>
        /// The framework calls this override while building metadata for PortalPODetailInf; the
        /// class is internal, so only its own assembly can refer to it.
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapTable names the table and the chained MapAllProperties maps every property
            // registered above, so a new registration is mapped without further changes here.
            base.Meta.MapTable("PORTAL_INF_PO_DETAIL").MapAllProperties();
            // Turns on the phantom option in the entity's metadata after the table mapping; how
            // phantom rows behave is decided by the framework, not by any code in this class.
            Meta.EnablePhantoms();
        }
    }
}
