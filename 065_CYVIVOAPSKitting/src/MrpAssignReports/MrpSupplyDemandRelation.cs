/*
 * Records one allocation link between a demand detail and a supply within an MRP assignment
 * report, with the quantities, supply date, execution number, basis text and fixed flag of that
 * allocation. Each value sits in a managed property. Each of the three links uses a pair of static
 * registrations: a double id registered with RegisterRefId, and an entity property registered with
 * RegisterRef against that id. MrpSupplyDemandRelationConfig maps the properties to the
 * APS_SUPPLY_DEMAND_REL table and indexes the three id columns.
 */
namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    [RootEntity]
    [Serializable]
    [Label("供需关系")]
    public class MrpSupplyDemandRelation : DataEntity
    {
        /// <summary>
        /// Writes Fixed through SetProperty at construction, so every new relation starts
        /// explicitly unfixed instead of relying only on the registered default.
        /// </summary>
        public MrpSupplyDemandRelation()
        {
            this.Fixed = false;
        }

        [Label("已固定")]
        public static readonly Property<bool> FixedProperty = P<MrpSupplyDemandRelation>.Register(e => e.Fixed);

        public bool Fixed
        {
            get => GetProperty(FixedProperty);
            set => SetProperty(FixedProperty, value);
        }

        [Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpSupplyDemandRelation>.Register(e => e.ExecuteNo);

        public int ExecuteNo
        {
            get => GetProperty(ExecuteNoProperty);
            set => this.SetProperty(ExecuteNoProperty, value);
        }

        [Label("供应日期")]
        public static readonly Property<DateTime> SupplyDateProperty = P<MrpSupplyDemandRelation>.Register(e => e.SupplyDate);

        public DateTime SupplyDate
        {
            get => GetProperty(SupplyDateProperty);
            set => this.SetProperty(SupplyDateProperty, value);
        }

        /// <summary>
        /// SupplyQty, DemandQty and CurAvailableQty are independent decimals. This class keeps no
        /// relation between them, and each holds exactly what was last set.
        /// </summary>
        [Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty = P<MrpSupplyDemandRelation>.Register(e => e.SupplyQty);

        public decimal SupplyQty
        {
            get => GetProperty(SupplyQtyProperty);
            set => this.SetProperty(SupplyQtyProperty, value);
        }

        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpSupplyDemandRelation>.Register(e => e.DemandQty);

        public decimal DemandQty
        {
            get => GetProperty(DemandQtyProperty);
            set => this.SetProperty(DemandQtyProperty, value);
        }

        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpSupplyDemandRelation>.Register(e => e.AssignBasis);

        public string AssignBasis
        {
            get => GetProperty(AssignBasisProperty);
            set => this.SetProperty(AssignBasisProperty, value);
        }

        [Label("当前可用数量")]
        public static readonly Property<decimal> CurAvailableQtyProperty = P<MrpSupplyDemandRelation>.Register(e => e.CurAvailableQty);

        public decimal CurAvailableQty
        {
            get => GetProperty(CurAvailableQtyProperty);
            set => this.SetProperty(CurAvailableQtyProperty, value);
        }

        /// <summary>
        /// This is the id half of the demand detail link. MrpAssignDemandDetailProperty below is
        /// registered against this id property, which ties the id and the entity together.
        /// </summary>
        public static readonly IRefIdProperty MrpAssignDemandDetailIdProperty = P<MrpSupplyDemandRelation>.RegisterRefId(e => e.MrpAssignDemandDetailId);

        [Label("需求物料明细Id")]
        public double MrpAssignDemandDetailId
        {
            // The cast to double goes through object, so it unboxes whatever GetRefId returns. It
            // succeeds only when that value is a boxed double; any other boxed numeric type throws
            // InvalidCastException.
            get => (double)(object)GetRefId(MrpAssignDemandDetailIdProperty);
            set => SetRefId(MrpAssignDemandDetailIdProperty, value);
        }

        public static readonly RefEntityProperty<MrpAssignDemandDetail> MrpAssignDemandDetailProperty = P<MrpSupplyDemandRelation>.RegisterRef(e => e.MrpAssignDemandDetail, MrpAssignDemandDetailIdProperty);

        public MrpAssignDemandDetail MrpAssignDemandDetail
        {
            get => GetRefEntity(MrpAssignDemandDetailProperty);
            set => SetRefEntity(MrpAssignDemandDetailProperty, value);
        }

        /// <summary>
        /// This uses the same id-plus-entity pairing as the demand detail link, here pointing at an
        /// MrpAssignSupply.
        /// </summary>
        public static readonly IRefIdProperty MrpAssignSupplyIdProperty = P<MrpSupplyDemandRelation>.RegisterRefId(e => e.MrpAssignSupplyId);

        [Label("供应物料Id")]
        public double MrpAssignSupplyId
        {
            get => (double)(object)GetRefId(MrpAssignSupplyIdProperty);
            set => SetRefId(MrpAssignSupplyIdProperty, value);
        }

        public static readonly RefEntityProperty<MrpAssignSupply> MrpAssignSupplyProperty = P<MrpSupplyDemandRelation>.RegisterRef(e => e.MrpAssignSupply, MrpAssignSupplyIdProperty);

        public MrpAssignSupply MrpAssignSupply
        {
            get => GetRefEntity(MrpAssignSupplyProperty);
            set => SetRefEntity(MrpAssignSupplyProperty, value);
        }

        /// <summary>
        /// This links the relation to an MrpAssignReport using the same pairing, and the getter
        /// below unboxes in the same way as MrpAssignDemandDetailId.
        /// </summary>
        public static readonly IRefIdProperty MrpAssignReportIdProperty = P<MrpSupplyDemandRelation>.RegisterRefId(e => e.MrpAssignReportId);

        [Label("Mrp分配报告Id")]
        public double MrpAssignReportId
        {
            get => (double)(object)GetRefId(MrpAssignReportIdProperty);
            set => SetRefId(MrpAssignReportIdProperty, value);
        }

        public static readonly RefEntityProperty<MrpAssignReport> MrpAssignReportProperty = P<MrpSupplyDemandRelation>.RegisterRef(e => e.MrpAssignReport, MrpAssignReportIdProperty);

        public MrpAssignReport MrpAssignReport
        {
            get => GetRefEntity(MrpAssignReportProperty);
            set => SetRefEntity(MrpAssignReportProperty, value);
        }
    }

    internal class MrpSupplyDemandRelationConfig : EntityConfig<MrpSupplyDemandRelation>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property, including the three id properties, to a column of
            // APS_SUPPLY_DEMAND_REL.
            Meta.MapTable("APS_SUPPLY_DEMAND_REL").MapAllProperties();
            // Each of the three link id columns gets its own index. Queries that select relations
            // by report, by demand detail or by supply can then use an index instead of scanning
            // the table.
            this.Meta.Property(MrpSupplyDemandRelation.MrpAssignReportIdProperty).ColumnMeta.HasIndex();
            this.Meta.Property(MrpSupplyDemandRelation.MrpAssignDemandDetailIdProperty).ColumnMeta.HasIndex();
            this.Meta.Property(MrpSupplyDemandRelation.MrpAssignSupplyIdProperty).ColumnMeta.HasIndex();
            this.Meta.DisableDataSync();
            this.Meta.DisablePhantoms();
        }
    }
}
