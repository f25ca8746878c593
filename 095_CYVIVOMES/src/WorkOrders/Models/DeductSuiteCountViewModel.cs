/*
 * Declares a view model holding a plan quantity, an already-deducted quantity and a count to
 * deduct, each kept through a registered property with GetProperty and SetProperty.
 */
namespace CYVIVO.MES.WorkOrders.Models
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;

    [Serializable]
    [RootEntity]
    [Label("填写倒冲套数")]
    public  class DeductSuiteCountViewModel : ViewModel
    {
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<DeductSuiteCountViewModel>.Register(e => e.PlanQty);
        public decimal PlanQty
        {
            get => this.GetProperty(PlanQtyProperty);
            set => this.SetProperty(PlanQtyProperty, value);
        }

        [Label("已倒扣套数")]
        public static readonly Property<decimal> DeductedQtyProperty = P<DeductSuiteCountViewModel>.Register(e => e.DeductedQty);
        public decimal DeductedQty
        {
            get => this.GetProperty(DeductedQtyProperty);
            set => this.SetProperty(DeductedQtyProperty, value);
        }

        /// <summary>
        /// Count is an int while PlanQty and DeductedQty are decimals, so only whole counts can be
        /// held here, even though the other two may carry fractions.
        /// </summary>
        [Label("倒扣套数")]
        public static readonly Property<int> CountProperty = P<DeductSuiteCountViewModel>.Register(e => e.Count);
        public int Count
        {
            get => this.GetProperty(CountProperty);
            set => this.SetProperty(CountProperty, value);
        }
    }
}
