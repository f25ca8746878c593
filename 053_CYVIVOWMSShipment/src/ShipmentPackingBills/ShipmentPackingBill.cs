/*
 * A root data entity for an international shipment packing bill, whose values live in registered
 * managed properties that each CLR property reads and writes through GetProperty/SetProperty and
 * their ref counterparts rather than backing fields. It links to a packing requirement bill and a
 * customer by double ids, each paired with a reference property registered on that id. It also
 * holds the pack state, the upload and request status, an error note, and totals for boxes, weight
 * and bubble weight. A detail list and a read-only customer name view complete it, and the class
 * attributes attach two config types and enable criteria queries.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.CSM.Customers;
using CYVIVO.WMS.Shipment.Packings;
using CYVIVO.WMS.Shipment.ShipmentPackingBills.Configs;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    /// <summary>
    /// 发货装箱单
    /// </summary>
    [CYVIVO.RootEntity, CYVIVO.Domain.CriteriaQuery]
    [EntityWithConfig(typeof(ShipmentPackingBillNoConfig))]
    [EntityWithConfig(typeof(EnableSaleOutDeliveryConfig))]
    [Label("国际发货装箱单")]
    [Serializable]
    public class ShipmentPackingBill : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 装箱需求单ID
        /// </summary>
        [Label("装箱需求单")]
        public static readonly CYVIVO.Domain.IRefIdProperty PackingRequireBillIdProperty =
          P<ShipmentPackingBill>.RegisterRefId<double>(e => e.PackingRequireBillId, ReferenceType.Normal);
        /// <summary>
        /// The ref id is registered with the type double, and the getter casts what GetRefId
        /// returns to double to match.
        /// </summary>
        public double PackingRequireBillId
        {
            get { return (double)this.GetRefId(PackingRequireBillIdProperty); }
            set { this.SetRefId(PackingRequireBillIdProperty, value); }
        }

        /// <summary>
        /// This is registered with PackingRequireBillIdProperty as its id property, which ties this
        /// entity reference to the PackingRequireBillId value above.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<PackingRequireBill> PackingRequireBillProperty =
          P<ShipmentPackingBill>.RegisterRef(e => e.PackingRequireBill, PackingRequireBillIdProperty);
        public PackingRequireBill PackingRequireBill
        {
            get { return this.GetRefEntity<PackingRequireBill>(PackingRequireBillProperty); }
            set { this.SetRefEntity(PackingRequireBillProperty, value); }
        }

        /// <summary>
        /// 发货装箱单号
        /// </summary>
        [Label("发货装箱单号")]
        public static readonly CYVIVO.Domain.Property<String> NoProperty =
          P<ShipmentPackingBill>.Register(e => e.No);
        public String No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly CYVIVO.Domain.Property<ShipPackState> ShipPackStateProperty =
         P<ShipmentPackingBill>.Register(e => e.ShipPackState);
        /// <summary>
        /// CancelShipmentPackingBill in the controller sets this to ShipPackState.Cancel with a
        /// bulk database update, not through this setter.
        /// </summary>
        public ShipPackState ShipPackState
        {
            get { return GetProperty(ShipPackStateProperty); }
            set { SetProperty(ShipPackStateProperty, value); }
        }

        /// <summary>
        /// 上传状态
        /// </summary>
        [Label("上传状态")]
        public static readonly CYVIVO.Domain.Property<UploadState> UploadStateProperty =
          P<ShipmentPackingBill>.Register(e => e.UploadState);
        /// <summary>
        /// Both controller methods set this to UploadState.Retry directly in the table for the
        /// selected ids.
        /// </summary>
        public UploadState UploadState
        {
            get { return GetProperty(UploadStateProperty); }
            set { SetProperty(UploadStateProperty, value); }
        }

        /// <summary>
        /// 上传时间
        /// </summary>
        [Label("上传时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> UploadDateProperty =
          P<ShipmentPackingBill>.Register(e => e.UploadDate);
        /// <summary>
        /// This is nullable, so the upload time can be unset. The controller methods that reset
        /// UploadState to Retry do not touch this column, so an earlier time stays in place.
        /// </summary>
        public DateTime? UploadDate
        {
            get { return this.GetProperty(UploadDateProperty); }
            set { this.SetProperty(UploadDateProperty, value); }
        }

        /// <summary>
        /// 请求状态
        /// </summary>
        [Label("请求状态")]
        public static readonly CYVIVO.Domain.Property<UploadRequestState?> RequestStateProperty =
          P<ShipmentPackingBill>.Register(e => e.RequestState);
        /// <summary>
        /// This is nullable, and neither controller method changes it, so cancel and re-upload keep
        /// the last request state.
        /// </summary>
        public UploadRequestState? RequestState
        {
            get { return this.GetProperty(RequestStateProperty); }
            set { this.SetProperty(RequestStateProperty, value); }
        }

        /// <summary>
        /// 异常说明
        /// </summary>
        [Label("异常说明")]
        public static readonly CYVIVO.Domain.Property<string> ExMessageProperty =
          P<ShipmentPackingBill>.Register(e => e.ExMessage);
        /// <summary>
        /// Cancel and re-upload do not clear this, so an old error note remains after UploadState
        /// is set back to Retry.
        /// </summary>
        public string ExMessage
        {
            get { return GetProperty(ExMessageProperty); }
            set { SetProperty(ExMessageProperty, value); }
        }

        /// <summary>
        /// 客户Id
        /// </summary>
        [Label("客户")]
        public static readonly CYVIVO.Domain.IRefIdProperty CustomerIdProperty =
          P<ShipmentPackingBill>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// The same double ref id pattern as PackingRequireBillId. CustomerProperty is registered
        /// on this id, and CustomerName is a view through that reference.
        /// </summary>
        public double CustomerId
        {
            get { return (double)this.GetRefId(CustomerIdProperty); }
            set { this.SetRefId(CustomerIdProperty, value); }
        }

        public static readonly CYVIVO.Domain.RefEntityProperty<Customer> CustomerProperty =
          P<ShipmentPackingBill>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return this.GetRefEntity<Customer>(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 总箱数
        /// </summary>
        [Label("总箱数")]
        public static readonly CYVIVO.Domain.Property<Decimal?> PackingNumProperty =
          P<ShipmentPackingBill>.Register(e => e.PackingNum);
        /// <summary>
        /// The three totals are nullable decimals, so an unset total reads as null rather than
        /// zero.
        /// </summary>
        public Decimal? PackingNum
        {
            get { return GetProperty(PackingNumProperty); }
            set { SetProperty(PackingNumProperty, value); }
        }

        /// <summary>
        /// 总重量
        /// </summary>
        [Label("总重量")]
        public static readonly CYVIVO.Domain.Property<Decimal?> WeightProperty =
          P<ShipmentPackingBill>.Register(e => e.Weight);
        public Decimal? Weight
        {
            get { return GetProperty(WeightProperty); }
            set { SetProperty(WeightProperty, value); }
        }

        /// <summary>
        /// 总泡重
        /// </summary>
        [Label("总泡重")]
        public static readonly CYVIVO.Domain.Property<Decimal?> BubbleWeightProperty =
          P<ShipmentPackingBill>.Register(e => e.BubbleWeight);
        public Decimal? BubbleWeight
        {
            get { return GetProperty(BubbleWeightProperty); }
            set { SetProperty(BubbleWeightProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly CYVIVO.Domain.Property<SourceType> SourceTypeProperty =
          P<ShipmentPackingBill>.Register(e => e.SourceType);
        /// <summary>
        /// This is a non-nullable enum, so a new bill holds the enum's default value until it is
        /// set.
        /// </summary>
        public SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// 发货装箱明细列表
        /// </summary>
        public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<ShipmentPackingBillDtl>> DetailListProperty =
                    P<ShipmentPackingBill>.RegisterList<CYVIVO.Domain.EntityList<ShipmentPackingBillDtl>>(e => e.DetailList);
        /// <summary>
        /// There is no setter, so the list instance comes only from GetLazyList with
        /// DetailListProperty.
        /// </summary>
        public CYVIVO.Domain.EntityList<ShipmentPackingBillDtl> DetailList { get { return this.GetLazyList<CYVIVO.Domain.EntityList<ShipmentPackingBillDtl>>(DetailListProperty); } }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly CYVIVO.Domain.Property<string> CustomerNameProperty =
          P<ShipmentPackingBill>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        /// <summary>
        /// This is registered with RegisterView over p.Customer.Name, so it has no setter. It
        /// changes only when the linked customer, through CustomerId or Customer, or that
        /// customer's name changes.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }
    }
}
