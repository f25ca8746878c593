/*
 * Presents inspected glue patrol inspection details as a view entity whose rows come from a query
 * instead of a table. GluePatrolInspDtlVMConfig builds that query: it starts from each detail,
 * inner-joins the parent inspection and, through it, the production note, then left-joins the
 * item, production volume and line resource. It projects one aliased column per property and keeps
 * only rows in the Inspected state. MapView and MapAllProperties attach the registered properties
 * to that projection, and query conditions come through GluePatrolInspDtlVMCriteria.
 */
using System;
using System.Linq;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.Resources.WipResources;
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.PatrolInspBills.Glue.ViewModels
{
    /// <summary>
    /// 背胶巡检已检验明细实体。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("背胶巡检已检验明细")]
    [ConditionQueryType(typeof(GluePatrolInspDtlVMCriteria))]
    public class GluePatrolInspDtlVM : Entity<double>
    {
        /// <summary>
        /// Gets 或 sets Volume_No_Sortie 属性。
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<GluePatrolInspDtlVM>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// Copied straight from the detail's VolumeNoSortie under the Volume_No_Sortie alias.
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { this.SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Item_Id 属性。
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<GluePatrolInspDtlVM>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Null when the detail has no item; the Item reference below is resolved from this id.
        /// </summary>
        public Double? ItemId
        {
            get { return (Double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<GluePatrolInspDtlVM>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Item_Code 属性。
        /// </summary>
        [Label("产品代码")]
        public static readonly Property<string> ItemCodeProperty = P<GluePatrolInspDtlVM>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemCode and ItemName come from the left-joined item row, so both are null when no item
        /// matches, while ItemId still shows whatever the detail holds.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Item_Name 属性。
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<GluePatrolInspDtlVM>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Silk_Name 属性。
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<GluePatrolInspDtlVM>.Register(e => e.SilkName);
        /// <summary>
        /// Taken from the detail itself rather than from the joined item.
        /// </summary>
        public string SilkName
        {
            get { return GetProperty(SilkNameProperty); }
            set { this.SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Specification_Model 属性。
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<GluePatrolInspDtlVM>.Register(e => e.SpecificationModel);
        /// <summary>
        /// Filled from the detail's SpecModel. The names differ, so the Specification_Model alias
        /// is the only link between them.
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Product_Model 属性。
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<GluePatrolInspDtlVM>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { this.SetProperty(ProductModelProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Machine_Id 属性。
        /// </summary>
        [Label("机台Id")]
        public static readonly Property<double> MachineIdProperty = P<GluePatrolInspDtlVM>.Register(e => e.MachineId);
        /// <summary>
        /// MachineId is the detail's LineId, while MachineName comes from the left-joined
        /// WipResource with that id, so an unmatched line leaves the name null.
        /// </summary>
        public double MachineId
        {
            get { return GetProperty(MachineIdProperty); }
            set { this.SetProperty(MachineIdProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Machine_Name 属性。
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineNameProperty = P<GluePatrolInspDtlVM>.Register(e => e.MachineName);
        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }
            set { this.SetProperty(MachineNameProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Work_Shift 属性。
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> WorkShiftProperty = P<GluePatrolInspDtlVM>.Register(e => e.WorkShift);
        /// <summary>
        /// Nullable, so a detail without a shift reads null instead of an enum value.
        /// </summary>
        public WorkShift? WorkShift
        {
            get { return GetProperty(WorkShiftProperty); }
            set { this.SetProperty(WorkShiftProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Contract_No 属性。
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<GluePatrolInspDtlVM>.Register(e => e.ContractNo);
        /// <summary>
        /// ContractNo, ProductionNoteNo and Pullout all come from the production note reached
        /// through the parent inspection. Both of those joins are inner joins, so a detail without
        /// an inspection or note row does not appear at all.
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { this.SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Production_Note_No 属性。
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<GluePatrolInspDtlVM>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Create_Date 属性。
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<GluePatrolInspDtlVM>.Register(e => e.CreateDate);
        /// <summary>
        /// The detail's own creation time, not the inspection's.
        /// </summary>
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Is_Pullout 属性。
        /// </summary>
        [Label("是否拔脱力测试")]
        public static readonly Property<bool?> IsPulloutProperty = P<GluePatrolInspDtlVM>.Register(e => e.IsPullout);
        /// <summary>
        /// IsPullout is the detail's own flag, while Pullout below is the note's value, so the two
        /// can disagree for one row.
        /// </summary>
        public bool? IsPullout
        {
            get { return GetProperty(IsPulloutProperty); }
            set { this.SetProperty(IsPulloutProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Glue_Patrol_Insp_Id 属性。
        /// </summary>
        [Label("背胶巡检")]
        public static readonly Property<double> GluePatrolInspIdProperty = P<GluePatrolInspDtlVM>.Register(e => e.GluePatrolInspId);
        /// <summary>
        /// A plain id copied from the detail, not a registered reference, so there is no parent
        /// entity property to navigate from here.
        /// </summary>
        public double GluePatrolInspId
        {
            get { return GetProperty(GluePatrolInspIdProperty); }
            set { this.SetProperty(GluePatrolInspIdProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Pullout 属性。
        /// </summary>
        [Label("拔脱力")]
        public static readonly Property<string> PulloutProperty = P<GluePatrolInspDtlVM>.Register(e => e.Pullout);
        public string Pullout
        {
            get { return GetProperty(PulloutProperty); }
            set { this.SetProperty(PulloutProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Volume_Long 属性。
        /// </summary>
        [Label("卷长(m)")]
        public static readonly Property<decimal> VolumeLongProperty = P<GluePatrolInspDtlVM>.Register(e => e.VolumeLong);
        /// <summary>
        /// VolumeLong and Width come from the left-joined production volume matched on the detail's
        /// VolumeId.
        /// </summary>
        public decimal VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
            set { this.SetProperty(VolumeLongProperty, value); }
        }

        /// <summary>
        /// Gets 或 sets Width 属性。
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal> WidthProperty = P<GluePatrolInspDtlVM>.Register(e => e.Width);
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
            set { this.SetProperty(WidthProperty, value); }
        }


    }

    /// <summary>
    /// 背胶巡检已检验明细配置。
    /// </summary>
    internal class GluePatrolInspDtlVMConfig : EntityConfig<GluePatrolInspDtlVM>
    {
        /// <summary>
        /// 配置实体元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            // Built inside a delegate, so the query is constructed each time the view mapping
            // invokes it rather than once here. In the second join p is the inspection, so the
            // note is found by the inspection's ProductionNoteId, not the detail's.
            Func<IQuery> queryGetter = () => DB.Query<GluePatrolInspDetail>().Join<GluePatrolInsp>((p, g) => p.GluePatrolInspId == g.Id)
                .Join<GluePatrolInsp, ProductionNote>((p, n) => p.ProductionNoteId == n.Id)
                .LeftJoin<Item>((p, item) => p.ItemId == item.Id)
                .LeftJoin<ProductionVolume>((p, v) => p.VolumeId == v.Id)
                .LeftJoin<WipResource>((i, w) => i.LineId == w.Id)
                .Select((p, g, n, item, v, w) => new
                {
                    Id = p.Id,
                    Volume_No_Sortie = p.VolumeNoSortie,
                    Specification_Model = p.SpecModel,
                    Item_Id = p.ItemId,
                    Item_Code = item.Code,
                    Item_Name = item.Name,
                    Silk_Name = p.SilkName,
                    Machine_Id = p.LineId,
                    Machine_Name=w.Name,
                    Work_Shift = p.Shift,
                    Production_Note_No = n.No,
                    Contract_No = n.ContractNo,
                    Create_Date = p.CreateDate,
                    Product_Model = p.ProductModel,
                    Is_Pullout = p.IsPullout,
                    Glue_Patrol_Insp_Id=p.GluePatrolInspId,
                    Pullout=n.Pullout,
                    Volume_Long = v.VolumeLong,
                    Width=v.Width
                }).Where(p=>p.State==GluePatrolInspState.Inspected).ToQuery();
            // The delegate stands in for a table. A property added to the entity has no column to
            // read unless the Select above gains a matching alias.
            this.Meta.MapView(queryGetter).MapAllProperties();

            // Set explicitly so the view rows are not treated as a tree.
            this.Meta.IsTreeEntity = false;
        }
    }
}
