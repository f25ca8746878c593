/*
 * Defines the serial-number row that hangs under a charge task, and the mapping that stores it in
 * the MES_CHARGE_TASK_SN table. Each row keeps an SN string, a status, a picked flag and reference
 * ids to its parent task, a task detail line, a lot, a packing label and a lot/LPN on-hand record.
 * Read-only view properties pull display values such as the line number, label number, quantity,
 * lot code and item details through those references. The config class maps the table and switches
 * on the phantom and inventory-organization options.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Labels;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Warehouses;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages.ItemLabels;



namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// Marked as a child entity. Its owner is the ChargeTask reached through ChargeTaskIdProperty,
    /// the only reference registered with ReferenceType.Parent.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("序列号")]
    public class ChargeTaskSn : DataEntity
    {
        /// <summary>
        /// Registering this reference as Parent is what ties each row to its charge task; every
        /// other reference in the class uses the default reference type. Ids are held as double and
        /// cast from GetRefId.
        /// </summary>
        [Label("充电任务单主表")]
        public static readonly IRefIdProperty ChargeTaskIdProperty = P<ChargeTaskSn>.RegisterRefId(e => e.ChargeTaskId, ReferenceType.Parent);
        public double ChargeTaskId
        {
            get { return (double)GetRefId(ChargeTaskIdProperty); }
            set { SetRefId(ChargeTaskIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef pairs the entity property with its id property, so ChargeTaskId and
        /// ChargeTask read and write the same stored reference through the framework.
        /// </summary>
        public static readonly RefEntityProperty<ChargeTask> ChargeTaskProperty = P<ChargeTaskSn>.RegisterRef(e => e.ChargeTask, ChargeTaskIdProperty);
        public ChargeTask ChargeTask
        {
            get { return GetRefEntity(ChargeTaskProperty); }
            set { SetRefEntity(ChargeTaskProperty, value); }
        }

        /// <summary>
        /// A plain reference to the task's detail line. The row belongs to the task, not to the
        /// line, but DetailNumber and the item views read through this link.
        /// </summary>
        [Label("充电任务明细")]
        public static readonly IRefIdProperty ChargeTaskDetailIdProperty = P<ChargeTaskSn>.RegisterRefId(e => e.ChargeTaskDetailId);
        public double ChargeTaskDetailId
        {
            get { return (double)GetRefId(ChargeTaskDetailIdProperty); }
            set { SetRefId(ChargeTaskDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<ChargeTaskDetail> ChargeTaskDetailProperty = P<ChargeTaskSn>.RegisterRef(e => e.ChargeTaskDetail, ChargeTaskDetailIdProperty);
        public ChargeTaskDetail ChargeTaskDetail
        {
            get { return GetRefEntity(ChargeTaskDetailProperty); }
            set { SetRefEntity(ChargeTaskDetailProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<ChargeItemStatus> StatusProperty = P<ChargeTaskSn>.Register(e => e.Status);
        public ChargeItemStatus Status
        {
            get => GetProperty(StatusProperty);
            set => SetProperty(StatusProperty, value);
        }

        /// <summary>
        /// The serial number kept as a raw string on this row, separate from the Label view that
        /// reads the packing label's number.
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SnProperty = P<ChargeTaskSn>.Register(e => e.Sn);
        public string Sn
        {
            get => GetProperty(SnProperty);
            set => SetProperty(SnProperty, value);
        }

        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<ChargeTaskSn>.RegisterRefId(e => e.LotId);
        public double LotId
        {
            get { return (double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }
        public static readonly RefEntityProperty<Lot> LotProperty = P<ChargeTaskSn>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        [Label("标签")]
        public static readonly IRefIdProperty PackingLabelIdProperty = P<ChargeTaskSn>.RegisterRefId(e => e.PackingLabelId);
        public double PackingLabelId
        {
            get { return (double)GetRefId(PackingLabelIdProperty); }
            set { SetRefId(PackingLabelIdProperty, value); }
        }
        public static readonly RefEntityProperty<PackingLabel> PackingLabelProperty = P<ChargeTaskSn>.RegisterRef(e => e.PackingLabel, PackingLabelIdProperty);
        public PackingLabel PackingLabel
        {
            get { return GetRefEntity(PackingLabelProperty); }
            set { SetRefEntity(PackingLabelProperty, value); }
        }

        /// <summary>
        /// RegisterView makes this a derived, read-only value. It follows ChargeTaskDetail.Number,
        /// which is why there is no setter.
        /// </summary>
        [Label("明细行号")]
        public static readonly Property<int> DetailNumberProperty = P<ChargeTaskSn>.RegisterView(e => e.DetailNumber, p => p.ChargeTaskDetail.Number);
        public int DetailNumber
        {
            get => GetProperty(DetailNumberProperty);
        }

        /// <summary>
        /// Shares the "SN" caption with Sn, but its value comes from PackingLabel.No rather than
        /// from a stored column.
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> LabelProperty = P<ChargeTaskSn>.RegisterView(e => e.Label, p => p.PackingLabel.No);
        public string Label
        {
            get => GetProperty(LabelProperty);
        }

        /// <summary>
        /// The quantity shown is the packing label's Qty, so it changes with the label, not with
        /// anything stored here.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ChargeTaskSn>.RegisterView(e => e.Qty, p => p.PackingLabel.Qty);
        public decimal Qty
        {
            get => GetProperty(QtyProperty);
        }

        /// <summary>
        /// A stored flag with a setter, unlike the view properties around it.
        /// </summary>
        [Label("已拣货")]
        public static readonly Property<bool> IsPickedProperty = P<ChargeTaskSn>.Register(e => e.IsPicked);
        public bool IsPicked
        {
            get => GetProperty(IsPickedProperty);
            set => SetProperty(IsPickedProperty,value);
        }

        #region 库存信息出库数据临时用此字段显示
        /// <summary>
        /// This reference to the lot/LPN on-hand record sits with the view fields in the region.
        /// </summary>
        [Label("标签库存信息")]
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<ChargeTaskSn>.RegisterRefId(e => e.LotLpnOnhandId);
        public double LotLpnOnhandId
        {
            get { return (double)GetRefId(LotLpnOnhandIdProperty); }
            set { SetRefId(LotLpnOnhandIdProperty, value); }
        }
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty = P<ChargeTaskSn>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);
        public LotLpnOnhand LotLpnOnhand
        {
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set { SetRefEntity(LotLpnOnhandProperty, value); }
        }

        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<ChargeTaskSn>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        public string LotCode
        {
            get => GetProperty(LotCodeProperty);
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ChargeTaskSn>.RegisterView(e => e.ItemCode, p => p.ChargeTaskDetail.Item.Code);
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ChargeTaskSn>.RegisterView(e => e.ItemName, p => p.ChargeTaskDetail.Item.Name);
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ChargeTaskSn>.RegisterView(e => e.SpecificationModel, p => p.ChargeTaskDetail.Item.SpecificationModel);
        public string SpecificationModel
        {
            get => GetProperty(SpecificationModelProperty);
        }
        #endregion
    }


    #region ChargeTaskSn 序列号

    /// <summary>
    /// Metadata configuration for ChargeTaskSn, picked up by the framework through EntityConfig.
    /// </summary>
    internal class ChargeTaskSnEntityConfig : EntityConfig<ChargeTaskSn>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the class's registered properties against the named table in
            // one call.
            Meta.MapTable("MES_CHARGE_TASK_SN").MapAllProperties();

            // Both options are switched on per entity here. What they add to storage and queries
            // is decided by the framework.
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }

    #endregion
}
