/*
 * Defines the serial-number child record of an inventory inspection and the config that maps it
 * onto table INV_INSPECT_SN. Each record holds two links: a Parent link to the inspection header
 * and an Association link to one inspection detail line. It also stores its own lot, task and
 * volume strings, two optional flags, a stock state, a result and two quantities. Two read-only
 * view properties take their values from the linked detail line instead of storing them. The
 * config class maps the registered properties through MapAllProperties rather than column by
 * column.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Rbac;

namespace CYVIVO.WMS.INV.Inspection
{
    /// <summary>
    /// The class is marked ChildEntity, and only the header id is registered with
    /// ReferenceType.Parent, so the header is the owner and the detail line is a plain association.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("序列号")]
    public class InventoryInspectionSn : BaseSn
    {
        #region 引用属性

        /// <summary>
        /// 引用质检报检单明细
        /// </summary>
        public static readonly IRefIdProperty InventoryInspectionDetailIdProperty = P<InventoryInspectionSn>.RegisterRefId<double>(e => e.InventoryInspectionDetailId, ReferenceType.Association);
        /// <summary>
        /// 获取或设置质检报检单明细
        /// </summary>
        public double InventoryInspectionDetailId
        {
            // The getter casts to plain double, so this id has no nullable form, unlike LotId on
            // IqcRecheck.
            get { return (double)GetRefId(InventoryInspectionDetailIdProperty); }
            set { SetRefId(InventoryInspectionDetailIdProperty, value); }
        }

        /// <summary>
        /// This entity reference is registered against InventoryInspectionDetailIdProperty, so it
        /// resolves the same link that InventoryInspectionDetailId holds.
        /// </summary>
        public static readonly RefEntityProperty<InventoryInspectionDetail> InventoryInspectionDetailProperty = P<InventoryInspectionSn>.RegisterRef<InventoryInspectionDetail>(e => e.InventoryInspectionDetail, InventoryInspectionDetailIdProperty);
        /// <summary>
        /// 获取或设置质检报检单明细
        /// </summary>
        public InventoryInspectionDetail InventoryInspectionDetail
        {
            get { return GetRefEntity(InventoryInspectionDetailProperty); }
            set { SetRefEntity(InventoryInspectionDetailProperty, value); }
        }

        /// <summary>
        /// 引用质检主要信息
        /// </summary>
        public static readonly IRefIdProperty InventoryInspectionIdProperty = P<InventoryInspectionSn>.RegisterRefId<double>(e => e.InventoryInspectionId, ReferenceType.Parent);
        /// <summary>
        /// 获取或设置质检主要信息
        /// </summary>
        public double InventoryInspectionId
        {
            // Registered with ReferenceType.Parent, unlike the detail link above, which is only an
            // Association; this is the link that ties the serial number to its header.
            get { return (double)GetRefId(InventoryInspectionIdProperty); }
            set { SetRefId(InventoryInspectionIdProperty, value); }
        }

        /// <summary>
        /// Paired with InventoryInspectionIdProperty, so reading it resolves the header named by
        /// InventoryInspectionId.
        /// </summary>
        public static readonly RefEntityProperty<InventoryInspection> InventoryInspectionProperty = P<InventoryInspectionSn>.RegisterRef<InventoryInspection>(e => e.InventoryInspection, InventoryInspectionIdProperty);
        /// <summary>
        /// 获取或设置质检主要信息
        /// </summary>
        public InventoryInspection InventoryInspection
        {
            get { return GetRefEntity(InventoryInspectionProperty); }
            set { SetRefEntity(InventoryInspectionProperty, value); }
        }
        #endregion

        #region 可编辑属性

        /// <summary>
        /// 获取或设置物料批次号
        /// </summary>
        [Label("物料批次号")]
        public static readonly Property<string> LotCodeProperty = P<InventoryInspectionSn>.Register(e => e.LotCode);
        /// <summary>
        /// 获取或设置物料批次号
        /// </summary>
        public string LotCode
        {
            // Stored on this row as a plain string, not as a reference to a lot record, whereas
            // IqcRecheck reads its LotCode through its Lot reference.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("生产通知单号")]
        public static readonly Property<string> TaskNoProperty = P<InventoryInspectionSn>.Register(e => e.TaskNo);
        /// <summary>
        /// TaskNo, VolumeNo and VolumeNoSortie are plain strings with no length limit or validation
        /// in this class.
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        [Label("卷号")]
        public static readonly Property<string> VolumeNoProperty = P<InventoryInspectionSn>.Register(e => e.VolumeNo);
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        [Label("出卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<InventoryInspectionSn>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        #endregion

        #region 其它属性
        #region 通用属性

        [Label("是否抽卷")]
        public static readonly Property<bool?> IsExtraPumpingProperty = P<InventoryInspectionSn>.Register(e => e.IsExtraPumping);
        /// <summary>
        /// Nullable bool, so each of the two flags here has three states, and null has to be
        /// handled separately from false.
        /// </summary>
        public bool? IsExtraPumping
        {
            get { return GetProperty(IsExtraPumpingProperty); }
            set { SetProperty(IsExtraPumpingProperty, value); }
        }

        [Label("是否滞库放卷")]
        public static readonly Property<bool?> IsDelayInspProperty = P<InventoryInspectionSn>.Register(e => e.IsDelayInsp);
        public bool? IsDelayInsp
        {
            get { return GetProperty(IsDelayInspProperty); }
            set { SetProperty(IsDelayInspProperty, value); }
        }

        /// <summary>
        /// Both the stock state and the inspection result are nullable enums, so a serial number
        /// can carry neither until one is set.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<CYVIVO.Inventory.Onhands.OnhandState?> OnhandStateProperty = P<InventoryInspectionSn>.Register(e => e.OnhandState);
        public CYVIVO.Inventory.Onhands.OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        [Label("检验结果")]
        public static readonly Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = P<InventoryInspectionSn>.Register(e => e.InspectionResult);
        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        [Label("合格数量")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<InventoryInspectionSn>.Register(e => e.QualifiedQty);
        /// <summary>
        /// A null quantity is distinct from zero, and nothing in this class ties QualifiedQty and
        /// UnQualifiedQty to each other or to a total.
        /// </summary>
        public decimal? QualifiedQty
        {
            get { return GetProperty(QualifiedQtyProperty); }
            set { SetProperty(QualifiedQtyProperty, value); }
        }

        [Label("不合格数量")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<InventoryInspectionSn>.Register(e => e.UnQualifiedQty);
        public decimal? UnQualifiedQty
        {
            get { return GetProperty(UnQualifiedQtyProperty); }
            set { SetProperty(UnQualifiedQtyProperty, value); }
        }

        #endregion

        #region 属性视图

        /// <summary>
        /// A view registration: the value is read from InventoryInspectionDetail.ItemId, so it
        /// follows whichever detail row InventoryInspectionDetailId points at.
        /// </summary>
        public static readonly Property<double> DetailItemIdProperty = P<InventoryInspectionSn>.RegisterView(e => e.DetailItemId, p => p.InventoryInspectionDetail.ItemId);

        /// <summary>
        /// Getter only; to change the item, change it on the detail line rather than here.
        /// </summary>
        public double DetailItemId
        {
            get { return GetProperty(DetailItemIdProperty); }
        }

        /// <summary>
        /// Also a view over the detail line, with no setter on this class.
        /// </summary>
        public static readonly Property<string> ItemExtPropProperty = P<InventoryInspectionSn>.RegisterView(e => e.ItemExtProp, p => p.InventoryInspectionDetail.ItemExtProp);

        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
        }
        #endregion

        #endregion
    }

    #region 自定义配置

    class InventoryInspectionSnConfig : EntityConfig<InventoryInspectionSn>
    {
        protected override void ConfigMeta()
        {
            // The table name is the only mapping detail set here; the individual properties are
            // mapped by MapAllProperties.
            Meta.MapTable("INV_INSPECT_SN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion

}
