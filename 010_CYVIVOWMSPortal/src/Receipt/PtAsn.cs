/*
 * Defines the portal ASN root entity on the Asn table, with four lazily loaded child lists and a
 * group of properties that are never stored. The Pt* supplier fields, the HasDetail/HasDelivery
 * flags and the Im* fields are all excluded from column mapping by PtAsnConfig, so they live only
 * on the object in memory. The Im* fields match the text fields of AsnImportDataViewModel. Each
 * property follows one pattern: a static registered key, and an instance accessor that reads and
 * writes through GetProperty/SetProperty with that key.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.WMS.Receipt;
using CYVIVO.Common.Prints;
using CYVIVO.CSM.Customers;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PO.PurchaseOrders;
using BaseAsn = CYVIVO.WMS.Receipt.BaseAsn;

namespace CYVIVO.WMS.Portal.Receipt
{
    /// <summary>
    /// Root entity for the portal ASN screens: criteria queries use PtAsnCriteria, bill printing
    /// goes through PtAsnPrintable, and No is the member shown when an instance is displayed.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PtAsnCriteria))]
    [BillPrintable(typeof(PtAsnPrintable))]
    [Label("ASN管理(门户)")]
    [DisplayMember("No")]
    public class PtAsn : BaseAsn
    {


        #region 属性

        #region 收货明细

        /// <summary>
        /// Registered key for the receiving detail lines; GetAsnList in PtAsnController passes this
        /// key to LoadWith to fetch the details eagerly.
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<PtAsnDetail>> AsnDetailListProperty = P<PtAsn>.RegisterList<EntityList<PtAsnDetail>>(e => e.AsnDetailList);

        public EntityList<PtAsnDetail> AsnDetailList
        {
            // GetLazyList fills the list on first read unless an eager-load option has already
            // filled it.
            get { return GetLazyList<EntityList<PtAsnDetail>>(AsnDetailListProperty); }

        }

        #endregion

        #region 码盘明细

        /// <summary>
        /// Palletizing lines of the ASN, registered and read the same way as the receiving details.
        /// </summary>
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<PtAsnDisk>> AsnDiskListProperty = P<PtAsn>.RegisterList<EntityList<PtAsnDisk>>(e => e.AsnDiskList);

        public EntityList<PtAsnDisk> AsnDiskList
        {
            get { return GetLazyList<EntityList<PtAsnDisk>>(AsnDiskListProperty); }

        }

        #endregion

        #region ASN计划

        /// <summary>
        /// Schedule children; PtAsnController.GetAsnSchedule queries PtAsnSchedule by AsnId
        /// directly and does not go through this list.
        /// </summary>
        public static readonly ListProperty<EntityList<PtAsnSchedule>> AsnScheduleListProperty = P<PtAsn>.RegisterList<EntityList<PtAsnSchedule>>(e => e.AsnScheduleList);

        public EntityList<PtAsnSchedule> AsnScheduleList
        {
            get { return GetLazyList<EntityList<PtAsnSchedule>>(AsnScheduleListProperty); }

        }

        #endregion

        #region ASN送货明细

        /// <summary>
        /// Delivery-detail children; PtAsnController.UpdatePoDetailData works on lists of this same
        /// child type.
        /// </summary>
        public static readonly ListProperty<EntityList<PtAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<PtAsn>.RegisterList<EntityList<PtAsnDeliveryDetail>>(e => e.AsnDeliveryDetailList);

        public EntityList<PtAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return GetLazyList<EntityList<PtAsnDeliveryDetail>>(AsnDeliveryDetailListProperty); }

        }
        #endregion

        #region 供应商编码

        /// <summary>
        /// Supplier code and name for the portal, not stored in Asn; they are separate properties
        /// from the SupplierCode and SupplierName that GetPtAsnDatas filters on.
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> PtSupplierCodeProperty = P<PtAsn>.Register<string>(e => e.PtSupplierCode);

        public string PtSupplierCode
        {
            get { return GetProperty<string>(PtSupplierCodeProperty); }
            set { SetProperty(PtSupplierCodeProperty, value); }
        }

        #endregion

        #region 供应商名称

        [Label("供应商名称")]
        public static readonly Property<string> PtSupplierNameProperty = P<PtAsn>.Register<string>(e => e.PtSupplierName);

        public string PtSupplierName
        {
            get { return GetProperty<string>(PtSupplierNameProperty); }
            set { SetProperty(PtSupplierNameProperty, value); }
        }

        #endregion

        #region 是否含有明细

        /// <summary>
        /// Marks whether the ASN has detail lines; it is unmapped, and nothing in this class keeps
        /// it in step with AsnDetailList.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<PtAsn>.Register<bool>(e => e.HasDetail);

        public bool HasDetail
        {
            get { return GetProperty<bool>(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }

        #endregion

        #region 是否送货信息

        /// <summary>
        /// Counterpart flag for delivery information, unmapped in the same way and with no link in
        /// this class to AsnDeliveryDetailList.
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<PtAsn>.Register<bool>(e => e.HasDelivery);

        public bool HasDelivery
        {
            get { return GetProperty<bool>(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
        #endregion

        #region 供应商编码

        /// <summary>
        /// First of the Im* fields that carry one import row as text: supplier code, warehouse
        /// name, PO number and line, item code, quantity, dates, lot and LotAtt05 to LotAtt12. It
        /// has the same label as PtSupplierCode but is a distinct property with its own value.
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> ImSupplierCodeProperty = P<PtAsn>.Register<string>(e => e.ImSupplierCode);

        public string ImSupplierCode
        {
            get { return GetProperty<string>(ImSupplierCodeProperty); }
            set { SetProperty(ImSupplierCodeProperty, value); }
        }

        #endregion

        #region 收货仓库名称

        [Label("收货仓库名称")]
        public static readonly Property<string> ImWarehouseNameProperty = P<PtAsn>.Register<string>(e => e.ImWarehouseName);

        public string ImWarehouseName
        {
            get { return GetProperty<string>(ImWarehouseNameProperty); }
            set { SetProperty(ImWarehouseNameProperty, value); }
        }

        #endregion

        #region 采购订单号

        [Label("采购订单号")]
        public static readonly Property<string> ImPoOrderProperty = P<PtAsn>.Register<string>(e => e.ImPoOrder);

        public string ImPoOrder
        {
            get { return GetProperty<string>(ImPoOrderProperty); }
            set { SetProperty(ImPoOrderProperty, value); }
        }

        #endregion

        #region 采购订单行号

        [Label("采购订单行号")]
        public static readonly Property<string> ImPoDetailLineNoProperty = P<PtAsn>.Register<string>(e => e.ImPoDetailLineNo);

        public string ImPoDetailLineNo
        {
            get { return GetProperty<string>(ImPoDetailLineNoProperty); }
            set { SetProperty(ImPoDetailLineNoProperty, value); }
        }

        #endregion

        #region 物料编码

        [Label("物料编码")]
        public static readonly Property<string> ImItemCodeProperty = P<PtAsn>.Register<string>(e => e.ImItemCode);

        public string ImItemCode
        {
            get { return GetProperty<string>(ImItemCodeProperty); }
            set { SetProperty(ImItemCodeProperty, value); }
        }

        #endregion

        #region 本次送货数量

        /// <summary>
        /// The delivery quantity is a string like the other import fields, so it has to be
        /// converted before any arithmetic.
        /// </summary>
        [Label("本次送货数量")]
        public static readonly Property<string> ImDeliveryQtyProperty = P<PtAsn>.Register<string>(e => e.ImDeliveryQty);

        public string ImDeliveryQty
        {
            get { return GetProperty<string>(ImDeliveryQtyProperty); }
            set { SetProperty(ImDeliveryQtyProperty, value); }
        }

        #endregion

        #region 生产日期

        /// <summary>
        /// Production and expiry dates are unparsed text, in whatever format the import supplied.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<string> ImProductDateProperty = P<PtAsn>.Register<string>(e => e.ImProductDate);

        public string ImProductDate
        {
            get { return GetProperty<string>(ImProductDateProperty); }
            set { SetProperty(ImProductDateProperty, value); }
        }

        #endregion

        #region 失效日期

        [Label("失效日期")]
        public static readonly Property<string> ImInvalidDateProperty = P<PtAsn>.Register<string>(e => e.ImInvalidDate);

        public string ImInvalidDate
        {
            get { return GetProperty<string>(ImInvalidDateProperty); }
            set { SetProperty(ImInvalidDateProperty, value); }
        }

        #endregion

        #region 生产批次

        [Label("生产批次")]
        public static readonly Property<string> ImProductLotProperty = P<PtAsn>.Register<string>(e => e.ImProductLot);

        public string ImProductLot
        {
            get { return GetProperty<string>(ImProductLotProperty); }
            set { SetProperty(ImProductLotProperty, value); }
        }

        #endregion

        #region LotAtt05

        /// <summary>
        /// LotAtt05 to LotAtt12 repeat one pattern, with the attribute name as the label and the
        /// value as text; a new attribute needs both its registration here and its own
        /// DontMapColumn line in PtAsnConfig.
        /// </summary>
        [Label("LotAtt05")]
        public static readonly Property<string> ImLotAtt05Property = P<PtAsn>.Register<string>(e => e.ImLotAtt05);

        public string ImLotAtt05
        {
            get { return GetProperty<string>(ImLotAtt05Property); }
            set { SetProperty(ImLotAtt05Property, value); }
        }

        #endregion

        #region LotAtt06

        [Label("LotAtt06")]
        public static readonly Property<string> ImLotAtt06Property = P<PtAsn>.Register<string>(e => e.ImLotAtt06);

        public string ImLotAtt06
        {
            get { return GetProperty<string>(ImLotAtt06Property); }
            set { SetProperty(ImLotAtt06Property, value); }
        }

        #endregion

        #region LotAtt07

        [Label("LotAtt07")]
        public static readonly Property<string> ImLotAtt07Property = P<PtAsn>.Register<string>(e => e.ImLotAtt07);

        public string ImLotAtt07
        {
            get { return GetProperty<string>(ImLotAtt07Property); }
            set { SetProperty(ImLotAtt07Property, value); }
        }

        #endregion

        #region LotAtt08

        [Label("LotAtt08")]
        public static readonly Property<string> ImLotAtt08Property = P<PtAsn>.Register<string>(e => e.ImLotAtt08);

        public string ImLotAtt08
        {
            get { return GetProperty<string>(ImLotAtt08Property); }
            set { SetProperty(ImLotAtt08Property, value); }
        }

        #endregion

        #region LotAtt09

        [Label("LotAtt09")]
        public static readonly Property<string> ImLotAtt09Property = P<PtAsn>.Register<string>(e => e.ImLotAtt09);

        public string ImLotAtt09
        {
            get { return GetProperty<string>(ImLotAtt09Property); }
            set { SetProperty(ImLotAtt09Property, value); }
        }

        #endregion

        #region LotAtt10

        [Label("LotAtt10")]
        public static readonly Property<string> ImLotAtt10Property = P<PtAsn>.Register<string>(e => e.ImLotAtt10);

        public string ImLotAtt10
        {
            get { return GetProperty<string>(ImLotAtt10Property); }
            set { SetProperty(ImLotAtt10Property, value); }
        }

        #endregion

        #region LotAtt11

        [Label("LotAtt11")]
        public static readonly Property<string> ImLotAtt11Property = P<PtAsn>.Register<string>(e => e.ImLotAtt11);

        public string ImLotAtt11
        {
            get { return GetProperty<string>(ImLotAtt11Property); }
            set { SetProperty(ImLotAtt11Property, value); }
        }

        #endregion

        #region LotAtt12

        [Label("LotAtt12")]
        public static readonly Property<string> ImLotAtt12Property = P<PtAsn>.Register<string>(e => e.ImLotAtt12);

        public string ImLotAtt12
        {
            get { return GetProperty<string>(ImLotAtt12Property); }
            set { SetProperty(ImLotAtt12Property, value); }
        }

        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// Parameterless constructor; it sets nothing beyond what BaseAsn does.
        /// </summary>
        public PtAsn() { }

        #endregion
    }

    #region PtAsn配置类

    /// <summary>
    /// Column mapping for PtAsn: everything is mapped first, and then the properties that are not
    /// stored are taken back out.
    /// </summary>
    internal class PtAsnConfig : EntityConfig<PtAsn>
    {
        /// <summary>
        /// 设置Meta信息
        /// </summary>
        protected override void ConfigMeta()
        {

            // The DontMapColumn calls below come after this call and remove entries from the
            // mapping it produces.
            Meta.MapTable("Asn").MapAllProperties();

            #region 由Phantom计算返回，在程序中处理，实体本身并无相应字段
            // All 17 Im* properties are excluded, one per line, so a new Im* property needs its
            // own line here.
            Meta.Property(PtAsn.ImSupplierCodeProperty).DontMapColumn();
            Meta.Property(PtAsn.ImWarehouseNameProperty).DontMapColumn();
            Meta.Property(PtAsn.ImPoOrderProperty).DontMapColumn();
            Meta.Property(PtAsn.ImPoDetailLineNoProperty).DontMapColumn();
            Meta.Property(PtAsn.ImItemCodeProperty).DontMapColumn();
            Meta.Property(PtAsn.ImDeliveryQtyProperty).DontMapColumn();
            Meta.Property(PtAsn.ImProductDateProperty).DontMapColumn();
            Meta.Property(PtAsn.ImInvalidDateProperty).DontMapColumn();
            Meta.Property(PtAsn.ImProductLotProperty).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt05Property).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt06Property).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt07Property).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt08Property).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt09Property).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt10Property).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt11Property).DontMapColumn();
            Meta.Property(PtAsn.ImLotAtt12Property).DontMapColumn();
            // The portal supplier fields and both Has* flags are excluded the same way, so none of
            // the scalar properties PtAsn declares is stored in Asn.
            Meta.Property(PtAsn.PtSupplierCodeProperty).DontMapColumn();
            Meta.Property(PtAsn.PtSupplierNameProperty).DontMapColumn();
            Meta.Property(PtAsn.HasDeliveryProperty).DontMapColumn();
            Meta.Property(PtAsn.HasDetailProperty).DontMapColumn();



            #endregion

            #region 配置Phantoms

            // Phantom support is switched on only after the column mapping has been settled.
            Meta.EnablePhantoms();

            #endregion
        }
    }
    #endregion
}
