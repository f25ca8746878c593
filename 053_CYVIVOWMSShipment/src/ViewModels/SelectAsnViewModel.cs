/*
 * Flat row describing an ASN for selection. It holds the ASN number, supplier code and name, order
 * type, transaction code, and receiving warehouse code and name. Every field is a simple
 * registered property with no reference pairs, so related records appear only as text codes and
 * names. No query, validation or behaviour is declared here, so the values come from whatever
 * fills the row.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;


namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 选择ASN单ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("选择ASN单ViewModel")]
    public class SelectAsnViewModel : ViewModel
    {
        #region ASN单号

        /// <summary>
        /// Held as text only; nothing in this model ties AsnNo to a stored record or checks its
        /// format.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<SelectAsnViewModel>.Register(e => e.AsnNo);
        /// <summary>
        /// Comments: ASN单号
        /// </summary>
        public string AsnNo
        {
            get
            {
                return GetProperty(AsnNoProperty);
            }
            set
            {
                SetProperty(AsnNoProperty, value);
            }
        }

        #endregion ASN单号

        #region 供应商

        /// <summary>
        /// The supplier comes as separate code and name strings; setting one leaves the other as it
        /// was.
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierCodeProperty = P<SelectAsnViewModel>.Register(e => e.SupplierCode);
        /// <summary>
        /// Comments: 供应商代码
        /// </summary>
        public string SupplierCode
        {
            get
            {
                return GetProperty(SupplierCodeProperty);
            }
            set
            {
                this.SetProperty(SupplierCodeProperty, value);
            }
        }

        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<SelectAsnViewModel>.Register(e => e.SupplierName);
        /// <summary>
        /// Comments: 供应商名称
        /// </summary>
        public string SupplierName
        {
            get
            {
                return GetProperty(SupplierNameProperty);
            }
            set
            {
                this.SetProperty(SupplierNameProperty, value);
            }
        }

        #endregion 供应商

        #region 单据类型

        /// <summary>
        /// OrderType is held as the enum value directly, so no lookup is involved.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty = P<SelectAsnViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// Comments: 大类
        /// </summary>
        public OrderType OrderType
        {
            get
            {
                return GetProperty(OrderTypeProperty);
            }
            set
            {
                this.SetProperty(OrderTypeProperty, value);
            }
        }

        /// <summary>
        /// The subtype is a code string here, not a Transaction reference as in EditBillViewModel,
        /// so it is not checked against any entity.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionCodeProperty = P<SelectAsnViewModel>.Register(e => e.TransactionCode);
        /// <summary>
        /// Comments: 小类
        /// </summary>
        public string TransactionCode
        {
            get
            {
                return GetProperty(TransactionCodeProperty);
            }
            set
            {
                this.SetProperty(TransactionCodeProperty, value);
            }
        }

        #endregion 单据类型

        #region 仓库

        /// <summary>
        /// The receiving warehouse is also split into code and name strings with no id, unlike the
        /// warehouse reference in EditBillViewModel.
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<SelectAsnViewModel>.Register(e => e.WarehouseCode);
        /// <summary>
        /// Comments: 收货仓库
        /// </summary>
        public string WarehouseCode
        {
            get
            {
                return GetProperty(WarehouseCodeProperty);
            }
            set
            {
                this.SetProperty(WarehouseCodeProperty, value);
            }
        }

        /// <summary>
        /// Set independently of WarehouseCode, so the two stay consistent only if both are written
        /// together.
        /// </summary>
        [Label("收货仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<SelectAsnViewModel>.Register(e => e.WarehouseName);
        /// <summary>
        /// Comments: 收货仓库名称
        /// </summary>
        public string WarehouseName
        {
            get
            {
                return GetProperty(WarehouseNameProperty);
            }
            set
            {
                this.SetProperty(WarehouseNameProperty, value);
            }
        }

        #endregion 仓库
    }
}
