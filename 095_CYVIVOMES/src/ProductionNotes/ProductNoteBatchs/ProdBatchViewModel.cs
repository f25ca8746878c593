/*
 * Defines a serializable root view model with six values: a packing label number, net weight,
 * collect date, volume quantity, volume weight and VolumeNoSortie. These values live in the
 * framework's managed property store rather than in fields. Each instance property forwards its
 * getter and setter to base GetProperty and SetProperty, passing the static Property descriptor
 * registered for it at the bottom of the class. The Label attributes supply display text for the
 * class and for each descriptor.
 */
namespace CYVIVO.MES.ProductionNotes.ProductNoteBatchs
{
    using Resources;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using System;

    [Serializable, RootEntity]
    [Label("指定批次标签库存")]
    public partial class ProdBatchViewModel : ViewModel
    {
        /// <summary>
        /// The getter and setter must name the same descriptor, because pairing them with another
        /// property's descriptor would silently read or write the wrong value.
        /// </summary>
        public string PackingLabelNo
        {
            get
            {
                return base.GetProperty<string>(PackingLabelNoProperty);
            }
            set
            {
                base.SetProperty(PackingLabelNoProperty, value);
            }
        }

        /// <summary>
        /// This is nullable, so an unset weight reads as null rather than 0.
        /// </summary>
        public decimal? NetWeight
        {
            get
            {
                return base.GetProperty<decimal?>(NetWeightProperty);
            }
            set
            {
                base.SetProperty(NetWeightProperty, value);
            }
        }

        public DateTime? CollectDate
        {
            get
            {
                return base.GetProperty<DateTime?>(CollectDateProperty);
            }
            set
            {
                base.SetProperty(CollectDateProperty, value);
            }
        }

        public decimal? VolumeQty
        {
            get
            {
                return base.GetProperty<decimal?>(VolumeQtyProperty);
            }
            set
            {
                base.SetProperty(VolumeQtyProperty, value);
            }
        }

        public decimal? VolumeWeight
        {
            get
            {
                return base.GetProperty<decimal?>(VolumeWeightProperty);
            }
            set
            {
                base.SetProperty(VolumeWeightProperty, value);
            }
        }

        public string VolumeNoSortie
        {
            get
            {
                return base.GetProperty<string>(VolumeNoSortieProperty);
            }
            set
            {
                base.SetProperty(VolumeNoSortieProperty, value);
            }
        }

        [Label("条码")]
        public static readonly Property<string> PackingLabelNoProperty = P<ProdBatchViewModel>.Register<string>(e => e.PackingLabelNo);
        [Label("净重")]
        public static readonly Property<decimal?> NetWeightProperty = P<ProdBatchViewModel>.Register<decimal?>(e => e.NetWeight);
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectDateProperty = P<ProdBatchViewModel>.Register<DateTime?>(e => e.CollectDate);
        [Label("团/卷数")]
        public static readonly Property<decimal?> VolumeQtyProperty = P<ProdBatchViewModel>.Register<decimal?>(e => e.VolumeQty);
        [Label("团重")]
        public static readonly Property<decimal?> VolumeWeightProperty = P<ProdBatchViewModel>.Register<decimal?>(e => e.VolumeWeight);
        [Label("卷号/架次")]
        public static readonly Property<string> VolumeNoSortieProperty = P<ProdBatchViewModel>.Register<string>(e => e.VolumeNoSortie);
    }
}
