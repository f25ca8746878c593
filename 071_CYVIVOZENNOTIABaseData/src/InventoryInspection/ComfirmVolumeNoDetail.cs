/*
 * Defines the child row of a volume-number confirmation: one item code and one barcode. Each row
 * is tied to its ComfirmVolumeNo through a double-typed parent id and an entity reference
 * registered against that id. ComfirmVolumeNoDetailConfig maps it to its own table,
 * OQC_Comfirm_VolumeNo_Dtl.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.InventoryInspection
{
    /// <summary>
    /// 确认卷号明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("确认卷号明细")]
    public class ComfirmVolumeNoDetail : DataEntity
    {
        public ComfirmVolumeNoDetail()
        {
        }

        #region 属性定义

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<ComfirmVolumeNoDetail>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Per-row item code, the single-value counterpart of ItemCodes on the parent.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> SnProperty =
            P<ComfirmVolumeNoDetail>.Register(e => e.Sn);

        /// <summary>
        /// 条码
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 确认卷号
        /// </summary>
        [Label("确认卷号")]
        public static readonly IRefIdProperty ComfirmVolumeNoIdProperty =
            P<ComfirmVolumeNoDetail>.RegisterRefId<double>(e => e.ComfirmVolumeNoId, ReferenceType.Parent);

        /// <summary>
        /// 确认卷号
        /// </summary>
        public double ComfirmVolumeNoId
        {
            // GetRefId returns an object that is unboxed to double. If it yields null because no
            // id is held, the cast throws NullReferenceException.
            get { return (double)GetRefId(ComfirmVolumeNoIdProperty); }
            set { SetRefId(ComfirmVolumeNoIdProperty, value); }
        }

        /// <summary>
        /// 确认卷号
        /// </summary>  
        public static readonly RefEntityProperty<ComfirmVolumeNo> ComfirmVolumeNoProperty =
            P<ComfirmVolumeNoDetail>.RegisterRef(e => e.ComfirmVolumeNo, ComfirmVolumeNoIdProperty);
        /// <summary>
        /// 确认卷号
        /// </summary>
        public ComfirmVolumeNo ComfirmVolumeNo
        {
            // ComfirmVolumeNoProperty is registered with ComfirmVolumeNoIdProperty, so this
            // reference and ComfirmVolumeNoId describe the same parent. ReferenceType.Parent on
            // the id marks that parent as the owner of this child.
            get { return GetRefEntity(ComfirmVolumeNoProperty); }
            set { SetRefEntity(ComfirmVolumeNoProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 确认卷号明细映射
    /// </summary>
    internal class ComfirmVolumeNoDetailConfig : EntityConfig<ComfirmVolumeNoDetail>
    {
        protected override void ConfigMeta()
        {
            // Detail rows map to a table separate from the parent's OQC_Comfirm_VolumeNo, with all
            // registered properties mapped.
            this.Meta.MapTable("OQC_Comfirm_VolumeNo_Dtl").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
