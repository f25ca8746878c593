/*
 * Declares SpecialBusinessLPViewModel, a serializable root view model captioned 特殊业务标签打印ViewModel.
 * It carries four values for a label printing screen: the expected material quantity, the quantity
 * already printed, the package quantity and the number of labels to generate. Each value uses the
 * same pattern of a static descriptor registered through P<SpecialBusinessLPViewModel> and an
 * instance property that reads and writes only through GetProperty and SetProperty. The class
 * holds no logic of its own, so any arithmetic combining these values happens in whatever code
 * uses the view model.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.OtherReceipt.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("特殊业务标签打印ViewModel")]
    public class SpecialBusinessLPViewModel : ViewModel
    {
        /// <summary>
        /// 物料数量(主)
        /// </summary>
        [Label("物料数量(主)")]
        public static readonly Property<decimal> AsnDtlExpectQtyProperty = P<SpecialBusinessLPViewModel>.Register(e => e.AsnDtlExpectQty);
        /// <summary>
        /// Decimal, so the expected quantity can be fractional, in the primary unit.
        /// </summary>
        public decimal AsnDtlExpectQty
        {
            get { return GetProperty(AsnDtlExpectQtyProperty); }
            set { SetProperty(AsnDtlExpectQtyProperty, value); }
        }

        /// <summary>
        /// 已打印数量
        /// </summary>
        [Label("已打印数量")]
        public static readonly Property<int> PrintedQtyProperty = P<SpecialBusinessLPViewModel>.Register(e => e.PrintedQty);
        /// <summary>
        /// An int count, unlike the decimal quantity properties, so fractional values cannot be
        /// held here.
        /// </summary>
        public int PrintedQty
        {
            get { return GetProperty(PrintedQtyProperty); }
            set { SetProperty(PrintedQtyProperty, value); }
        }


        /// <summary>
        /// 包装数量
        /// </summary>
        [Label("包装数量")]
        public static readonly Property<decimal> PackageQtyProperty = P<SpecialBusinessLPViewModel>.Register(e => e.PackageQty);

        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal PackageQty
        {
            // Decimal like the expected quantity, which lets it be set to a fractional package
            // size.
            get { return GetProperty(PackageQtyProperty); }
            set { SetProperty(PackageQtyProperty, value); }
        }

        /// <summary>
        /// 生成数量
        /// </summary>
        [Label("生成数量")]
        [DefaultValue(0)]
        public static readonly Property<int> GenerationQtyProperty = P<SpecialBusinessLPViewModel>.Register(e => e.GenerationQty);

        /// <summary>
        /// 生成数量
        /// </summary>
        public int GenerationQty
        {
            // The DefaultValue(0) attribute sits on the static descriptor rather than on this
            // property, and 0 is also the value an int takes by default.
            get { return GetProperty(GenerationQtyProperty); }
            set { SetProperty(GenerationQtyProperty, value); }
        }

    }
}
