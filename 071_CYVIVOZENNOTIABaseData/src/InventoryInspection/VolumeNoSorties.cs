/*
 * Non-persisted view model that pairs one label barcode with its specification model and volume
 * number. ComfirmVolumeNo holds the same three kinds of value as Sns, ItemSpecificationModel and
 * VolumeNoSortie, and two of them share names and string types. Values go through GetProperty and
 * SetProperty with each registered descriptor.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.ZENNOTIA.BaseData.InventoryInspection
{
    /// <summary>
    /// 卷号与规格型号
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("卷号与规格型号")]
    public class VolumeNoSorties : ViewModel
    {
        /// <summary>
        /// 标签
        /// </summary>
        [Label("标签")]
        public static readonly Property<string> SnProperty =
            P<VolumeNoSorties>.Register(e => e.Sn);

        /// <summary>
        /// 标签
        /// </summary>
        public string Sn
        {
            // Sn is a single barcode string here, whereas ComfirmVolumeNo keeps its barcode text
            // under Sns.
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<VolumeNoSorties>.Register(e => e.ItemSpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty =
            P<VolumeNoSorties>.Register(e => e.VolumeNoSortie);

        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            // VolumeNoSortie has the same name and string type as ComfirmVolumeNo.VolumeNoSortie.
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }
    }
}
