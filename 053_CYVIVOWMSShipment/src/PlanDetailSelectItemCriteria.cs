/*
 * Holds the filter values for choosing replenishment plan details and hands itself to
 * ReplenishPlanController to run the query. Each filter is a managed property registered through
 * P<PlanDetailSelectItemCriteria>, so values are kept by the base Criteria rather than in fields,
 * and each getter and setter only forwards to GetProperty/SetProperty or the reference helpers.
 * The category level, storage area, work area and fixed pick location filters each pair a nullable
 * id property with an entity property bound to that id at registration. Fetch passes the whole
 * object, with whatever values are set at that moment, to GetReplenishPlanDetailViewModels.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 补货计划明细选择命令查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("补货计划明细选择命令查询")]
    public class PlanDetailSelectItemCriteria : Criteria
    {
        /// <summary>
        /// Registers ItemCode as a managed string property; the lambda only names the property for
        /// registration, and ItemName and ItemSpec below follow the same pattern.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.ItemSpec);

        /// <summary>
        /// 规格型号 
        /// </summary>
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { SetProperty(ItemSpecProperty, value); }
        }

        /// <summary>
        /// Nullable, so a criteria object with no item type chosen can be told apart from one
        /// holding any member of the enum.
        /// </summary>
        [Label("基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.ItemType);

        /// <summary>
        /// 基本类型
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// Nullable for the same reason as ItemType: null means no category type has been chosen.
        /// </summary>
        [Label("分类类型")]
        public static readonly Property<CategoryType?> CategoryTypeProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.CategoryType);
        /// <summary>
        /// 分类类型
        /// </summary>
        public CategoryType? CategoryType
        {
            get { return GetProperty(CategoryTypeProperty); }
            set { SetProperty(CategoryTypeProperty, value); }
        }

        /// <summary>
        /// Id half of the category level reference, registered with ReferenceType.Depend; LevelId
        /// reads it through GetRefNullableId, so the getter can return null when no level is set.
        /// </summary>
        [Label("分类层级")]
        public static readonly IRefIdProperty LevelIdProperty = P<PlanDetailSelectItemCriteria>.RegisterRefId<double>(e => e.LevelId, ReferenceType.Depend);

        public double? LevelId
        {
            get
            {
                return GetRefNullableId(LevelIdProperty);
            }
            set
            {
                SetRefNullableId(LevelIdProperty, value);
            }
        }

        /// <summary>
        /// Entity half of the level reference, bound to LevelIdProperty at registration, which is
        /// what ties Level to LevelId; Level is read and written through GetRefEntity and
        /// SetRefEntity rather than the id helpers.
        /// </summary>
        public static readonly RefEntityProperty<ItemCategoryLevel> LevelProperty = P<PlanDetailSelectItemCriteria>.RegisterRef(e => e.Level, LevelIdProperty);

        public ItemCategoryLevel Level
        {
            get
            {
                return GetRefEntity(LevelProperty);
            }
            set
            {
                SetRefEntity(LevelProperty, value);
            }
        }

        /// <summary>
        /// Storage area reference built the same way as the level: a nullable double id registered
        /// with ReferenceType.Depend, plus AreaProperty bound to it below.
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty AreaIdProperty = P<PlanDetailSelectItemCriteria>.RegisterRefId<double>(e => e.AreaId, ReferenceType.Depend);

        public double? AreaId
        {
            get
            {
                return GetRefNullableId(AreaIdProperty);
            }
            set
            {
                SetRefNullableId(AreaIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<StorageArea> AreaProperty = P<PlanDetailSelectItemCriteria>.RegisterRef(e => e.Area, AreaIdProperty);

        public StorageArea Area
        {
            get
            {
                return GetRefEntity(AreaProperty);
            }
            set
            {
                SetRefEntity(AreaProperty, value);
            }
        }

        /// <summary>
        /// Work area reference, again an id property paired with the WorkAreaProperty entity
        /// property that is registered against it.
        /// </summary>
        [Label("工作区")]
        public static readonly IRefIdProperty WorkAreaIdProperty = P<PlanDetailSelectItemCriteria>.RegisterRefId<double>(e => e.WorkAreaId, ReferenceType.Depend);

        public double? WorkAreaId
        {
            get
            {
                return GetRefNullableId(WorkAreaIdProperty);
            }
            set
            {
                SetRefNullableId(WorkAreaIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<WorkArea> WorkAreaProperty = P<PlanDetailSelectItemCriteria>.RegisterRef(e => e.WorkArea, WorkAreaIdProperty);

        public WorkArea WorkArea
        {
            get
            {
                return GetRefEntity(WorkAreaProperty);
            }
            set
            {
                SetRefEntity(WorkAreaProperty, value);
            }
        }

        /// <summary>
        /// Fixed pick location reference; the id and the StorageLocation entity property below
        /// share one registration link, like the other three references.
        /// </summary>
        [Label("固定拣货库位")]
        public static readonly IRefIdProperty FixPickStorageLocationIdProperty = P<PlanDetailSelectItemCriteria>.RegisterRefId<double>(e => e.FixPickStorageLocationId, ReferenceType.Depend);

        public double? FixPickStorageLocationId
        {
            get
            {
                return GetRefNullableId(FixPickStorageLocationIdProperty);
            }
            set
            {
                SetRefNullableId(FixPickStorageLocationIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<StorageLocation> FixPickStorageLocationProperty = P<PlanDetailSelectItemCriteria>.RegisterRef(e => e.FixPickStorageLocation, FixPickStorageLocationIdProperty);

        public StorageLocation FixPickStorageLocation
        {
            get
            {
                return GetRefEntity(FixPickStorageLocationProperty);
            }
            set
            {
                SetRefEntity(FixPickStorageLocationProperty, value);
            }
        }

        /// <summary>
        /// Nullable enum, so leaving the replenishment quantity basis unset is a distinct state
        /// from any member of ReplenishBasis.
        /// </summary>
        [Label("补货数量依据")]
        public static readonly Property<ReplenishBasis?> ReplenishBasisProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.ReplenishBasis);

        /// <summary>
        /// 补货数量依据
        /// </summary>
        public ReplenishBasis? ReplenishBasis
        {
            get { return GetProperty(ReplenishBasisProperty); }
            set { SetProperty(ReplenishBasisProperty, value); }
        }

        /// <summary>
        /// A non-nullable bool, so unlike the nullable filters above it has only true or false and
        /// no unset state.
        /// </summary>
        [Label("不限补货来源")]
        public static readonly Property<bool> AnyReplenishSourceProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.AnyReplenishSource);

        /// <summary>
        /// 不限补货来源
        /// </summary>
        public bool AnyReplenishSource
        {
            get { return GetProperty(AnyReplenishSourceProperty); }
            set { SetProperty(AnyReplenishSourceProperty, value); }
        }

        /// <summary>
        /// Declared as a plain non-nullable double, not a registered reference like AreaId, so it
        /// has no null state and no linked entity; SourceWarehouseId and ReplenishPlanId below are
        /// declared the same way.
        /// </summary>
        [Label("待补货仓库")]
        public static readonly Property<double> StayWarehouseIdProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.StayWarehouseId);

        /// <summary>
        /// 待补货仓库
        /// </summary>
        public double StayWarehouseId
        {
            get { return GetProperty(StayWarehouseIdProperty); }
            set { SetProperty(StayWarehouseIdProperty, value); }
        }

        [Label("补货来源仓库")]
        public static readonly Property<double> SourceWarehouseIdProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.SourceWarehouseId);

        /// <summary>
        /// 补货来源仓库
        /// </summary>
        public double SourceWarehouseId
        {
            get { return GetProperty(SourceWarehouseIdProperty); }
            set { SetProperty(SourceWarehouseIdProperty, value); }
        }

        [Label("补货计划")]
        public static readonly Property<double> ReplenishPlanIdProperty = P<PlanDetailSelectItemCriteria>.Register(e => e.ReplenishPlanId);

        /// <summary>
        /// 补货计划
        /// </summary>
        public double ReplenishPlanId
        {
            get { return GetProperty(ReplenishPlanIdProperty); }
            set { SetProperty(ReplenishPlanIdProperty, value); }
        }

        /// <summary>
        /// Resolves ReplenishPlanController from AppRuntime.Service on every call and passes this
        /// criteria object itself, so all filters must be set before Fetch runs; the EntityList
        /// returned is whatever that controller method produces.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ReplenishPlanController>().GetReplenishPlanDetailViewModels(this);
        }
    }
}
