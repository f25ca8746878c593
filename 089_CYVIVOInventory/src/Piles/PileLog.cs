/*
 * Defines the pile log entity, one row per operation on a pile, in table INV_PILE_LOG. Each row
 * records the pile id and code, the operation type and the pile state after the operation, plus
 * optional item state, bill number, business type, location, details text and operation time.
 * PileLogConfig maps every registered property to a column and indexes the pile code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Boxs;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛日志：记录每次操作后垛的状态、单据、位置（及明细）
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("垛日志")]
    public class PileLog : DataEntity
    {
        #region Property

        [Label("垛")]
        public static readonly Property<double> PileIdProperty = P<PileLog>.Register(e => e.PileId);
        /// <summary>
        /// PileId is a plain double, not a registered reference, so no parent entity is loaded
        /// through it. The pile code is stored separately so rows can be found by code alone.
        /// </summary>
        public double PileId
        {
            get { return GetProperty(PileIdProperty); }
            set { SetProperty(PileIdProperty, value); }
        }

        [Label("垛号")]
        public static readonly Property<string> PileCodeProperty = P<PileLog>.Register(e => e.PileCode);
        public string PileCode
        {
            get { return GetProperty(PileCodeProperty); }
            set { SetProperty(PileCodeProperty, value); }
        }

        [Label("操作类型")]
        public static readonly Property<PileOpType> OpTypeProperty = P<PileLog>.Register(e => e.OpType);
        public PileOpType OpType
        {
            get { return GetProperty(OpTypeProperty); }
            set { SetProperty(OpTypeProperty, value); }
        }

        /// <summary>
        /// Typed as BoxState, so the PileState constants (Idle, InUse, Using, 在库) can be assigned
        /// directly.
        /// </summary>
        [Label("垛状态")]
        public static readonly Property<BoxState> PileStateProperty = P<PileLog>.Register(e => e.PileState);
        public BoxState PileState
        {
            get { return GetProperty(PileStateProperty); }
            set { SetProperty(PileStateProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row written for a pile-level change can leave the item state empty.
        /// </summary>
        [Label("货物状态")]
        public static readonly Property<ItemState?> ItemStateProperty = P<PileLog>.Register(e => e.ItemState);
        public ItemState? ItemState
        {
            get { return GetProperty(ItemStateProperty); }
            set { SetProperty(ItemStateProperty, value); }
        }

        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<PileLog>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// Nullable like ItemState; a log row with no related bill keeps it null.
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<BusinessType?> BusinessTypeProperty = P<PileLog>.Register(e => e.BusinessType);
        public BusinessType? BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        [Label("当前位置")]
        public static readonly Property<string> CurLocationProperty = P<PileLog>.Register(e => e.CurLocation);
        public string CurLocation
        {
            get { return GetProperty(CurLocationProperty); }
            set { SetProperty(CurLocationProperty, value); }
        }

        [Label("明细")]
        public static readonly Property<string> DetailsProperty = P<PileLog>.Register(e => e.Details);
        public string Details
        {
            get { return GetProperty(DetailsProperty); }
            set { SetProperty(DetailsProperty, value); }
        }

        /// <summary>
        /// This class sets no default, so the value is whatever the writer assigns, or DateTime's
        /// default if none is assigned.
        /// </summary>
        [Label("操作时间")]
        public static readonly Property<DateTime> OpTimeProperty = P<PileLog>.Register(e => e.OpTime);
        public DateTime OpTime
        {
            get { return GetProperty(OpTimeProperty); }
            set { SetProperty(OpTimeProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// MapAllProperties maps every property registered above to a column. The only extra index is
    /// on PileCode, which matches lookups of a pile's history by its code.
    /// </summary>
    internal class PileLogConfig : EntityConfig<PileLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_PILE_LOG").MapAllProperties();
            // Only PileCode gets an index. A query filtering on PileId, BillNo or OpTime alone is
            // not helped by this configuration.
            Meta.Property(PileLog.PileCodeProperty).ColumnMeta.HasIndex();
        }
    }
}
