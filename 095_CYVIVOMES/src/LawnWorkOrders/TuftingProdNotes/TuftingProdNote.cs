/*
 * Tufting production note that extends ProductionNote with tufting-specific data. The attributes
 * attach LabelGenerationConfig as its entity config and TuftingProdNoteCriteria as the type used
 * for its condition queries. It adds machine output totals, display strings whose names end in
 * DontMap, an HP number, and tube counts plus a dry-blank order number. Its doc comments say those
 * last values are filled in when querying and are not stored. It also exposes an aggregated list
 * of LawnOpenCompleteRecord items whose registered loader only produces an empty list. Those
 * records must therefore be supplied by whatever query code fills the note.
 */
using System;

using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
	/// <summary>
	/// 生产通知单-簇绒
	/// </summary>
	[Serializable]
	[RootEntity]
    [EntityWithConfig(typeof(LabelGenerationConfig))]
    [ConditionQueryType(typeof(TuftingProdNoteCriteria))]
	[Label("生产通知单-簇绒")]
	public class TuftingProdNote : ProductionNote
	{
        /// <summary>
        /// 工单号集合
        /// </summary>
        [Label("工单号集合")]
        public static readonly Property<string> WorkOrderNosDontMapProperty = P<TuftingProdNote>.Register(e => e.WorkOrderNosDontMap);
        /// <summary>
        /// Work order numbers gathered into one string, not a list, so callers must build and split
        /// it themselves.
        /// </summary>
        public string WorkOrderNosDontMap
        {
            get { return GetProperty(WorkOrderNosDontMapProperty); }
            set { SetProperty(WorkOrderNosDontMapProperty, value); }
        }
        /// <summary>
        /// 背胶分类
        /// </summary>
        [Label("背胶分类")]
        public static readonly Property<string> BackAdheWayDontMapProperty = P<TuftingProdNote>.Register(e => e.BackAdheWayDontMap);
        /// <summary>
        /// Backing adhesive classification as a single string, alongside the other DontMap display
        /// values.
        /// </summary>
        public string BackAdheWayDontMap
        {
            get { return GetProperty(BackAdheWayDontMapProperty); }
            set { SetProperty(BackAdheWayDontMapProperty, value); }
        }

        /// <summary>
        /// 机台总产量
        /// </summary>
        [Label("机台总产量")]
        public static readonly Property<decimal> MachinAllQtyProperty = P<TuftingProdNote>.Register(e => e.MachinAllQty);
        /// <summary>
        /// Total machine output; this, MachinProQty and MachinLeftQty are three independent decimal
        /// values.
        /// </summary>
        public decimal MachinAllQty
        {
            get { return GetProperty(MachinAllQtyProperty); }
            set { SetProperty(MachinAllQtyProperty, value); }
        }

        /// <summary>
        /// 机台已产量总量
        /// </summary>
        [Label("机台已产总量")]
        public static readonly Property<decimal> MachinProQtyProperty = P<TuftingProdNote>.Register(e => e.MachinProQty);
        public decimal MachinProQty
        {
            get { return GetProperty(MachinProQtyProperty); }
            set { SetProperty(MachinProQtyProperty, value); }
        }
        /// <summary>
        /// 机台待产总量
        /// </summary>
        [Label("机台待产总量")]
        public static readonly Property<decimal> MachinLeftQtyProperty = P<TuftingProdNote>.Register(e => e.MachinLeftQty);
        /// <summary>
        /// Quantity still to be produced on the machine; it is set directly, and nothing in this
        /// class derives it from the total or the produced quantity.
        /// </summary>
        public decimal MachinLeftQty
        {
            get { return GetProperty(MachinLeftQtyProperty); }
            set { SetProperty(MachinLeftQtyProperty, value); }
        }
        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductTypeDontMapProperty = P<TuftingProdNote>.Register(e => e.ProductTypeDontMap);
        public string ProductTypeDontMap
        {
            get { return GetProperty(ProductTypeDontMapProperty); }
            set { SetProperty(ProductTypeDontMapProperty, value); }
        }

        /// <summary>
        /// HP号
        /// </summary>
        [Label("HP号")]
        public static readonly Property<string> HpNoProperty = P<TuftingProdNote>.Register(e => e.HpNo);
        /// <summary>
        /// HP number stored as text on the note.
        /// </summary>
        public string HpNo
        {
            get { return GetProperty(HpNoProperty); }
            set { SetProperty(HpNoProperty, value); }
        }

        /// <summary>
        /// 干坯工单号（查询时填写，不存储）
        /// </summary>
        [Label("干坯工单号")]
        public static readonly Property<string> DryProdNoProperty = P<TuftingProdNote>.Register(e => e.DryProdNo);
        /// <summary>
        /// Dry-blank work order number; per its doc comment it is filled during a query and not
        /// stored.
        /// </summary>
        public string DryProdNo
        {
            get { return GetProperty(DryProdNoProperty); }
            set { SetProperty(DryProdNoProperty, value); }
        }

        /// <summary>
        /// 存储筒子数（查询时填写，不存储）
        /// </summary>
        [Label("存储筒子数")]
        public static readonly Property<int> PkTubeCountProperty = P<TuftingProdNote>.Register(e => e.PkTubeCount);
        /// <summary>
        /// Count of tubes in storage as an int; query-filled and not stored, per its doc comment.
        /// </summary>
        public int PkTubeCount
        {
            get { return GetProperty(PkTubeCountProperty); }
            set { SetProperty(PkTubeCountProperty, value); }
        }

        /// <summary>
        /// 已扫描筒子数（查询时填写，不存储）
        /// </summary>
        [Label("已扫描筒子数")]
        public static readonly Property<int> DispTubeCountProperty = P<TuftingProdNote>.Register(e => e.DispTubeCount);
        /// <summary>
        /// Count of tubes already scanned, filled during a query like PkTubeCount, so the two can
        /// be compared on screen.
        /// </summary>
        public int DispTubeCount
        {
            get { return GetProperty(DispTubeCountProperty); }
            set { SetProperty(DispTubeCountProperty, value); }
        }

        /// <summary>
        /// 开台记录（查询明细时填写，不存储）
        /// </summary>
        [Label("开台记录")]
        public static readonly ListProperty<EntityList<LawnOpenCompleteRecord>> LawnOpenCompleteRecordsProperty =
            P<TuftingProdNote>.RegisterList(e => e.LawnOpenCompleteRecords, new ListPropertyMeta { HasManyType = HasManyType.Aggregation, DataProvider = new ListLoaderProvider(e => new EntityList<LawnOpenCompleteRecord>()) });
        /// <summary>
        /// Aggregation list read through GetLazyList. The DataProvider registered above only
        /// returns a new empty EntityList, so the list reads as empty, not null, until the detail
        /// query fills it.
        /// </summary>
        public EntityList<LawnOpenCompleteRecord> LawnOpenCompleteRecords
        {
            get { return GetLazyList(LawnOpenCompleteRecordsProperty); }
        }
    }
}
