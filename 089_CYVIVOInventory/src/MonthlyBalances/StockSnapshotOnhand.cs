/*
 * Defines the historical stock snapshot entity, which extends BaseOnhand with an owner code, a lot
 * reference, the lot code, production lot, LPN, project and task numbers, item extension
 * properties, a stock state and a generation date. The values use the same pattern of static
 * descriptors and GetProperty/SetProperty accessors as other entities. The lot is held as a
 * numeric id plus an entity property registered against that id. StockSnapshotOnhandConfig maps
 * the entity to STOCK_SNAPSHOT_ONHAND and gives one column an explicit length.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.MonthlyBalances
{
    /// <summary>
    /// 历史库存快照
    /// </summary>
    [RootEntity]
    [Label("历史库存快照")]
    [Serializable]
    public class StockSnapshotOnhand : BaseOnhand
    {
        #region Property

        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<StockSnapshotOnhand>.Register(e => e.StorerCode);

        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<StockSnapshotOnhand>.RegisterRefId(e => e.LotId, ReferenceType.Normal);

        public double LotId
        {
            get { return (Double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }
        /// <summary>
        /// Lot is written with its full namespace because this file imports Onhands but not Commom,
        /// where Lot lives.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Commom.Lot> LotProperty = P<StockSnapshotOnhand>.RegisterRef(e => e.Lot, LotIdProperty);

        public CYVIVO.Inventory.Commom.Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<StockSnapshotOnhand>.Register(e => e.LotCode);

        /// <summary>
        /// Stored as its own string alongside LotId, and nothing in this class keeps the two in
        /// step.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        [Label("生产批次")]
        public static readonly Property<string> ProductionLotProperty = P<StockSnapshotOnhand>.Register(e => e.ProductionLot);

        public string ProductionLot
        {
            get { return GetProperty(ProductionLotProperty); }
            set { SetProperty(ProductionLotProperty, value); }
        }
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<StockSnapshotOnhand>.Register(e => e.Lpn);

        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<StockSnapshotOnhand>.Register(e => e.ProjectNo);

        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<StockSnapshotOnhand>.Register(e => e.TaskNo);

        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<StockSnapshotOnhand>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        [Label("库存状态")]
        public static readonly Property<OnhandState> StateProperty = P<StockSnapshotOnhand>.Register(e => e.State);

        public OnhandState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("生成日期")]
        public static readonly Property<DateTime> GenerationDateProperty = P<StockSnapshotOnhand>.Register(e => e.GenerationDate);

        public DateTime GenerationDate
        {
            get { return GetProperty(GenerationDateProperty); }
            set { SetProperty(GenerationDateProperty, value); }
        }
        #endregion
    }

    internal class StockSnapshotOnhandConfig : EntityConfig<StockSnapshotOnhand>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("STOCK_SNAPSHOT_ONHAND").MapAllProperties();
            // ItemExtProp is the only column given an explicit length, 480; every other column
            // keeps whatever MapAllProperties assigns.
            Meta.Property(e => e.ItemExtProp).ColumnMeta.HasLength(480);
            Meta.EnablePhantoms();
        }
    }

}
