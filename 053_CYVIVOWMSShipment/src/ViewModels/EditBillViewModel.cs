/*
 * View model for editing a bill, carrying the bill id, an order type, a transaction subtype
 * reference and a shipping warehouse reference. Plain values are held in registered properties
 * read and written via GetProperty/SetProperty. Each of the two references pairs a nullable id
 * property with an entity property registered against that id. No validation or behaviour is
 * declared here, so the code that uses the model reads these fields and applies them.
 */
using CYVIVO.Inventory.Transactions;
using CYVIVO.Core.Enums;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;




namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 修改单据
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("修改单据")]
    public class EditBillViewModel : ViewModel
    {
        #region 单据ID

        /// <summary>
        /// BillId is a non-nullable double, unlike the reference ids below, so it has no empty
        /// state and must be filled before the model can point at a bill.
        /// </summary>
        [Label("单据ID")]
        public static readonly Property<double> BillIdProperty = P<EditBillViewModel>.Register(e => e.BillId);
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        #endregion 单据ID

        #region 订单类型

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<EditBillViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// OrderType is held directly as an enum value, not as an id/entity pair, so setting it
        /// involves no lookup.
        /// </summary>
        public OrderType OrderType
        {
            get
            {
                return GetProperty(OrderTypeProperty);
            }
            set
            {
                SetProperty(OrderTypeProperty, value);
            }
        }

        #endregion 订单类型

        #region 单据小类

        /// <summary>
        /// 单据小类ID
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<EditBillViewModel>.RegisterRefId<double>(e => e.TransactionId);
        /// <summary>
        /// 单据小类ID
        /// </summary>
        public double? TransactionId
        {
            // Reads through GetRefNullableId, so the result is double? and can be null when no
            // subtype is set.
            get
            {
                return GetRefNullableId(TransactionIdProperty);
            }
            // Writes only the id; the Transaction entity accessor below goes through
            // TransactionProperty, which is registered against this same id property.
            set
            {
                SetRefNullableId(TransactionIdProperty, value);
            }
        }
        /// <summary>
        /// 单据小类
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Transactions.Transaction> TransactionProperty = P<EditBillViewModel>.RegisterRef<CYVIVO.Inventory.Transactions.Transaction>(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// Fully qualified type name because the Transaction type lives in
        /// CYVIVO.Inventory.Transactions; bound to TransactionIdProperty so the entity and id
        /// stay in step.
        /// </summary>
        public CYVIVO.Inventory.Transactions.Transaction Transaction
        {
            get
            {
                return GetRefEntity<CYVIVO.Inventory.Transactions.Transaction>(TransactionProperty);
            }
            set
            {
                SetRefEntity(TransactionProperty, value);
            }
        }

        #endregion 单据小类

        #region 仓库

        /// <summary>
        /// 发货仓库ID
        /// </summary>
        [Label("发货仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<EditBillViewModel>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// 发货仓库ID
        /// </summary>
        public double? WarehouseId
        {
            // Nullable id of the shipping warehouse, handled with the same reference-id helpers as
            // TransactionId.
            get
            {
                return GetRefNullableId(WarehouseIdProperty);
            }
            set
            {
                SetRefNullableId(WarehouseIdProperty, value);
            }
        }
        /// <summary>
        /// 发货仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<EditBillViewModel>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Entity side of the warehouse reference, registered with WarehouseIdProperty so it forms
        /// a pair with WarehouseId.
        /// </summary>
        public Warehouse Warehouse
        {
            get
            {
                return GetRefEntity<Warehouse>(WarehouseProperty);
            }
            set
            {
                SetRefEntity(WarehouseProperty, value);
            }
        }

        #endregion 仓库
    }
}
