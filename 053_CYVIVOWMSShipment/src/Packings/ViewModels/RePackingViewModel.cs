/*
 * Defines the view model for the re-packing header. It holds the shipping order and box number
 * being packed, the box type, the gross weight in kg, the volume in m³, and the limits on item
 * kinds, lots and mixing, together with an item category level id. Values are stored through
 * registered Property keys with GetProperty and SetProperty, and there is no logic here.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Packages.Packages;
using System;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    /// <summary>
    /// 复核装箱视图模型：发运单、箱号、箱型、称重，以及复核装箱规则给出的品种数、批次数、混放限制
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("复核装箱")]
    public class RePackingViewModel : ViewModel
    {
        [Label("发运单号")] public static readonly Property<string> ShippingOrderNoProperty = P<RePackingViewModel>.Register<string>(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        [Label("箱号")] public static readonly Property<string> BoxNoProperty = P<RePackingViewModel>.Register<string>(e => e.BoxNo);
        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }

        /// <summary>
        /// BoxType is non-nullable while weight and volume are nullable, so a box can carry a type
        /// before it has been weighed or measured.
        /// </summary>
        [Label("箱型")] public static readonly Property<BoxType> BoxTypeProperty = P<RePackingViewModel>.Register<BoxType>(e => e.BoxType);
        public BoxType BoxType
        {
            get { return GetProperty(BoxTypeProperty); }
            set { SetProperty(BoxTypeProperty, value); }
        }

        /// <summary>
        /// The units come only from the captions (kg and m³). Nothing here converts or checks them,
        /// so whoever fills these values must supply them in those units.
        /// </summary>
        [Label("毛重(kg)")] public static readonly Property<decimal?> WeighProperty = P<RePackingViewModel>.Register<decimal?>(e => e.Weigh);
        public decimal? Weigh
        {
            get { return GetProperty(WeighProperty); }
            set { SetProperty(WeighProperty, value); }
        }

        [Label("体积(m³)")] public static readonly Property<decimal?> VolumeProperty = P<RePackingViewModel>.Register<decimal?>(e => e.Volume);
        public decimal? Volume
        {
            get { return GetProperty(VolumeProperty); }
            set { SetProperty(VolumeProperty, value); }
        }

        /// <summary>
        /// ItemQty, LotQty and MixedType are each nullable, so any one limit can be left absent
        /// while the others are set.
        /// </summary>
        [Label("品种数限制")] public static readonly Property<int?> ItemQtyProperty = P<RePackingViewModel>.Register<int?>(e => e.ItemQty);
        public int? ItemQty
        {
            get { return GetProperty(ItemQtyProperty); }
            set { SetProperty(ItemQtyProperty, value); }
        }

        [Label("批次数限制")] public static readonly Property<int?> LotQtyProperty = P<RePackingViewModel>.Register<int?>(e => e.LotQty);
        public int? LotQty
        {
            get { return GetProperty(LotQtyProperty); }
            set { SetProperty(LotQtyProperty, value); }
        }

        [Label("混放方式")] public static readonly Property<MixedType?> MixedTypeProperty = P<RePackingViewModel>.Register<MixedType?>(e => e.MixedType);
        public MixedType? MixedType
        {
            get { return GetProperty(MixedTypeProperty); }
            set { SetProperty(MixedTypeProperty, value); }
        }

        /// <summary>
        /// ItemCategoryLevelId is a nullable double id, matching the property of the same name on
        /// RePackingSnViewModel.
        /// </summary>
        [Label("分类层级Id")] public static readonly Property<double?> ItemCategoryLevelIdProperty = P<RePackingViewModel>.Register<double?>(e => e.ItemCategoryLevelId);
        public double? ItemCategoryLevelId
        {
            get { return GetProperty(ItemCategoryLevelIdProperty); }
            set { SetProperty(ItemCategoryLevelIdProperty, value); }
        }
    }
}
