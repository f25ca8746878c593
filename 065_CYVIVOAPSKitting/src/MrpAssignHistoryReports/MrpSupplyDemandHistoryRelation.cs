namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    using System;
    using System.Linq.Expressions;
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 供需关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("供需关系(历史版本)")]
    public class MrpSupplyDemandHistoryRelation : DataEntity
    {
        #region 属性

        /// <summary>
        /// 属性: 已固定, 描述: 已固定,true为已固定需求、供应的分配关系,false为未固定。
        /// </summary>
        [Label("已固定")]
        public static readonly Property<bool> FixedProperty = P<MrpSupplyDemandHistoryRelation>.Register(e => e.Fixed);
        /// <summary>
        /// 属性: 已固定, 描述: 已固定,true为已固定需求、供应的分配关系,false为未固定。
        /// </summary>
        public bool Fixed
        {
            // True means the pairing of this supply and demand was pinned and kept as is, not one
            // the allocation chose freely.
            get { return GetProperty(FixedProperty); }
            set { SetProperty(FixedProperty, value); }
        }

        /// <summary>
        /// 属性: 分配顺序号, 描述: 分配顺序号
        /// </summary>
        [Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpSupplyDemandHistoryRelation>.Register(e => e.ExecuteNo);
        /// <summary>
        /// 属性: 分配顺序号, 描述: 分配顺序号
        /// </summary>
        public int ExecuteNo
        {
            // Order in which this allocation was made within a run; read it with Fixed to tell
            // pinned allocations from ones made by the algorithm.
            get { return GetProperty(ExecuteNoProperty); }
            set { SetProperty(ExecuteNoProperty, value); }
        }

        /// <summary>
        /// 属性: 供应日期, 描述: 供应日期
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime> SupplyDateProperty = P<MrpSupplyDemandHistoryRelation>.Register(e => e.SupplyDate);
        /// <summary>
        /// 属性: 供应日期, 描述: 供应日期
        /// </summary>
        public DateTime SupplyDate
        {
            // Date the supply becomes available, which with ExecuteNo shows why this supply was
            // matched before others.
            get { return GetProperty(SupplyDateProperty); }
            set { SetProperty(SupplyDateProperty, value); }
        }

        /// <summary>
        /// 属性: 供应数量, 描述: 供应数量
        /// </summary>
        [Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty = P<MrpSupplyDemandHistoryRelation>.Register(e => e.SupplyQty);
        /// <summary>
        /// 属性: 供应数量, 描述: 供应数量
        /// </summary>
        public decimal SupplyQty
        {
            get { return GetProperty(SupplyQtyProperty); }
            set { SetProperty(SupplyQtyProperty, value); }
        }

        /// <summary>
        /// 属性: 需求数量, 描述: 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpSupplyDemandHistoryRelation>.Register(e => e.DemandQty);
        /// <summary>
        /// 属性: 需求数量, 描述: 需求数量
        /// </summary>
        public decimal DemandQty
        {
            // SupplyQty and DemandQty are kept side by side, so an allocation that covers only
            // part of a demand still shows both sides.
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// 属性: 分配依据, 描述: 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpSupplyDemandHistoryRelation>.Register(e => e.AssignBasis);
        /// <summary>
        /// 属性: 分配依据, 描述: 分配依据
        /// </summary>
        public string AssignBasis
        {
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// 属性: 当前可用数量, 描述: 当前可用数量
        /// </summary>
        [Label("当前可用数量")]
        public static readonly Property<decimal> CurAvailableQtyProperty = P<MrpSupplyDemandHistoryRelation>.Register(e => e.CurAvailableQty);
        /// <summary>
        /// 属性: 当前可用数量, 描述: 当前可用数量
        /// </summary>
        public decimal CurAvailableQty
        {
            // Available quantity as it stood when this allocation was made, kept so the archived
            // result can be read without re-running the analysis.
            get { return GetProperty(CurAvailableQtyProperty); }
            set { SetProperty(CurAvailableQtyProperty, value); }
        }

        /// <summary>
        /// 关联字段: HistorySupplyId, 引用对象: HistorySupply
        /// </summary>
        public static readonly IRefIdProperty HistorySupplyIdProperty
            = P<MrpSupplyDemandHistoryRelation>.RegisterRefId(e => e.HistorySupplyId);
        /// <summary>
        /// 关联字段: HistorySupplyId
        /// </summary>
        public double HistorySupplyId
        {
            // Ids are stored as double, as in the other references of this model; a value set here
            // and a HistorySupply set below point to the same row and must agree.
            get { return GetRefId(HistorySupplyIdProperty); }
            set { SetRefId(HistorySupplyIdProperty, value); }
        }
        /// <summary>
        /// 关联字段: HistorySupplyId, 引用对象: HistorySupply
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistorySupply> HistorySupplyProperty
            = P<MrpSupplyDemandHistoryRelation>.RegisterRef(e => e.HistorySupply, HistorySupplyIdProperty);
        /// <summary>
        /// 关联对象: HistorySupply
        /// </summary>
        public MrpAssignHistorySupply HistorySupply
        {
            get { return GetRefEntity(HistorySupplyProperty); }
            set { SetRefEntity(HistorySupplyProperty, value); }
        }


        /// <summary>
        /// 关联字段: HistoryDemandDetailId, 引用对象: HistoryDemandDetail
        /// </summary>
        public static readonly IRefIdProperty HistoryDemandDetailIdProperty
            = P<MrpSupplyDemandHistoryRelation>.RegisterRefId(e => e.HistoryDemandDetailId);
        /// <summary>
        /// 关联字段: HistoryDemandDetailId
        /// </summary>
        public double HistoryDemandDetailId
        {
            get { return GetRefId(HistoryDemandDetailIdProperty); }
            set { SetRefId(HistoryDemandDetailIdProperty, value); }
        }
        /// <summary>
        /// 关联字段: HistoryDemandDetailId, 引用对象: HistoryDemandDetail
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryDemandDetail> HistoryDemandDetailProperty
            = P<MrpSupplyDemandHistoryRelation>.RegisterRef(e => e.HistoryDemandDetail, HistoryDemandDetailIdProperty);
        /// <summary>
        /// 关联对象: HistoryDemandDetail
        /// </summary>
        public MrpAssignHistoryDemandDetail HistoryDemandDetail
        {
            get { return GetRefEntity(HistoryDemandDetailProperty); }
            set { SetRefEntity(HistoryDemandDetailProperty, value); }
        }

        /// <summary>
        /// 关联字段: HistoryReportId, 引用对象: HistoryReport
        /// </summary>
        public static readonly IRefIdProperty HistoryReportIdProperty
            = P<MrpSupplyDemandHistoryRelation>.RegisterRefId(e => e.HistoryReportId);
        /// <summary>
        /// 关联字段: HistoryReportId
        /// </summary>
        public double HistoryReportId
        {
            // Every relation belongs to one archived report; deleting or reloading a report
            // version goes through this id, which is indexed for that.
            get { return GetRefId(HistoryReportIdProperty); }
            set { SetRefId(HistoryReportIdProperty, value); }
        }
        /// <summary>
        /// 关联字段: HistoryReportId, 引用对象: HistoryReport
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryReport> HistoryReportProperty
            = P<MrpSupplyDemandHistoryRelation>.RegisterRef(e => e.HistoryReport, HistoryReportIdProperty);
        /// <summary>
        /// 关联对象: HistoryReport
        /// </summary>
        public MrpAssignHistoryReport HistoryReport
        {
            get { return GetRefEntity(HistoryReportProperty); }
            set { SetRefEntity(HistoryReportProperty, value); }
        }

        #endregion 属性
    }

    /// <summary>
    /// 供需关系 配置类
    /// </summary>
    internal class MrpSupplyDemandHistoryRelationConfig
        : EntityConfig<MrpSupplyDemandHistoryRelation>
    {
        /// <summary>
        /// Maps every registered property of the relation to the history table; none is left out by
        /// hand, so a property added to the class gets a column with no change here.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射表, 名称: APS_SUPPLY_DEMAND_HIS_REL
            Meta.MapTable("APS_SUPPLY_DEMAND_HIS_REL").MapAllProperties();

            //外键索引字段
            Meta.Property(MrpSupplyDemandHistoryRelation.HistoryReportIdProperty).ColumnMeta.HasIndex();
            // The three reference ids are indexed because rows are looked up by report, demand
            // detail or supply; lookups by any of them would scan the table without these indexes.
            Meta.Property(MrpSupplyDemandHistoryRelation.HistoryDemandDetailIdProperty).ColumnMeta.HasIndex();
            // Supply index; together with the demand detail index it lets one supply or one demand
            // be traced back to every allocation it took part in.
            Meta.Property(MrpSupplyDemandHistoryRelation.HistorySupplyIdProperty).ColumnMeta.HasIndex();

            //配置不同步
            Meta.DisableDataSync();
            //不启用虚线
            Meta.DisablePhantoms();
        }
    }
}
