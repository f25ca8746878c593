/*
 * Carries one bill's identity and its silk weight values for editing. BillId and No identify the
 * inspection bill, SilkWeight is a decimal, and base cloth weight and silk wastage are kept as
 * strings. All five are managed properties accessed through GetProperty and SetProperty.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.PatrolInspBills.Glue.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("修改草丝克重 ViewModel")]
    public class EditSilkWeightViewModel: ViewModel
    {
        [Label("单据Id")]
        public static readonly Property<double> BillIdProperty = P<EditSilkWeightViewModel>.Register(e => e.BillId);
        /// <summary>
        /// A double, like the Entity&lt;double&gt; ids used elsewhere in this module.
        /// </summary>
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { this.SetProperty(BillIdProperty, value); }
        }

        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<EditSilkWeightViewModel>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        [Label("草丝克重")]
        public static readonly Property<decimal> SilkWeightProperty = P<EditSilkWeightViewModel>.Register(e => e.SilkWeight);
        public decimal SilkWeight
        {
            get { return GetProperty(SilkWeightProperty); }
            set { this.SetProperty(SilkWeightProperty, value); }
        }

        [Label("底布克重")]
        public static readonly Property<string> BaseClothWeightProperty = P<EditSilkWeightViewModel>.Register(e => e.BaseClothWeight);
        /// <summary>
        /// Stored as text here, although DryGlueViewModel holds the same two values as decimals.
        /// Copying between the two view models needs a parse or format step.
        /// </summary>
        public string BaseClothWeight
        {
            get { return GetProperty(BaseClothWeightProperty); }
            set { this.SetProperty(BaseClothWeightProperty, value); }
        }

        [Label("草丝放耗")]
        public static readonly Property<string> SilkCostProperty = P<EditSilkWeightViewModel>.Register(e => e.SilkCost);
        public string SilkCost
        {
            get { return GetProperty(SilkCostProperty); }
            set { this.SetProperty(SilkCostProperty, value); }
        }
    }
}
