/*
 * Defines the persisted BOM row of a plan task detail: quantities, loss rate, matching results and
 * kitting flags for one material. It also holds references to its owning PlanTaskDetail, a
 * ProcessTechOrder, an optional ProcessTechOrderBom line and an Item. Every value is read and
 * written through a static registered property and GetProperty/SetProperty or the ref-id
 * accessors, not through backing fields. PlanTaskDetailBomConfig maps all of these to table
 * APS_PLAN_TASK_DTL_BOM. The controller reads MatchingDate, IsAffectKitting and ProcessTechOrderId
 * from these rows to set each order's RawMaterialDate.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;

using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.APS;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划明细BOM
    /// </summary>
    [Serializable]
    [CYVIVO.ObjectModel.LabelAttribute("计划明细BOM")]
    [RootEntity]
    public class PlanTaskDetailBom : Entity<string>
    {
        /// <summary>
        /// 损耗率
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("损耗率")]
        public static readonly Property<decimal?> LossRateProperty = P<PlanTaskDetailBom>.Register(e => e.LossRate);
        /// <summary>
        /// Nullable, so a row with no loss rate recorded reads back as null instead of 0.
        /// </summary>
        public decimal? LossRate { get { return GetProperty(LossRateProperty); } set { SetProperty(LossRateProperty, value); } }

        /// <summary>
        /// 备注
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("备注")]
        public static readonly Property<string> RemarkProperty = P<PlanTaskDetailBom>.Register(e => e.Remark);
        public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }

        /// <summary>
        /// 需求数量
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<PlanTaskDetailBom>.Register(e => e.RequireQty);
        /// <summary>
        /// Plain decimal, unlike LossRate, so it can never be null.
        /// </summary>
        public decimal RequireQty { get { return GetProperty(RequireQtyProperty); } set { SetProperty(RequireQtyProperty, value); } }

        /// <summary>
        /// 单位耗用量
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("单位耗用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<PlanTaskDetailBom>.Register(e => e.UnitQty);
        public decimal UnitQty { get { return GetProperty(UnitQtyProperty); } set { SetProperty(UnitQtyProperty, value); } }

        /// <summary>
        /// Key of the owning PlanTaskDetail. ReferenceType.Parent marks that detail as this row's
        /// parent. Its string type matches PlanTaskDetail.Id, which the controller joins on and
        /// filters by.
        /// </summary>
        public static readonly IRefIdProperty PlanTaskDetailIdProperty = P<PlanTaskDetailBom>.RegisterRefId<string>(e => e.PlanTaskDetailId, ReferenceType.Parent);
        public string PlanTaskDetailId { get { return (string)GetRefId(PlanTaskDetailIdProperty); } set { SetRefId(PlanTaskDetailIdProperty, value); } }

        /// <summary>
        /// Navigation to the parent detail, registered against PlanTaskDetailIdProperty, which
        /// supplies its key.
        /// </summary>
        public static readonly RefEntityProperty<PlanTaskDetail> PlanTaskDetailProperty = P<PlanTaskDetailBom>.RegisterRef(e => e.PlanTaskDetail, PlanTaskDetailIdProperty);
        public PlanTaskDetail PlanTaskDetail { get { return GetRefEntity(PlanTaskDetailProperty); } set { SetRefEntity(PlanTaskDetailProperty, value); } }

        /// <summary>
        /// 制程工艺单
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("制程工艺单")]
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<PlanTaskDetailBom>.RegisterRefId<double>(e => e.ProcessTechOrderId, ReferenceType.Normal);
        /// <summary>
        /// The controller groups rows by this id and matches it to ProcessTechOrder.Id when setting
        /// RawMaterialDate; the getter casts the stored ref id straight to double.
        /// </summary>
        public double ProcessTechOrderId { get { return (double)GetRefId(ProcessTechOrderIdProperty); } set { SetRefId(ProcessTechOrderIdProperty, value); } }

        public static readonly RefEntityProperty<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder> ProcessTechOrderProperty = P<PlanTaskDetailBom>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public CYVIVO.APS.ProcessTechOrders.ProcessTechOrder ProcessTechOrder { get { return GetRefEntity(ProcessTechOrderProperty); } set { SetRefEntity(ProcessTechOrderProperty, value); } }

        /// <summary>
        /// 制程单BOM明细
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("制程单BOM明细")]
        public static readonly IRefIdProperty ProcessTechOrderBomIdProperty = P<PlanTaskDetailBom>.RegisterRefId<double>(e => e.ProcessTechOrderBomId, ReferenceType.Normal);
        /// <summary>
        /// Registered with a double key like the other references, but read and written through the
        /// nullable accessors, so a row may have no process BOM line; the other reference ids use
        /// the non-nullable GetRefId.
        /// </summary>
        public double? ProcessTechOrderBomId { get { return (double?)GetRefNullableId(ProcessTechOrderBomIdProperty); } set { SetRefNullableId(ProcessTechOrderBomIdProperty, value); } }

        public static readonly RefEntityProperty<CYVIVO.APS.ProcessTechOrders.ProcessTechOrderBom> ProcessTechOrderBomProperty = P<PlanTaskDetailBom>.RegisterRef(e => e.ProcessTechOrderBom, ProcessTechOrderBomIdProperty);
        public CYVIVO.APS.ProcessTechOrders.ProcessTechOrderBom ProcessTechOrderBom { get { return GetRefEntity(ProcessTechOrderBomProperty); } set { SetRefEntity(ProcessTechOrderBomProperty, value); } }

        public static readonly IRefIdProperty ItemIdProperty = P<PlanTaskDetailBom>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Key of the material; ItemName below is derived through this reference.
        /// </summary>
        public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }

        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PlanTaskDetailBom>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        /// <summary>
        /// 匹配数量
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("匹配数量")]
        public static readonly Property<decimal> MatchingQtyProperty = P<PlanTaskDetailBom>.Register(e => e.MatchingQty);
        public decimal MatchingQty { get { return GetProperty(MatchingQtyProperty); } set { SetProperty(MatchingQtyProperty, value); } }

        /// <summary>
        /// 匹配时间
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("匹配时间")]
        public static readonly Property<DateTime?> MatchingDateProperty = P<PlanTaskDetailBom>.Register(e => e.MatchingDate);
        /// <summary>
        /// A row with no matching time is ignored when the controller computes its order's
        /// RawMaterialDate.
        /// </summary>
        public DateTime? MatchingDate { get { return GetProperty(MatchingDateProperty); } set { SetProperty(MatchingDateProperty, value); } }

        /// <summary>
        /// 欠料数量
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("欠料数量")]
        public static readonly Property<decimal> LackQtyProperty = P<PlanTaskDetailBom>.Register(e => e.LackQty);
        public decimal LackQty { get { return GetProperty(LackQtyProperty); } set { SetProperty(LackQtyProperty, value); } }

        /// <summary>
        /// 是否影响齐套
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("是否影响齐套")]
        public static readonly Property<bool> IsAffectKittingProperty = P<PlanTaskDetailBom>.Register(e => e.IsAffectKitting);
        /// <summary>
        /// When this is true and MatchingDate is set, the row's date can become its order's
        /// RawMaterialDate. Dated rows with false only keep the order in the update set, where its
        /// date may be cleared to null.
        /// </summary>
        public bool IsAffectKitting { get { return GetProperty(IsAffectKittingProperty); } set { SetProperty(IsAffectKittingProperty, value); } }

        /// <summary>
        /// 是否关键物料
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("是否关键物料")]
        public static readonly Property<bool> IsCriticalProperty = P<PlanTaskDetailBom>.Register(e => e.IsCritical);
        public bool IsCritical { get { return GetProperty(IsCriticalProperty); } set { SetProperty(IsCriticalProperty, value); } }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PlanTaskDetailBom>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Stored as free text; nothing here ties it to Item or checks it against ItemExtPropName.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute(" 扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PlanTaskDetailBom>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PlanTaskDetailBom>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// View property filled from Item.Name and exposed without a setter. Controller queries
        /// request it through LoadWithViewProperty, except the id-list overload of
        /// GetPlanTaskDetailBomList.
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } }

        /// <summary>
        /// Supply rows for this BOM line, fetched through GetLazyList; the controller's
        /// GetPlanTaskDetailBomSupplys queries the same rows directly by PlanTaskDetailBomId.
        /// </summary>
        public static readonly ListProperty<EntityList<PlanTaskDetailBomSupply>> PlanTaskDetailBomSupplyListProperty = P<PlanTaskDetailBom>.RegisterList(e => e.PlanTaskDetailBomSupplyList);
        public EntityList<PlanTaskDetailBomSupply> PlanTaskDetailBomSupplyList { get { return GetLazyList(PlanTaskDetailBomSupplyListProperty); } }
    }

    /// <summary>
    /// Metadata configuration for PlanTaskDetailBom; it is internal, so only this assembly can
    /// reference it directly.
    /// </summary>
    internal class PlanTaskDetailBomConfig : EntityConfig<PlanTaskDetailBom>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table APS_PLAN_TASK_DTL_BOM and maps its registered properties
            // to columns without listing them one by one.
            Meta.MapTable("APS_PLAN_TASK_DTL_BOM").MapAllProperties();
            // Turns off the framework's phantom and data-sync options for this entity.
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
        }
    }
}
