/*
 * Defines the persisted root record of a volume-number confirmation. It holds the production
 * notice number, specification model, volume number, item codes and barcodes, plus a child list of
 * ComfirmVolumeNoDetail rows. ComfirmVolumeNoConfig maps the root to table OQC_Comfirm_VolumeNo,
 * and the detail's Parent-type reference id links each child back to this root.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.InventoryInspection
{
    /// <summary>
    /// 确认卷号
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("确认卷号")]
    public class ComfirmVolumeNo : DataEntity
    {
        /// <summary>
        /// Empty constructor; every value is read and written through the registered managed
        /// properties.
        /// </summary>
        public ComfirmVolumeNo()
        {
        }

        #region 属性定义

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty =
            P<ComfirmVolumeNo>.Register(e => e.ProductionNoteNo);

        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            // The getter and setter pass ProductionNoteNoProperty, the same descriptor registered
            // above, so the value is stored under that property.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<ComfirmVolumeNo>.Register(e => e.ItemSpecificationModel);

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
            P<ComfirmVolumeNo>.Register(e => e.VolumeNoSortie);

        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodesProperty =
            P<ComfirmVolumeNo>.Register(e => e.ItemCodes);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCodes
        {
            // ItemCodes and Sns are single strings on the root, while each detail row holds one
            // ItemCode and one Sn. This class does not derive either form from the other.
            get { return GetProperty(ItemCodesProperty); }
            set { SetProperty(ItemCodesProperty, value); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> SnsProperty =
            P<ComfirmVolumeNo>.Register(e => e.Sns);

        /// <summary>
        /// 条码
        /// </summary>
        public string Sns
        {
            get { return GetProperty(SnsProperty); }
            set { SetProperty(SnsProperty, value); }
        }

        /// <summary>
        /// 标签明细
        /// </summary>
        [Label("标签明细")]
        public static readonly ListProperty<EntityList<ComfirmVolumeNoDetail>> ComfirmVolumeNoDetailListProperty =
            P<ComfirmVolumeNo>.RegisterList(e => e.ComfirmVolumeNoDetailList);

        /// <summary>
        /// 标签明细
        /// </summary>
        public EntityList<ComfirmVolumeNoDetail> ComfirmVolumeNoDetailList
        {
            // The list has no setter, so callers change the details by adding to or removing from
            // the returned list rather than replacing it. GetLazyList supplies the list for the
            // registered list property.
            get { return GetLazyList(ComfirmVolumeNoDetailListProperty); }
        }

        #endregion
    }

    /// <summary>
    /// 确认卷号映射
    /// </summary>
    internal class ComfirmVolumeNoConfig : EntityConfig<ComfirmVolumeNo>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps this entity's registered properties onto OQC_Comfirm_VolumeNo,
            // so adding a managed property here implies a matching column.
            this.Meta.MapTable("OQC_Comfirm_VolumeNo").MapAllProperties();
            // EnablePhantoms is applied to the same metadata, as in the detail and SmartLight
            // configurations.
            this.Meta.EnablePhantoms();
        }
    }
}
