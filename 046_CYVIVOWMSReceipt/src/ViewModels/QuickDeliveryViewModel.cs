/*
 * Carries the data of one quick-delivery entry: order types, a transaction subtype, customer,
 * department and supplier links, a source purchase-order or receipt detail, item and quantity
 * data, a target storage location with LPN, and selection details. Every value lives under a
 * registered static property key, and the instance accessors only hand that key to GetProperty and
 * SetProperty or to the reference helpers. Each link comes as a pair: an id property registered
 * with RegisterRefId and an entity property registered with RegisterRef against that id, so both
 * accessors address one reference. The class has no logic of its own. Rules are expressed only
 * through attributes such as Required and MinValue.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Enterprises;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;


namespace CYVIVO.WMS.Receipt.ViewModels
{
    /// <summary>
    /// Derives directly from the domain ViewModel base rather than from a shared print-label base,
    /// so every value it carries is declared in this class.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class QuickDeliveryViewModel : CYVIVO.Domain.ViewModel
    {
        #region prop
        /// <summary>
        /// Required marks the order type as mandatory. OrderTypeDetail below reuses the same enum
        /// type, label and Required attribute but has its own key, so the two can hold different
        /// values.
        /// </summary>
        [Label("订单类型")]
        [Required]
        public static readonly Property<OrderType> OrderTypeProperty = P<QuickDeliveryViewModel>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        [Label("订单类型")]
        [Required]
        public static readonly Property<OrderType> OrderTypeDetailProperty = P<QuickDeliveryViewModel>.Register(e => e.OrderTypeDetail);
        public OrderType OrderTypeDetail
        {
            get { return GetProperty(OrderTypeDetailProperty); }
            set { SetProperty(OrderTypeDetailProperty, value); }
        }     
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<QuickDeliveryViewModel>.RegisterRefId<double>(e => e.TransactionId);
        public double TransactionId
        {
            set { SetRefNullableId(TransactionIdProperty, value); }
            get { return (double)GetRefId(TransactionIdProperty); }
        }
        /// <summary>
        /// RegisterRef binds the Transaction entity property to TransactionIdProperty, so the id
        /// accessor and the entity accessor work on one reference rather than on two independent
        /// values.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<QuickDeliveryViewModel>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            set { SetRefEntity(TransactionProperty, value); }
            get { return GetRefEntity(TransactionProperty); }
        }
        [Label("客户名称")]
        public static readonly IRefIdProperty CustomerIdProperty = P<QuickDeliveryViewModel>.RegisterRefId<double>(e => e.CustomerId);
        public double? CustomerId
        {
            set { SetRefNullableId(CustomerIdProperty, value); }
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<QuickDeliveryViewModel>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            set { SetRefEntity(CustomerProperty, value); }
            get { return GetRefEntity(CustomerProperty); }
        }
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<QuickDeliveryViewModel>.RegisterRefId<double>(e => e.EnterpriseId);
        public double? EnterpriseId
        {
            set { SetRefNullableId(EnterpriseIdProperty, value); }
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
        }
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<QuickDeliveryViewModel>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise
        {
            set { SetRefEntity(EnterpriseProperty, value); }
            get { return GetRefEntity(EnterpriseProperty); }
        }
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<QuickDeliveryViewModel>.RegisterView<string>(e => e.EnterpriseName, p => p.Enterprise.Name);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
        }
        [Label("供应商名称")]
        public static readonly IRefIdProperty SupplierIdProperty = P<QuickDeliveryViewModel>.RegisterRefId<double>(e => e.SupplierId);
        public double? SupplierId
        {
            set { SetRefNullableId(SupplierIdProperty, value); }
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<QuickDeliveryViewModel>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            set { SetRefEntity(SupplierProperty, value); }
            get { return GetRefEntity(SupplierProperty); }
        }

        [Label("关联单据")]
        public static readonly Property<string> AssociatedBillProperty = P<QuickDeliveryViewModel>.Register(e => e.AssociatedBill);
        public string AssociatedBill
        {
            get { return GetProperty(AssociatedBillProperty); }
            set { SetProperty(AssociatedBillProperty, value);  }
        }

        [Label("采购订单")]
        public static readonly Property<bool> PurchaseOrderDetailInfoProperty = P<QuickDeliveryViewModel>.Register(e => e.PurchaseOrderDetailInfo);
        public bool PurchaseOrderDetailInfo
        {
            get { return GetProperty(PurchaseOrderDetailInfoProperty); }
            set { SetProperty(PurchaseOrderDetailInfoProperty, value); }
        }

        [Label("原收货单")]
        public static readonly Property<bool> VirtualWhAsnDetailInfoProperty = P<QuickDeliveryViewModel>.Register(e => e.VirtualWhAsnDetailInfo);
        public bool VirtualWhAsnDetailInfo
        {
            get { return GetProperty(VirtualWhAsnDetailInfoProperty); }
            set { SetProperty(VirtualWhAsnDetailInfoProperty, value); }
        }

        [Label("相关单号")]
        public static readonly Property<string> RelevantOrderNoProperty = P<QuickDeliveryViewModel>.Register(e => e.RelevantOrderNo);
        public string RelevantOrderNo
        {
            get { return GetProperty(RelevantOrderNoProperty); }
            set { SetProperty(RelevantOrderNoProperty, value); }
        }

        [Label("采购订单明细")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<QuickDeliveryViewModel>.RegisterRefId<double>(e => e.PurchaseOrderDetailId);
        public double PurchaseOrderDetailId
        {
            set { SetRefId(PurchaseOrderDetailIdProperty, value); }
            get { return (double)GetRefId(PurchaseOrderDetailIdProperty); }
        }
        /// <summary>
        /// Registered against PurchaseOrderDetailIdProperty, so the entity accessor and the id
        /// accessor address a single purchase-order detail reference.
        /// </summary>
        public static readonly RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<QuickDeliveryViewModel>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
        public PurchaseOrderDetail PurchaseOrderDetail
        {
            set { SetRefEntity(PurchaseOrderDetailProperty, value); }
            get { return GetRefEntity(PurchaseOrderDetailProperty); }
        }

        [Label("原收货单")]
        public static readonly IRefIdProperty VirtualWhAsnDetailIdProperty = P<QuickDeliveryViewModel>.RegisterRefId<double>(e => e.VirtualWhAsnDetailId);
        public double VirtualWhAsnDetailId
        {
            set { SetRefId(VirtualWhAsnDetailIdProperty, value); }
            get { return (double)GetRefId(VirtualWhAsnDetailIdProperty); }
        }
        public static readonly RefEntityProperty<VirtualWhAsnDetail> VirtualWhAsnDetailProperty = P<QuickDeliveryViewModel>.RegisterRef(e => e.VirtualWhAsnDetail, VirtualWhAsnDetailIdProperty);
        public VirtualWhAsnDetail VirtualWhAsnDetail
        {
            set { SetRefEntity(VirtualWhAsnDetailProperty, value); }
            get { return GetRefEntity(VirtualWhAsnDetailProperty); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<QuickDeliveryViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value);  }
        }

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<QuickDeliveryViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("实到数量")]
        [MinValue(0)]
        public static readonly Property<decimal> ActualQtyProperty = P<QuickDeliveryViewModel>.Register(e => e.ActualQty);
        public decimal ActualQty
        {
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value);  }
        }

        [Label("是否单据")]
        [MinValue(0)]
        public static readonly Property<bool> IsBillProperty = P<QuickDeliveryViewModel>.Register(e => e.IsBill);
        public bool IsBill
        {
            get { return GetProperty(IsBillProperty); }
            set { SetProperty(IsBillProperty, value); }
        }

        [Label("货主编码")]
        public static readonly Property<string> ShipperCodeProperty = P<QuickDeliveryViewModel>.Register(e => e.ShipperCode);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value);  }
        }


        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<QuickDeliveryViewModel>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value);  }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<QuickDeliveryViewModel>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value);  }
        }


        [Label("物料批次号")]
        public static readonly Property<string> LotProperty = P<QuickDeliveryViewModel>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value);  }
        }

        [Label("收货库位")]
        public static readonly IRefIdProperty ReceiveStorageLocationIdProperty = P<QuickDeliveryViewModel>.RegisterRefId<double>(e => e.ReceiveStorageLocationId);
        public double ReceiveStorageLocationId
        {
            set { SetRefId(ReceiveStorageLocationIdProperty, value); }
            get { return (double)GetRefId(ReceiveStorageLocationIdProperty); }
        }
        public static readonly RefEntityProperty<StorageLocation> ReceiveStorageLocationProperty = P<QuickDeliveryViewModel>.RegisterRef(e => e.ReceiveStorageLocation, ReceiveStorageLocationIdProperty);
        public StorageLocation ReceiveStorageLocation
        {
            set { SetRefEntity(ReceiveStorageLocationProperty, value); }
            get { return GetRefEntity(ReceiveStorageLocationProperty); }
        }

        [Label("收货LPN")]
        public static readonly Property<string> LpnProperty = P<QuickDeliveryViewModel>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value);  }
        }

        [Label("明细ID")]
        public static readonly Property<string> DetailIdsProperty = P<QuickDeliveryViewModel>.Register(e => e.DetailIds);
        public string DetailIds
        {
            get { return GetProperty(DetailIdsProperty); }
            set { SetProperty(DetailIdsProperty, value);  }
        }

        [Label("是否选择多行")]
        public static readonly Property<bool> IsSelectRowsProperty = P<QuickDeliveryViewModel>.Register(e => e.IsSelectRows);
        public bool IsSelectRows
        {
            get { return GetProperty(IsSelectRowsProperty); }
            set { SetProperty(IsSelectRowsProperty, value); }
        }

        [Label("虚拟入库ID")]
        public static readonly Property<double> AsnIdProperty = P<QuickDeliveryViewModel>.Register(e => e.AsnId);
        public double AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value);  }
        }

        #endregion


        #region extend
        #endregion
    }
}
