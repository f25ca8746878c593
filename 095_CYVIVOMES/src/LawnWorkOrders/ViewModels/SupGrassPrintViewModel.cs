/*
 * Collects the values for printing supermarket-grass labels. These are sheets already printed,
 * sheets to print, the total label count, the remaining count, the area of one roll, rolls per
 * box, and whether the grass is round. Sheet counts are ints, while the total and remaining counts
 * are decimals, so mixing them needs a conversion. No value here is computed from another; each is
 * set and read through GetProperty and SetProperty.
 */
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    /// <summary>
    /// 超市草打印ViewModel
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("超市草打印ViewModel")]
    public  class SupGrassPrintViewModel : ViewModel
    {
        /// <summary>
        /// 已打印张数
        /// </summary>
        [Label("已打印张数")]
        public static readonly Property<int> PrintedQtyProperty = P<SupGrassPrintViewModel>.Register(e => e.PrintedQty);
        /// <summary>
        /// Sheets already printed; an int, so it starts at zero when not set.
        /// </summary>
        public int PrintedQty
        {
            get { return GetProperty(PrintedQtyProperty); }
            set { SetProperty(PrintedQtyProperty, value); }
        }
        /// <summary>
        /// 打印张数
        /// </summary>
        [Label("打印张数")]
        public static readonly Property<int> PrintQtyProperty = P<SupGrassPrintViewModel>.Register(e => e.PrintQty);
        /// <summary>
        /// Number of sheets to print in this run, entered separately from PrintedQty.
        /// </summary>
        public int PrintQty 
        {
            get { return GetProperty(PrintQtyProperty); }
            set { SetProperty(PrintQtyProperty, value); }
        }


        /// <summary>
        /// 总标签数量
        /// </summary>
        [Label("总标签数量")]
        public static readonly Property<decimal> TotalQtyProperty = P<SupGrassPrintViewModel>.Register(e => e.TotalQty);
        /// <summary>
        /// Total label quantity as a decimal, unlike the int sheet counts above.
        /// </summary>
        public decimal TotalQty
        {
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// 剩余打印张数
        /// </summary>
        [Label("剩余打印张数")]
        public static readonly Property<decimal> SurplusQtyProperty = P<SupGrassPrintViewModel>.Register(e => e.SurplusQty);
        /// <summary>
        /// Remaining sheets to print; it is stored as given and not derived here from TotalQty and
        /// PrintedQty.
        /// </summary>
        public decimal SurplusQty
        {
            get { return GetProperty(SurplusQtyProperty); }
            set { SetProperty(SurplusQtyProperty, value); }
        }

        /// <summary>
        /// 单卷面积
        /// </summary>
        [Label("单卷面积(㎡)")]
        public static readonly Property<decimal> AreaProperty = P<SupGrassPrintViewModel>.Register(e => e.Area);
        /// <summary>
        /// Area of one roll; the label gives the unit as square metres.
        /// </summary>
        public decimal Area
        {
            get { return GetProperty(AreaProperty); }
            set { SetProperty(AreaProperty, value); }
        }

        /// <summary>
        /// 单箱卷数
        /// </summary>
        [Label("单箱卷数")]
        public static readonly Property<int> SingleBoxQtyProperty = P<SupGrassPrintViewModel>.Register(e => e.SingleBoxQty);
        /// <summary>
        /// Rolls per box as a whole number.
        /// </summary>
        public int SingleBoxQty
        {
            get { return GetProperty(SingleBoxQtyProperty); }
            set { SetProperty(SingleBoxQtyProperty, value); }
        }

        /// <summary>
        /// 是否圆片草
        /// </summary>
        [Label("圆片草")]
        public static readonly Property<bool> IsRoundProperty = P<SupGrassPrintViewModel>.Register(e => e.IsRound);
        /// <summary>
        /// Flag for round-piece grass, shown under the shorter label "圆片草".
        /// </summary>
        public bool IsRound
        {
            get { return GetProperty(IsRoundProperty); }
            set { SetProperty(IsRoundProperty, value); }
        }

    }
}
