/*
 * Defines the root entity for a packed box: box number, box type, net and gross weight, volume,
 * customer, delivery address, contact and carrier, plus a child list of RePackingListDetail rows.
 * Class attributes tie it to RePackingListCriteria for condition queries, to BoxNoConfig as its
 * config, and to RePacingListPrintable for printing. PackingListConfig maps the entity to
 * RE_PKG_LIST. Every value is stored through a registered static property and read or written by
 * framework helpers rather than backing fields.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Prints;
    using CYVIVO.CSM.Customers;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Packages.Packages;
    using System;

    /// <summary>
    /// 装箱清单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(RePackingListCriteria))]
    [EntityWithConfig(typeof(Configs.BoxNoConfig))]
    [BillPrintable(typeof(RePacingListPrintable))]
    [Label("装箱清单")]
    public class RePackingList : DataEntity
    {

        /// <summary>
        /// 箱号
        /// </summary>
        [Label("箱号")]
        [NotDuplicate][Required]
        public static readonly Property<string> BoxNoProperty = P<RePackingList>.Register(e => e.BoxNo);
        /// <summary>
        /// 箱号
        /// </summary>
        public string BoxNo
        {
            // The box number's registration carries NotDuplicate and Required; BoxNoConfig is also
            // attached to the class.
            get { return this.GetProperty(BoxNoProperty); }
            set { this.SetProperty(BoxNoProperty, value); }
        }


        /// <summary>
        /// 箱型
        /// </summary>
        [Label("箱型")]
        public static readonly Property<BoxType> BoxTypeProperty = P<RePackingList>.Register(e => e.BoxType);
        /// <summary>
        /// 箱型
        /// </summary>
        public BoxType BoxType
        {
            // BoxType is not nullable, unlike the weights and volume below.
            get { return this.GetProperty(BoxTypeProperty); }
            set { this.SetProperty(BoxTypeProperty, value); }
        }


        /// <summary>
        /// 净重
        /// </summary>
        [Label("净重(kg)")]
        public static readonly Property<decimal?> NetWeightProperty = P<RePackingList>.Register(e => e.NetWeight);
        /// <summary>
        /// 净重
        /// </summary>
        public decimal? NetWeight
        {
            // Net weight is in kilograms, as its label says, and may be null when not recorded.
            get { return this.GetProperty(NetWeightProperty); }
            set { this.SetProperty(NetWeightProperty, value); }
        }


        /// <summary>
        /// 毛重
        /// </summary>
        [Label("毛重(kg)")]
        public static readonly Property<decimal?> GrossWeightProperty = P<RePackingList>.Register(e => e.GrossWeight);
        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? GrossWeight
        {
            // Gross weight is also in kilograms and nullable; nothing here checks it against the
            // net weight.
            get { return this.GetProperty(GrossWeightProperty); }
            set { this.SetProperty(GrossWeightProperty, value); }
        }


        /// <summary>
        /// 体积
        /// </summary>
        [Label("体积(m³)")]
        public static readonly Property<decimal?> VolumeProperty = P<RePackingList>.Register(e => e.Volume);
        /// <summary>
        /// 体积
        /// </summary>
        public decimal? Volume
        {
            // Volume is in cubic metres, as its label says, and is nullable.
            get { return this.GetProperty(VolumeProperty); }
            set { this.SetProperty(VolumeProperty, value); }
        }


        /// <summary>
        /// 装箱详细
        /// </summary>
        public static readonly ListProperty<EntityList<RePackingListDetail>> DetailListProperty = P<RePackingList>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 装箱详细
        /// </summary>
        public EntityList<RePackingListDetail> DetailList
        {
            // There is no setter. The list is loaded by GetLazyList on first access, so callers
            // change details through the returned list rather than by assigning a new one.
            get { return this.GetLazyList(DetailListProperty); }
        }


        /// <summary>
        /// 装箱单客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<RePackingList>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// 装箱单客户
        /// </summary>
        public double CustomerId
        {
            // CustomerId is a plain double, unlike the double? on the query criteria, so a packing
            // list always carries an id value.
            get { return this.GetRefId<double>(CustomerIdProperty); }
            set { this.SetRefId(CustomerIdProperty, value); }
        }


        /// <summary>
        /// 装箱单客户
        /// </summary>
        public static readonly RefEntityProperty<CSM.Customers.Customer> CustomerProperty = P<RePackingList>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 装箱单客户
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Customer
        {
            // CustomerProperty was registered with CustomerIdProperty, so this entity and
            // CustomerId are the same reference. RePacingListPrintable reads its Code and Name.
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity (CustomerProperty, value); }
        }


        /// <summary>
        /// 收货地址
        /// </summary>
        [Label("收货地址")]
        [MaxLength(2000)]
        public static readonly Property<string> AddressProperty = P<RePackingList>.Register(e => e.Address);
        /// <summary>
        /// 收货地址
        /// </summary>
        public string Address
        {
            // The registration limits the address to 2000 characters through MaxLength.
            get { return this.GetProperty(AddressProperty); }
            set { this.SetProperty(AddressProperty, value); }
        }


        /// <summary>
        /// 联系人
        /// </summary>
        [Label("联系人")]
        public static readonly Property<string> ContactsProperty = P<RePackingList>.Register(e => e.Contacts);
        /// <summary>
        /// 联系人
        /// </summary>
        public string Contacts
        {
            get { return this.GetProperty(ContactsProperty); }
            set { this.SetProperty(ContactsProperty, value); }
        }


        /// <summary>
        /// 承运商
        /// </summary>
        [Label("承运商")]
        public static readonly Property<string> TransportCompanyProperty = P<RePackingList>.Register(e => e.TransportCompany);
        /// <summary>
        /// 承运商
        /// </summary>
        public string TransportCompany
        {
            // The carrier is stored as free text, not as a reference to another entity.
            get { return this.GetProperty(TransportCompanyProperty); }
            set { this.SetProperty(TransportCompanyProperty, value); }
        }
    }
}
