/*
 * Defines the serializable root data entity that links a sales return order, one of its detail
 * lines and a PackingLabelEx label record. It also carries a submitted flag, a customer-return
 * inspection flag, and optional measured length, width and quantity. Stored values go through
 * registered static properties and the base class's store. No, PackageNo and LineNo are instead
 * read-only view properties resolved through the PackingLabelEx and SaleRetAsnDetail references,
 * so they follow those referenced records and have no setters.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Receipt.SaleRetReceipt
{
    /// <summary>
    /// 销售退货新标签
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("销售退货新标签")]
    public class PackingLabelSaleRet : DataEntity
    {
        /// <summary>
        /// 销售退货
        /// </summary>
        [Label("销售退货")]
        public static readonly IRefIdProperty SaleRetAsnIdProperty = P<PackingLabelSaleRet>.RegisterRefId(e => e.SaleRetAsnId);

        /// <summary>
        /// 销售退货
        /// </summary>
        public double SaleRetAsnId
        {
            // The order key is cast to double on read, which matches the double type of
            // PackingLabelSaleRetParam.AsnId.
            get { return (double)GetRefId(SaleRetAsnIdProperty); }
            set { SetRefId(SaleRetAsnIdProperty, value); }
        }

        /// <summary>
        /// 销售退货
        /// </summary>
        public static readonly RefEntityProperty<SaleRetAsn> SaleRetAsnProperty = P<PackingLabelSaleRet>.RegisterRef(e => e.SaleRetAsn, SaleRetAsnIdProperty);

        /// <summary>
        /// 销售退货
        /// </summary>
        public SaleRetAsn SaleRetAsn
        {
            // Resolved through SaleRetAsnProperty, which is registered against
            // SaleRetAsnIdProperty, so it reflects the current SaleRetAsnId.
            get { return GetRefEntity(SaleRetAsnProperty); }
            set { SetRefEntity(SaleRetAsnProperty, value); }
        }

        /// <summary>
        /// 销售退货明细
        /// </summary>
        [Label("销售退货明细")]
        public static readonly IRefIdProperty SaleRetAsnDetailIdProperty = P<PackingLabelSaleRet>.RegisterRefId(e => e.SaleRetAsnDetailId);

        /// <summary>
        /// 销售退货明细
        /// </summary>
        public double SaleRetAsnDetailId
        {
            // This detail line key has the same double type as
            // PackingLabelSaleRetParam.AsnDetailId.
            get { return (double)GetRefId(SaleRetAsnDetailIdProperty); }
            set { SetRefId(SaleRetAsnDetailIdProperty, value); }
        }

        /// <summary>
        /// 销售退货明细
        /// </summary>
        public static readonly RefEntityProperty<SaleRetAsnDetail> SaleRetAsnDetailProperty = P<PackingLabelSaleRet>.RegisterRef(e => e.SaleRetAsnDetail, SaleRetAsnDetailIdProperty);

        /// <summary>
        /// 销售退货明细
        /// </summary>
        public SaleRetAsnDetail SaleRetAsnDetail
        {
            // This reference also feeds the LineNo view property below, through
            // p.SaleRetAsnDetail.LineNo.
            get { return GetRefEntity(SaleRetAsnDetailProperty); }
            set { SetRefEntity(SaleRetAsnDetailProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Label("标签")]
        public static readonly IRefIdProperty PackingLabelExIdProperty = P<PackingLabelSaleRet>.RegisterRefId(e => e.PackingLabelExId);

        /// <summary>
        /// 标签
        /// </summary>
        public double PackingLabelExId
        {
            // Key of the PackingLabelEx record. The No and PackageNo views are resolved through
            // the reference keyed on this id.
            get { return (double)GetRefId(PackingLabelExIdProperty); }
            set { SetRefId(PackingLabelExIdProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        public static readonly RefEntityProperty<PackingLabelEx> PackingLabelExProperty = P<PackingLabelSaleRet>.RegisterRef(e => e.PackingLabelEx, PackingLabelExIdProperty);

        /// <summary>
        /// 标签
        /// </summary>
        public PackingLabelEx PackingLabelEx
        {
            // The label entity whose No and PackageNo values appear on this class as read-only
            // views.
            get { return GetRefEntity(PackingLabelExProperty); }
            set { SetRefEntity(PackingLabelExProperty, value); }
        }

        /// <summary>
        /// 是否已提交
        /// </summary>
        [Label("是否已提交")]
        public static readonly Property<bool> IsSubmitProperty = P<PackingLabelSaleRet>.Register(e => e.IsSubmit);

        /// <summary>
        /// 是否已提交
        /// </summary>
        public bool IsSubmit
        {
            // The flag is a non-nullable bool, so it has no unset state distinct from false.
            get { return GetProperty(IsSubmitProperty); }
            set { SetProperty(IsSubmitProperty, value); }
        }

        /// <summary>
        /// 实际卷长(m)
        /// </summary>
        [Label("实际卷长(m)")]
        public static readonly Property<decimal?> ActualVolumeLongProperty = P<PackingLabelSaleRet>.Register(e => e.ActualVolumeLong);

        /// <summary>
        /// 实际卷长(m)
        /// </summary>
        public decimal? ActualVolumeLong
        {
            // The measurements are nullable decimals, so a null value can be told apart from a
            // measured zero.
            get { return GetProperty(ActualVolumeLongProperty); }
            set { SetProperty(ActualVolumeLongProperty, value); }
        }

        /// <summary>
        /// 实际幅宽(m)
        /// </summary>
        [Label("实际幅宽(m)")]
        public static readonly Property<decimal?> ActualWidthProperty = P<PackingLabelSaleRet>.Register(e => e.ActualWidth);

        /// <summary>
        /// 实际幅宽(m)
        /// </summary>
        public decimal? ActualWidth
        {
            // Width follows the same nullable pattern as ActualVolumeLong.
            get { return GetProperty(ActualWidthProperty); }
            set { SetProperty(ActualWidthProperty, value); }
        }

        /// <summary>
        /// 实际数量
        /// </summary>
        [Label("实际数量")]
        public static readonly Property<decimal?> ActualQtyProperty = P<PackingLabelSaleRet>.Register(e => e.ActualQty);

        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal? ActualQty
        {
            // Quantity is nullable like the measurements, so consumers must handle null before
            // doing arithmetic with it.
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }

        /// <summary>
        /// 客退抽检
        /// </summary>
        [Label("客退抽检")]
        public static readonly Property<bool> IsSaleRetInspectProperty = P<PackingLabelSaleRet>.Register(e => e.IsSaleRetInspect);

        /// <summary>
        /// 客退抽检
        /// </summary>
        public bool IsSaleRetInspect
        {
            // Customer-return inspection flag; like IsSubmit, it is non-nullable.
            get { return GetProperty(IsSaleRetInspectProperty); }
            set { SetProperty(IsSaleRetInspectProperty, value); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty = P<PackingLabelSaleRet>.RegisterView(e => e.No, p => p.PackingLabelEx.No);

        /// <summary>
        /// 条码
        /// </summary>
        public string No
        {
            // There is no setter, because the value comes from PackingLabelEx.No through the view
            // registration. To change it, point PackingLabelEx at a different label.
            get { return GetProperty(NoProperty); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<PackingLabelSaleRet>.RegisterView(e => e.PackageNo, p => p.PackingLabelEx.PackageNo);

        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            // Read-only view of PackingLabelEx.PackageNo, and it depends on the same reference as
            // No.
            get { return GetProperty(PackageNoProperty); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PackingLabelSaleRet>.RegisterView(e => e.LineNo, p => p.SaleRetAsnDetail.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Read-only view of SaleRetAsnDetail.LineNo, unlike OriginalLabel.LineNo, which is
            // stored directly.
            get { return GetProperty(LineNoProperty); }
        }
    }
}
