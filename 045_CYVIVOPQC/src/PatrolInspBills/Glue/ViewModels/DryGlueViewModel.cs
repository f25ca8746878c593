/*
 * Holds the inputs for a dry glue amount calculation as a serializable root view model. It has
 * eight decimal values, including base cloth weight, silk weight per square metre, gauge, stitch
 * rate, pile height and a base cloth coefficient, plus one string flag. Each value is a managed
 * property registered through P<DryGlueViewModel>.Register and read or written through GetProperty
 * and SetProperty. The class itself computes nothing.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.PatrolInspBills.Glue.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("计算干胶量 ViewModel")]
    public class DryGlueViewModel: ViewModel
    {
        /// <summary>
        /// No default is given at registration, so a decimal input that was never filled in reads
        /// as 0 rather than as missing. Any divisor taken from these values needs a zero check.
        /// </summary>
        [Label("底布克重")]
        public static readonly Property<decimal> BaseClothWeightProperty = P<DryGlueViewModel>.Register(e => e.BaseClothWeight);
        public decimal BaseClothWeight
        {
            get { return GetProperty(BaseClothWeightProperty); }
            set { this.SetProperty(BaseClothWeightProperty, value); }
        }

        /// <summary>
        /// Separate from SilkWeight further down, and neither is derived from the other here, so
        /// each is set on its own.
        /// </summary>
        [Label("每平方米草丝重量")]
        public static readonly Property<decimal> SilkWeightSqmProperty = P<DryGlueViewModel>.Register(e => e.SilkWeightSqm);
        public decimal SilkWeightSqm
        {
            get { return GetProperty(SilkWeightSqmProperty); }
            set { this.SetProperty(SilkWeightSqmProperty, value); }
        }

        [Label("行距")]
        public static readonly Property<decimal> GaugeProperty = P<DryGlueViewModel>.Register(e => e.Gauge);
        public decimal Gauge
        {
            get { return GetProperty(GaugeProperty); }
            set { this.SetProperty(GaugeProperty, value); }
        }

        [Label("针距")]
        public static readonly Property<decimal> StitchRateProperty = P<DryGlueViewModel>.Register(e => e.StitchRate);
        public decimal StitchRate
        {
            get { return GetProperty(StitchRateProperty); }
            set { this.SetProperty(StitchRateProperty, value); }
        }

        [Label("草高")]
        public static readonly Property<decimal> PileHeightProperty = P<DryGlueViewModel>.Register(e => e.PileHeight);
        public decimal PileHeight
        {
            get { return GetProperty(PileHeightProperty); }
            set { this.SetProperty(PileHeightProperty, value); }
        }

        [Label("底布组合系数")]
        public static readonly Property<decimal> CoefProperty = P<DryGlueViewModel>.Register(e => e.Coef);
        public decimal Coef
        {
            get { return GetProperty(CoefProperty); }
            set { this.SetProperty(CoefProperty, value); }
        }

        [Label("草丝克重")]
        public static readonly Property<decimal> SilkWeightProperty = P<DryGlueViewModel>.Register(e => e.SilkWeight);
        public decimal SilkWeight
        {
            get { return GetProperty(SilkWeightProperty); }
            set { this.SetProperty(SilkWeightProperty, value); }
        }

        [Label("草丝放耗")]
        public static readonly Property<decimal> SilkCostProperty = P<DryGlueViewModel>.Register(e => e.SilkCost);
        public decimal SilkCost
        {
            get { return GetProperty(SilkCostProperty); }
            set { this.SetProperty(SilkCostProperty, value); }
        }

        /// <summary>
        /// A string rather than a bool, and nothing in this class sets it, so its values are
        /// whatever callers store.
        /// </summary>
        [Label("已获取")]
        public static readonly Property<string> HasGetProperty = P<DryGlueViewModel>.Register(e => e.HasGet);
        public string HasGet
        {
            get { return GetProperty(HasGetProperty); }
            set { this.SetProperty(HasGetProperty, value); }
        }

    }
}
