/*
 * Defines a serializable root data entity that ties a sales return order and one of its detail
 * lines to an original delivery note number, an item code and two decimal quantities. Each value
 * is declared twice: once as a static registered property and once as a CLR wrapper. The wrappers
 * only read or write through the base class's property store, so the static field is the single
 * key for each value.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Receipt.SaleRetReceipt
{
    /// <summary>
    /// 获取原标签
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("获取原标签")]
    public class OriginalLabel : DataEntity
    {
        /// <summary>
        /// 退货单号
        /// </summary>
        [Label("退货单号")]
        public static readonly IRefIdProperty SaleRetAsnIdProperty = P<OriginalLabel>.RegisterRefId(e => e.SaleRetAsnId);

        /// <summary>
        /// 退货单号
        /// </summary>
        public double SaleRetAsnId
        {
            // The stored reference id is cast to double, so callers see the return order key as a
            // plain non-nullable double.
            get { return (double)GetRefId(SaleRetAsnIdProperty); }
            // Only the id is written here. The SaleRetAsn entity below is registered against this
            // same id property, so it names whatever order this key names.
            set { SetRefId(SaleRetAsnIdProperty, value); }
        }

        /// <summary>
        /// 退货单号
        /// </summary>
        public static readonly RefEntityProperty<SaleRetAsn> SaleRetAsnProperty = P<OriginalLabel>.RegisterRef(e => e.SaleRetAsn, SaleRetAsnIdProperty);

        /// <summary>
        /// 退货单号
        /// </summary>
        public SaleRetAsn SaleRetAsn
        {
            // Resolves the referenced order through SaleRetAsnProperty, which was registered with
            // SaleRetAsnIdProperty, so the entity read here follows the SaleRetAsnId value.
            get { return GetRefEntity(SaleRetAsnProperty); }
            // Assigning an entity goes through the paired reference property instead of setting
            // SaleRetAsnId directly.
            set { SetRefEntity(SaleRetAsnProperty, value); }
        }

        /// <summary>
        /// 退货单号
        /// </summary>
        [Label("退货单号")]
        public static readonly Property<string> SaleRetAsnNoProperty = P<OriginalLabel>.Register(e => e.SaleRetAsnNo);

        /// <summary>
        /// 退货单号
        /// </summary>
        public string SaleRetAsnNo
        {
            // SaleRetAsnNo is a separate stored string, not derived from the SaleRetAsn reference,
            // and nothing in this class keeps the two in step.
            get { return GetProperty(SaleRetAsnNoProperty); }
            set { SetProperty(SaleRetAsnNoProperty, value); }
        }

        /// <summary>
        /// 退货单号明细行
        /// </summary>
        [Label("退货单号明细行")]
        public static readonly IRefIdProperty SaleRetAsnDetailIdProperty = P<OriginalLabel>.RegisterRefId(e => e.SaleRetAsnDetailId);

        /// <summary>
        /// 退货单号明细行
        /// </summary>
        public double SaleRetAsnDetailId
        {
            // Same pattern as SaleRetAsnId: the detail line key is cast to double on read.
            get { return (double)GetRefId(SaleRetAsnDetailIdProperty); }
            set { SetRefId(SaleRetAsnDetailIdProperty, value); }
        }

        /// <summary>
        /// 退货单号明细行
        /// </summary>
        public static readonly RefEntityProperty<SaleRetAsnDetail> SaleRetAsnDetailProperty = P<OriginalLabel>.RegisterRef(e => e.SaleRetAsnDetail, SaleRetAsnDetailIdProperty);

        /// <summary>
        /// 退货单号明细行
        /// </summary>
        public SaleRetAsnDetail SaleRetAsnDetail
        {
            // Read through SaleRetAsnDetailProperty, which is keyed on SaleRetAsnDetailIdProperty,
            // so it reflects the current SaleRetAsnDetailId.
            get { return GetRefEntity(SaleRetAsnDetailProperty); }
            set { SetRefEntity(SaleRetAsnDetailProperty, value); }
        }

        /// <summary>
        /// 退货单行号
        /// </summary>
        [Label("退货单行号")]
        public static readonly Property<string> LineNoProperty = P<OriginalLabel>.Register(e => e.LineNo);

        /// <summary>
        /// 退货单行号
        /// </summary>
        public string LineNo
        {
            // LineNo here is a stored string of its own, whereas PackingLabelSaleRet exposes its
            // LineNo as a read-only view of the detail line.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 原交货单号
        /// </summary>
        [Label("原交货单号")]
        public static readonly Property<string> DeliveryNoteNoProperty = P<OriginalLabel>.Register(e => e.DeliveryNoteNo);

        /// <summary>
        /// 原交货单号
        /// </summary>
        public string DeliveryNoteNo
        {
            // DeliveryNoteNo and ItemCode are plain string properties with no reference behind
            // them.
            get { return GetProperty(DeliveryNoteNoProperty); }
            set { SetProperty(DeliveryNoteNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OriginalLabel>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 可添加数量
        /// </summary>
        [Label("可添加数量")]
        public static readonly Property<decimal> BeAddQtyProperty = P<OriginalLabel>.Register(e => e.BeAddQty);

        /// <summary>
        /// 可添加数量
        /// </summary>
        public decimal BeAddQty
        {
            // BeAddQty and AddedQty are independent decimal fields, and no code in this class
            // derives one from the other or checks them against each other.
            get { return GetProperty(BeAddQtyProperty); }
            set { SetProperty(BeAddQtyProperty, value); }
        }

        /// <summary>
        /// 已添加数量
        /// </summary>
        [Label("已添加数量")]
        public static readonly Property<decimal> AddedQtyProperty = P<OriginalLabel>.Register(e => e.AddedQty);

        /// <summary>
        /// 已添加数量
        /// </summary>
        public decimal AddedQty
        {
            // The property is non-nullable decimal, so an unset AddedQty still reads as a decimal
            // value rather than null.
            get { return GetProperty(AddedQtyProperty); }
            set { SetProperty(AddedQtyProperty, value); }
        }
    }
}
